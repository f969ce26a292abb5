/*
 * Runs MGA calibration for one monitor. RunCalibration registers the model with the calibrator
 * utility, fills an MGACalibrationArguments object and asks the user to confirm through the
 * pre-calibration window. It then starts a background worker with a list holding the monitor and
 * the arguments, and blocks on a modal progress dialog. The worker calls the native MGA workflow
 * and writes the outcome into that same arguments object. The completed handler stores the
 * arguments on the monitor and closes the dialog, which lets RunCalibration return the result the
 * worker set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Windows;
using DorveTra.Common;
using DorveTra.CalibrationArguments;
using DorveTra.GUIHelpers;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;

namespace DorveTra.Calibration
{
    /// <summary>
    /// MGA Calibration Class
    /// </summary>
    public class MGACalibration : CalibrationBase, ICalibration
    {
        /// <summary>
        /// Runs the calibration.
        /// </summary>
        public bool RunCalibration(MonitorInfoModel calibratingMonitor, int calibratorType)
        {
            // Clears the Esc and disconnect flags before a new run so that state left by an
            // earlier calibration cannot stop this one.
            ResetEscKeyPressed();
            ResetCalibratorDisconnected();

            // Set Read mode values to CalibratorUtility
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().SetCalibrationData(calibratingMonitor.ModelNumber, CalibratorUtilityCLIWrapper.CalibrationType.MGA, false);

            MGACalibrationArguments calibrationModel = new MGACalibrationArguments();
            calibrationModel.MonitorIndex = calibratingMonitor.VideoWallDataIndex;
            calibrationModel.CalibratorType = calibratorType;
            calibrationModel.ApplyAll = false;
            // ApplyAll is true only when the EEPROM apply setting is AllSource; every other
            // setting keeps the false set above.
            if (LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
            {
                calibrationModel.ApplyAll = true;
            }

            // These zero targets are what the worker passes to RunMGACalibration, since nothing
            // assigns them later.
            calibrationModel.Luminance = 0;
            calibrationModel.ColourTemp = 0;
            calibrationModel.RGamma = 0;
            calibrationModel.GGamma = 0;
            calibrationModel.BGamma = 0;
            calibrationModel.ResultantColorTemp = 0;
            calibrationModel.ResultantLuminance = 0;
            calibrationModel.Result = false;

            // Pre calibration common.
            if (!ShowPreCalibrationWindow(calibratingMonitor))
            {
                // If the user declines the pre-calibration window, this returns false and leaves
                // the monitor's calibration status untouched.
                return calibrationModel.Result;
            }

            // The status changes only once the user has confirmed, so a declined run is not
            // recorded as started.
            calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Started;
            calibratingMonitor.CalibrationObj.CalibratingType = CalibrationType.MGAAlgorithm;

            // The order matters: index 0 must be the monitor and index 1 the arguments, because
            // both the DoWork and the completed handlers cast by position.
            List<Object> arguments = new List<object> { calibratingMonitor, calibrationModel };
            // Each get of CalibrationBackgroundWorker builds a new worker with both handlers
            // attached, so this call starts a fresh worker.
            CalibrationBackgroundWorker.RunWorkerAsync(arguments);

            NucProgressDialog = new NUCProgressDlg(calibratingMonitor);
            NucProgressDialog.IsCalibrationCompleted = false;
            NucProgressDialog.EnableVerification(true);
            // ShowDialog blocks until the completed handler closes the dialog, so the read below
            // sees the Result the worker wrote into the shared arguments object.
            NucProgressDialog.ShowDialog();

            return calibrationModel.Result;
        }

        /// <summary>
        /// Gets the calibration background worker.
        /// </summary>
        /// <value>The calibration background worker.</value>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                // A new worker is created on every access; it is disposed in its own completed
                // handler.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CalibrationBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += CalibrationBackgroundWorker_RunWorkerCompleted;
                worker.Disposed += (o, e) => worker = null;
                return worker;
            }

        }

        /// <summary>
        /// Gets the calibration background worker_do work.
        /// </summary>
        /// <value>The calibration background worker_do work.</value>
        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            get { return new DoWorkEventHandler(this.calibrationBackgroundWorker_DoWork); }
        }

        /// <summary>
        /// Gets the calibration background worker_run worker completed.
        /// </summary>
        /// <value>The calibration background worker_run worker completed.</value>
        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get { return new RunWorkerCompletedEventHandler(this.calibrationBackgroundWorker_RunWorkerCompleted); }
        }

        /// <summary>
        /// Executes the Calibration BackgroundWorker DoWork function
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CancelEventArgs</param>
        [HandleProcessCorruptedStateExceptions]
        private void calibrationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<Object> list = (List<Object>)e.Argument;
            MGACalibrationArguments arguments = (MGACalibrationArguments)list[1];
            // Rebuilds the same two-element list, with the same monitor and arguments references,
            // to hand to the completed handler.
            List<Object> argument = new List<object> { list[0], arguments };

            try
            {
                bool isHDMIBlackLevelChecked = LFDSettingsModel.Current.IsHDMIBlackLevelChecked;
                WorkflowCLIWrapper cWrap = WorkflowCLIWrapper.GetInstance();
                // The gamma values are passed in R, B, G order. The returned flag becomes the
                // run's result.
                arguments.Result = cWrap.RunMGACalibration(arguments.MonitorIndex, arguments.CalibratorType,
                                                           arguments.Luminance, arguments.ColourTemp,
                                                           arguments.X, arguments.Y,
                                                           arguments.RGamma, arguments.BGamma, arguments.GGamma,
                                                           arguments.ApplyAll, isHDMIBlackLevelChecked);
            }
            // We do not expect an exception, Raising the exception results in the appliation crash.
            // Please do check the log files for detailed information on the exception.
            catch
            {
                arguments.Result = false;
                // e.Result is set before the rethrow. The worker then reports the exception
                // through e.Error, and reading e.Result in the completed handler throws.
                e.Result = argument;
                throw;
            }
            e.Result = argument;
        }

        /// <summary>
        /// Executes the Calibration BackgroundWorker RunWorkerCompleted function
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CancelEventArgs</param>
        [HandleProcessCorruptedStateExceptions]
        private void calibrationBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Close the NUC Completion Window.
            IDisposable disposableSender = sender as IDisposable;
            // The sender is the worker that just finished, so it is disposed here once its work is
            // over.
            if (disposableSender != null)
            {
                disposableSender.Dispose();
            }

            bool dialogClosed = false;
            try
            {
                // The worker error is only logged here; execution continues so the code below can
                // still run and close the dialog.
                if (null != e.Error)
                {
                    ExceptionManager.HandleException(new Exception(e.Error.Message));
                }
                // Result data is read only after the pattern is shown; when the worker failed, the
                // cast below throws and the catch closes the dialog.
                InternalPatternView.ShowPattern();
                List<Object> result = (List<Object>)e.Result;
                MonitorInfoModel monitor = (MonitorInfoModel)result[0];
                MGACalibrationArguments argument = (MGACalibrationArguments)result[1];
                // Stores the finished arguments on the monitor, so its result stays available
                // after this call.
                monitor.CalibrationObj.MGACalibrationArgs = argument;
                ResetEscKeyPressed();
                ResetCalibratorDisconnected();
                // Marks the dialog completed before closing it, so the dialog can tell a normal
                // finish apart from an interrupted one.
                NucProgressDialog.IsCalibrationCompleted = true;

                NucProgressDialog.Close();
                dialogClosed = true;

                // Only a false result from the workflow shows this message. Exceptions go to the
                // catch block instead.
                if (!argument.Result)
                {
                    ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "{0} failed for monitor {1}.", "MGA Calibration", monitor.MonitorID));
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.HandleException(ex);
                // The dialogClosed flag stops a second Close when the failure happened after the
                // dialog was already closed. The null check covers a dialog that was never
                // created.
                if (!dialogClosed && NucProgressDialog != null)
                {
                    NucProgressDialog.IsCalibrationCompleted = true;
                    NucProgressDialog.Close();
                }
            }
        }
    }
}
