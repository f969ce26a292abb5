using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Threading;
using DorveTra.Common;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Calibration;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel.PictureSettings;
using ACMWorkflowCLIWrapper;
using DorveTra.CalibrationArguments;

namespace DorveTra.Calibration
{
    /// <summary>
    /// Runs grey-scale/white-balance calibration for one screen; the probe work runs on a worker
    /// thread while a modal measuring window blocks this call until it is closed.
    /// </summary>
    public class MARSCalibration : CalibrationBase, ICalibration
    {
        /// <summary>
        /// Runs the calibration.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public bool RunCalibration(MonitorInfoModel calibratingMonitor, int calibratorType)
        {
            // Passes the model number and the MARS calibration type to the calibrator utility
            // before any measurement starts.
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().SetCalibrationData(calibratingMonitor.ModelNumber, CalibratorUtilityCLIWrapper.CalibrationType.MARS, false);

            AutoCalibrationMARSModel calibrationModel = new AutoCalibrationMARSModel();
            calibrationModel.MonitorIndex = calibratingMonitor.VideoWallDataIndex;
            calibrationModel.Calibrator = calibratorType;

            // Targets come from the monitor's picture settings; the resultant fields are zeroed so
            // a failed or skipped run leaves no stale values.
            PictureSettingsModel targetSettings = calibratingMonitor.PictureSettingsObj;
            calibrationModel.Luminance = targetSettings.TargetLuminance;
            calibrationModel.MaxLuminance = targetSettings.MaxLuminance;
            calibrationModel.ColourTemp = targetSettings.TargetColorTemperature;
            calibrationModel.ResultantColorTemp = 0;
            calibrationModel.ResultantLuminance = 0;
            calibrationModel.ResultantMaxLuminance = 0;
            calibrationModel.Result = false;


            calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Started;
            // Writes to all sources only when the EEPROM apply setting says AllSource; otherwise
            // ApplyAll keeps its default.
            if (LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
            {
                calibrationModel.ApplyAll = true;
            }

            // If the pre-calibration window is declined, this returns false, because Result was
            // set false above, and the status stays Started.
            if (!ShowPreCalibrationWindow(calibratingMonitor))
            {
                return calibrationModel.Result;
            }

            ConnectionModel.MeasureWindowInstance = new PostCalibrationScreen(calibratingMonitor, true);
            ConnectionModel.MeasureWindowInstance.OnProgressCancelClick += nonACM_Cancelled;
            ConnectionModel.SetWindowPosToMonitor(calibrationModel.MonitorIndex, ConnectionModel.MeasureWindowInstance, true);

            // Cancel and disconnect flags are cleared before the window opens, so a flag left over
            // from an earlier run cannot end this one.
            ResetCancelPressed();
            ResetCalibratorDisconnected();
            // The worker is started only once the window is assigned and the flags are cleared,
            // so the close event finds this window; the result is read after ShowDialog returns.
            CalibrationBackgroundWorker.RunWorkerAsync(calibrationModel);
            ConnectionModel.MeasureWindowInstance.ShowDialog();

            // The result is stored whatever the status, but the measured values below are copied
            // only when the run was not cancelled.
            setCalibrationResult(calibratingMonitor, calibrationModel.Result, "IsCalibratedForWB");

            if (calibratingMonitor.CalibrationObj.CalibrationStatus != CalibrationResult.Cancelled)
            {
                // Measured doubles are truncated toward zero, so 6499.9 K becomes 6499.
                targetSettings.ResultColorTemperature = (int)calibrationModel.ResultantColorTemp;
                targetSettings.ResultLuminance = (int)calibrationModel.ResultantLuminance;
                targetSettings.ResultMaxLuminance = (int)calibrationModel.ResultantMaxLuminance;
                AddResult(calibratingMonitor, AutoCalibrationType.eNewMars);
            }

            return calibrationModel.Result;
        }

        /// <summary>
        /// Calibrations the background worker_do work.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        [HandleProcessCorruptedStateExceptions]
        private void calibrationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; results are written back into the same model object that
            // the UI thread reads after the dialog closes.
            AutoCalibrationMARSModel calibrationModel = (AutoCalibrationMARSModel)e.Argument;
            try
            {
                bool status = false;
                // The ref values start from the model's zeroed results, so a wrapper call that
                // does not write them leaves 0.
                double resColor = calibrationModel.ResultantColorTemp;
                double resLuminance = calibrationModel.ResultantLuminance;
                double resMaxLuminance = calibrationModel.ResultantMaxLuminance;
                WorkflowCLIWrapper cWrap = WorkflowCLIWrapper.GetInstance();
                status = cWrap.RunGreyScaleLinearityMARS(calibrationModel.MonitorIndex,
                                                             calibrationModel.Calibrator,
                                                             calibrationModel.Luminance,
                                                             calibrationModel.MaxLuminance,
                                                             calibrationModel.ColourTemp,
                                                             calibrationModel.ApplyAll,
                                                             ref resColor,
                                                             ref resLuminance, ref resMaxLuminance);
                calibrationModel.ResultantColorTemp = resColor;
                calibrationModel.ResultantLuminance = resLuminance;
                calibrationModel.ResultantMaxLuminance = resMaxLuminance;
                calibrationModel.Result = status;

            }
            catch (Exception ex)
            {
                // We do not expect an exception. Raising the exception results in the application crash.
                // Please do check the the log files for detailed information on the exception.
                calibrationModel.Result = false;
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Calibrations the background worker_run worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void calibrationBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The sender is the worker itself; it is disposed once it completes.
            IDisposable disposableSender = sender as IDisposable;
            if (disposableSender != null)
            {
                disposableSender.Dispose();
            }
        }

        /// <summary>
        /// Gets the calibration background worker.
        /// </summary>
        /// <value>The calibration background worker.</value>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            // Every access builds a new worker, so each RunWorkerAsync call starts on its own
            // fresh instance.
            get
            {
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
    }
}
