/*
 * Runs one white balance auto calibration for a monitor on a background thread while a modal
 * progress dialog blocks the caller. RunCalibration copies the monitor's picture targets into an
 * argument object, asks the user to confirm, then hands the monitor and the arguments to a fresh
 * BackgroundWorker. DoWork calls the native workflow routine and writes the measured values back
 * into that same argument object. The completion handler records pass or fail, closes the shared
 * progress dialog and copies the measured values into the monitor's picture settings, after which
 * RunCalibration returns the worker's result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DorveTra.CalibrationArguments;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel.PictureSettings;
using ACMWorkflowCLIWrapper;
using System.Runtime.ExceptionServices;
using CalibratorUtilityCLIWrapper;
using DorveTra.Common;
using ExceptionManager = DorveTra.Common.ExceptionManager;

namespace DorveTra.Calibration
{
    public class ACMWhiteBalance : CalibrationBase, ICalibration
    {
        public bool RunCalibration(MonitorInfoModel calibratingMonitor, int calibratorType)
        {
            try
            {
                // Clears the wrapper's cancel flag so a cancel from an earlier run cannot stop
                // this one at once.
                ResetEscKeyPressed();
                ICalibratorUtilityCLIWrapper calibratorInstance = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance();
                calibratorInstance.SetCalibrationData(calibratingMonitor.ModelNumber, CalibratorUtilityCLIWrapper.CalibrationType.WhiteBalance, false);

                AutoCalibrationNucArguments ctSettingData = new AutoCalibrationNucArguments();
                ctSettingData.MonitorIndex = calibratingMonitor.VideoWallDataIndex;
                ctSettingData.CalibratorType = calibratorType;
                PictureSettingsModel calibratingPicture = calibratingMonitor.PictureSettingsObj;
                ctSettingData.ApplyAll = false;
                // With the all-source EEPROM option the native routine is asked to apply the
                // result to every source, not only the current one.
                if (LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
                {
                    ctSettingData.ApplyAll = true;
                }

                ctSettingData.Luminance = calibratingPicture.TargetLuminance;
                ctSettingData.MaxLuminance = calibratingPicture.MaxLuminance;
                ctSettingData.ColourTemp = calibratingPicture.TargetColorTemperature;
                ctSettingData.RGamma = calibratingPicture.RValue;
                ctSettingData.GGamma = calibratingPicture.GValue;
                ctSettingData.BGamma = calibratingPicture.BValue;
                // The resultant fields start at zero and are passed by ref to the native call, so
                // they stay zero unless the routine writes them.
                ctSettingData.ResultantColorTemp = 0;
                ctSettingData.ResultantLuminance = 0;
                ctSettingData.ResultantMaxLuminance = 0;
                ctSettingData.Result = false;
                ctSettingData.X = calibratingPicture.X;
                ctSettingData.Y = calibratingPicture.Y;

                // A declined run leaves the status and the earlier result as they were.
                if (!ShowPreCalibrationWindow(calibratingMonitor))
                {                    
                    // Result was set to false just above, so a declined run always returns false.
                    return ctSettingData.Result;
                }

                calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Started;//For LFD, monitor need not be checked for selection. Hence starting the calibration on need
                calibratingMonitor.CalibrationObj.IsWBRunValidForICCProfile = false;

                List<object> arguments = new List<object>()
                {
                    calibratingMonitor,
                    ctSettingData
                };
                // RunWorkerCompleted is raised through the UI thread's synchronization context, so
                // it cannot run before ShowDialog starts pumping messages, by which time
                // NucProgressDialog has been set.
                CalibrationBackgroundWorker.RunWorkerAsync(arguments);
                NucProgressDialog = new NUCProgressDlg(calibratingMonitor);
                NucProgressDialog.IsCalibrationCompleted = false;
                NucProgressDialog.EnableVerification(true);
                // ShowDialog blocks until the dialog closes, which setCalibrationResult does after
                // DoWork has stored Result, so the next line normally returns the worker's
                // outcome.
                NucProgressDialog.ShowDialog();
                return ctSettingData.Result;
            }
            catch (Exception)
            {
                // Any exception in setup or in the dialogs is reported to the caller as a failed
                // calibration.
                return false;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        private void calibrationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<object> arguments = (List<object>)e.Argument;
            AutoCalibrationNucArguments wBArgument = (AutoCalibrationNucArguments)arguments[1];
            // Results holds the same argument object that DoWork mutates, so the completion
            // handler sees the updated Result and measured values.
            List<object> Results = new List<object>() { arguments[0], wBArgument };

            try
            {
                WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                // Locals are needed because properties cannot be passed by ref; they are copied
                // back into the argument object right after the call.
                double ResultantColorTemp = wBArgument.ResultantColorTemp;
                double ResultantLuminance = wBArgument.ResultantLuminance;
                double ResultantMaxLuminance = wBArgument.ResultantMaxLuminance;
                double ResultantX = wBArgument.ResultantX;
                double ResultantY = wBArgument.ResultantY;
                bool isHDMIBlackLevelChecked = LFDSettingsModel.Current.IsHDMIBlackLevelChecked;
                wBArgument.Result = workflowCLIWrapper.RunAutoCalibrationNuc(wBArgument.MonitorIndex,
                                                                wBArgument.CalibratorType, wBArgument.Luminance,
                                                                wBArgument.MaxLuminance, wBArgument.ColourTemp,
                                                                wBArgument.X, wBArgument.Y,
                                                                wBArgument.RGamma, wBArgument.BGamma, wBArgument.GGamma, wBArgument.ApplyAll,
                                                                ref ResultantColorTemp, ref ResultantLuminance,
                                                                ref ResultantMaxLuminance, ref ResultantX, ref ResultantY, isHDMIBlackLevelChecked);
                // These copies run only if the native call returned without throwing.
                wBArgument.ResultantColorTemp = ResultantColorTemp;
                wBArgument.ResultantLuminance = ResultantLuminance;
                wBArgument.ResultantMaxLuminance = ResultantMaxLuminance;
                wBArgument.ResultantX = ResultantX;
                wBArgument.ResultantY = ResultantY;
            }
            catch
            {
                // This false is what RunCalibration returns when the worker fails, because the
                // error branch of the completion handler never overwrites it.
                wBArgument.Result = false;
                // e.Result is set before rethrowing, but BackgroundWorker sets e.Error, and
                // reading e.Result then throws. The completion handler closes the dialog on
                // e.Error instead.
                e.Result = Results;
                throw;
            }
            e.Result = Results;
        }

        [HandleProcessCorruptedStateExceptions]
        private void calibrationBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker is disposed first, because each read of CalibrationBackgroundWorker
            // builds a new one and nothing else releases it.
            var worker = sender as IDisposable;
            if (worker != null)
            {
                worker.Dispose();
            }
            try
            {
                ResetEscKeyPressed();
                InternalPatternView.ShowPattern();

                // On a worker error the dialog is closed directly and setCalibrationResult is
                // skipped, so the monitor's status stays Started.
                if(e.Error != null)
                {
                    ExceptionManager.HandleException(new Exception(e.Error.Message));
                    NucProgressDialog.IsCalibrationCompleted = true;
                    NucProgressDialog.Close();
                    return;
                }

                List<object> results = (List<object>)e.Result;
                AutoCalibrationNucArguments WBArgument = (AutoCalibrationNucArguments)results[1];

                MonitorInfoModel calibratingMonitor = (MonitorInfoModel)results[0];
                // Sets IsCalibratedForWB by name, moves the status to Success or Failed unless it
                // is already Cancelled, and closes the progress dialog.
                setCalibrationResult(calibratingMonitor, WBArgument.Result, "IsCalibratedForWB");

                //Set WB status based on Result
                if (calibratingMonitor.CalibrationObj.CalibrationStatus != CalibrationResult.Cancelled)
                {
                    calibratingMonitor.CalibrationObj.IsWBRunValidForICCProfile = true;
                    // The casts truncate, so a measured 6503.7 K is stored as 6503.
                    calibratingMonitor.PictureSettingsObj.ResultColorTemperature = (int)WBArgument.ResultantColorTemp;
                    calibratingMonitor.PictureSettingsObj.ResultLuminance = (int)WBArgument.ResultantLuminance;
                    calibratingMonitor.PictureSettingsObj.ResultMaxLuminance = (int)WBArgument.ResultantMaxLuminance;
                    calibratingMonitor.PictureSettingsObj.ResultX = WBArgument.ResultantX;
                    calibratingMonitor.PictureSettingsObj.ResultY = WBArgument.ResultantY;
                    // AddResult reads ResultColorTemperature, so it must follow the assignments
                    // above.
                    AddResult(calibratingMonitor, AutoCalibrationType.eCM5);
                }
                else
                {
                    calibratingMonitor.CalibrationObj.IsWBRunValidForICCProfile = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Each read returns a new worker with both handlers attached; RunCalibration reads it
        /// once, and the completion handler disposes that worker.
        /// </summary>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CalibrationBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += CalibrationBackgroundWorker_RunWorkerCompleted;
                worker.Disposed += (o, e) => { worker = null; };
                return worker;
            }
        }

        /// <summary>
        /// These properties expose the private handlers as delegates bound to this instance, and
        /// the getter above subscribes them.
        /// </summary>
        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            get { return calibrationBackgroundWorker_DoWork; }
        }

        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get { return calibrationBackgroundWorker_RunWorkerCompleted; }
        }
    }
}
