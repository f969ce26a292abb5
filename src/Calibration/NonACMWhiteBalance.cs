/*
 * Runs a white-balance auto calibration for one monitor through WorkflowCLIWrapper on a
 * BackgroundWorker, then stores the measured colour temperature, luminance and chromaticity on the
 * monitor's picture settings. RunCalibration copies the targets into an AutoCalibrationNonCM5
 * object and packs it with the monitor into a two-element list, which DoWork and the completion
 * handler unpack by position. The C4 probe decides the window and who records the outcome. With C4
 * support the NUCProgressDlg is shown and the completion handler records the result; otherwise the
 * completion getter yields null, and RunCalibration records the result itself after the measure
 * window closes.
 */
namespace DorveTra.Calibration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Windows;
    using DorveTra.Common;
    using DorveTra.GUIHelpers;
    using DorveTra.UserControls;
    using DorveTra.ViewModel;
    using DorveTra.ViewModel.Calibration;
    using DorveTra.ViewModel.Monitors;
    using DorveTra.ViewModel.PictureSettings;
    using CalibratorUtilityCLIWrapper;
    using ACMWorkflowCLIWrapper;
    using VideoWallUtilityCLIWrapper;
    using QuavilorVD.CommonMiddleware.CommonUtility.Net;

    public class NonACMWhiteBalance : CalibrationBase, DorveTra.Calibration.ICalibration
    {
        /// <summary>
        /// Only a C4 support level exactly equal to this value counts as supported.
        /// </summary>
        private const int TWO = 2;

        // Flag to check whether current calibrating monitor supports 0xC4 command
        private bool isC4CommandSupported;

        /// <summary>
        /// Result list of a run whose worker ended with an exception.
        /// </summary>
        private List<object> failedRunResult;

        /// <summary>
        /// Blocks on a modal window while the worker runs and returns calibNonCM5.Result
        /// afterwards; if the pre-calibration window is declined it returns false at once and
        /// leaves the status at Started.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public bool RunCalibration(
            MonitorInfoModel calibratingMonitor,
            int calibratorType)
        {
            CalibrationBase.ResetEscKeyPressed();

            //Set Calibration data on Non-Acm(Front-end) panel,which will be used for
            // setting R-Gain, G-Gain, B-Gain codes for that panel.
            global::CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().SetCalibrationData(calibratingMonitor.ModelNumber, global::CalibratorUtilityCLIWrapper.CalibrationType.NON_CM5, false);
            AutoCalibrationNonCM5 calibNonCM5 = new AutoCalibrationNonCM5();
            calibNonCM5.MonitorIndex = calibratingMonitor.VideoWallDataIndex;
            calibNonCM5.Calibrator = calibratorType;

            PictureSettingsModel videopicturesettings = calibratingMonitor.PictureSettingsObj;

            calibNonCM5.Luminance = videopicturesettings.TargetLuminance;
            calibNonCM5.MaxLuminance = videopicturesettings.MaxLuminance;
            calibNonCM5.ColourTemp = videopicturesettings.TargetColorTemperature;
            calibNonCM5.X = videopicturesettings.X;
            calibNonCM5.Y = videopicturesettings.Y;

            // Resultant fields start at zero; DoWork seeds its ref arguments from them, so a
            // wrapper call that throws leaves these zeros in place.
            calibNonCM5.ResultantColorTemp = 0;
            calibNonCM5.ResultantLuminance = 0;
            calibNonCM5.ResultantMaxLuminance = 0;
            calibNonCM5.Result = false;

            calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Started;

            if (!CalibrationBase.ShowPreCalibrationWindow(calibratingMonitor))
            {
                return calibNonCM5.Result;
            }

            // To check if monitor supports C4 command
            CVideoWallUtility videoWallUtility = CVideoWallUtility.GetInstance();
            bool c4Enabled = false;
            int c4SupportLevel = 0;
            int c4Data1 = 0;
            int c4Data2 = 0;
            int returnValue = videoWallUtility.GetC4CmdData(calibNonCM5.MonitorIndex, ref c4Enabled, ref c4SupportLevel, ref c4Data1, ref c4Data2);
            // Convert.ToBoolean treats any nonzero return as success, so return 1 with level 2
            // gives true, while return 0 or level 1 gives false.
            this.isC4CommandSupported = Convert.ToBoolean(returnValue) && c4SupportLevel == TWO;

            // Order matters: DoWork and the completion handler cast index 0 to MonitorInfoModel
            // and index 1 to AutoCalibrationNonCM5.
            List<object> parameters = new List<object>();
            parameters.Add(calibratingMonitor);
            parameters.Add(calibNonCM5);

            // Checking for C4_SUPPORTED
            if (this.isC4CommandSupported)
            {
                CalibrationBase.NucProgressDialog = new NUCProgressDlg(calibratingMonitor);
                CalibrationBase.NucProgressDialog.IsCalibrationCompleted = false;
                CalibrationBase.ResetCancelPressed();
                CalibrationBase.NucProgressDialog.EnableVerification(true);
                // This must come after isC4CommandSupported is set, because the getter picks the
                // completion handler from that flag when the worker is built; it starts only once
                // the dialog is assigned, so the completion finds this dialog.
                CalibrationBackgroundWorker.RunWorkerAsync(parameters);
                // Blocks until the dialog closes; on this path the completion handler copies the
                // results, so nothing is copied here after it returns.
                CalibrationBase.NucProgressDialog.ShowDialog();
            }
            else
            {
                // Non-C4 path: the worker gets no completion handler because the getter returns
                // null while the flag is false, so this method records the outcome itself once the
                // window closes.
                ConnectionModel.MeasureWindowInstance = new PostCalibrationScreen(calibratingMonitor, true);
                ConnectionModel.MeasureWindowInstance.OnProgressCancelClick += this.nonACM_Cancelled;

                /* Set position of window popup relative to monitor associated */
                ConnectionModel.SetWindowPosToMonitor(calibNonCM5.MonitorIndex, ConnectionModel.MeasureWindowInstance, true);

                CalibrationBase.ResetCancelPressed();
                // Each read of CalibrationBackgroundWorker builds a new worker, so the worker is
                // started directly on the instance this read returns.
                CalibrationBackgroundWorker.RunWorkerAsync(parameters);
                // Blocks until the measure window closes; the values the worker wrote into
                // calibNonCM5 are read only after this returns.
                ConnectionModel.MeasureWindowInstance.ShowDialog();

                // Added to ensure the Calibration for white balance will be success even before full Calibration
                CalibrationBase.setCalibrationResult(calibratingMonitor, calibNonCM5.Result, "IsCalibratedForWB");

                // A cancelled run still has its pass/fail recorded above but keeps its previous
                // result values and is not added to the result list.
                if (calibratingMonitor.CalibrationObj.CalibrationStatus != CalibrationResult.Cancelled)
                {
                    // The casts truncate toward zero, so 6504.9 becomes 6504; unlike the C4 path,
                    // ResultX and ResultY are not copied here.
                    videopicturesettings.ResultColorTemperature = (int)calibNonCM5.ResultantColorTemp;
                    videopicturesettings.ResultLuminance = (int)calibNonCM5.ResultantLuminance;
                    videopicturesettings.ResultMaxLuminance = (int)calibNonCM5.ResultantMaxLuminance;

                    ////Add the results to list
                    CalibrationBase.AddResult(calibratingMonitor, DorveTra.Common.AutoCalibrationType.eNonCM5);
                }
            }

            return calibNonCM5.Result;
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets the bare catch below also see corrupted-state
        /// exceptions from the wrapper call, which the .NET Framework otherwise keeps from managed
        /// catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void autoCalibNonCM5BackgroundWorker_DoWork(
            object sender,
            DoWorkEventArgs e)
        {
            List<object> cParameters = (List<object>)e.Argument;
            AutoCalibrationNonCM5 calibNonCM5 = (AutoCalibrationNonCM5)cParameters[1];

            // A fresh list in the same order as the argument; it reaches the completion handler
            // through e.Result on success or through failedRunResult on failure.
            List<object> doWorkResult = new List<object>();
            doWorkResult.Add(cParameters[0]);
            doWorkResult.Add(calibNonCM5);

            try
            {
                WorkflowCLIWrapper wrapper = WorkflowCLIWrapper.GetInstance();
                bool isAppliedToAllSources = false;

                // Only AllSource applies the calibration to all sources; any other EepromApply
                // value leaves the flag false.
                if (LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
                {
                    isAppliedToAllSources = true;
                }
                bool isHDMIBlackLevel = LFDSettingsModel.Current.IsHDMIBlackLevelChecked;

                // The ref locals are seeded from the object (zeros from RunCalibration and the
                // target x and y) and receive the wrapper's measurements.
                double ResultantColorTemp = calibNonCM5.ResultantColorTemp;
                double ResultantLuminance = calibNonCM5.ResultantLuminance;
                double ResultantMaxLuminance = calibNonCM5.ResultantMaxLuminance;
                double ResultantX = calibNonCM5.X;
                double ResultantY = calibNonCM5.Y;

                // The measured values are copied back below only when this call returns without
                // throwing.
                calibNonCM5.Result = wrapper.RunAutoCalibration(calibNonCM5.MonitorIndex, calibNonCM5.Calibrator, calibNonCM5.Luminance, calibNonCM5.MaxLuminance, calibNonCM5.ColourTemp, ref ResultantColorTemp, ref ResultantLuminance, ref ResultantMaxLuminance, isAppliedToAllSources, ref ResultantX, ref ResultantY, isHDMIBlackLevel);
                Logger.Log("autoCalibNonCM5BackgroundWorker_DoWork front end Result: x:" + ResultantX + ", y:" + ResultantY + ", Luma:" + ResultantLuminance + ", CT:" + ResultantColorTemp, LoggingType.Info);
                calibNonCM5.ResultantColorTemp = ResultantColorTemp;
                calibNonCM5.ResultantLuminance = ResultantLuminance;
                calibNonCM5.ResultantMaxLuminance = ResultantMaxLuminance;
                calibNonCM5.ResultantX = ResultantX;
                calibNonCM5.ResultantY = ResultantY;
            }
            catch
            {
                // Forces a failed outcome before rethrowing; the rethrow hands the exception to
                // the completion handler as e.Error.
                calibNonCM5.Result = false;
                e.Result = doWorkResult;
                // Reading e.Result in a completion handler throws when e.Error is set, so the list
                // is also kept in this field.
                failedRunResult = doWorkResult;
                throw;
            }

            e.Result = doWorkResult;
        }

        /// <summary>
        /// Attached only on C4 runs; records pass/fail and the results for the monitor, and routes
        /// any exception raised in here to ExceptionManager instead of letting it escape.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void autoCalibNonCM5BackgroundWorker_RunWorkerCompleted(
            object sender,
            RunWorkerCompletedEventArgs e)
        {
            try
            {
                CalibrationBase.ResetEscKeyPressed();

                // The error is reported, but processing goes on and records the failed result
                // using the list DoWork stored before rethrowing.
                if (e.Error != null)
                {
                    // Only the message is wrapped, so the original exception type and stack trace
                    // are not passed on.
                    Common.ExceptionManager.HandleException(new Exception(e.Error.Message));
                }

                List<object> parameter = (List<object>)(e.Error != null ? failedRunResult : e.Result);
                AutoCalibrationNonCM5 calibNonCM5 = (AutoCalibrationNonCM5)parameter[1];

                MonitorInfoModel calibratingMonitor = (MonitorInfoModel)parameter[0];
                CalibrationBase.setCalibrationResult(
                                                        calibratingMonitor,
                                                        calibNonCM5.Result,
                                                        "IsCalibratedForWB");

                // After a wrapper exception the resultant fields still hold the zeros set in
                // RunCalibration, so zeros are written below unless the status is Cancelled.
                if (calibratingMonitor.CalibrationObj.CalibrationStatus != CalibrationResult.Cancelled)
                {
                    calibratingMonitor.PictureSettingsObj.ResultColorTemperature = (int)calibNonCM5.ResultantColorTemp;
                    calibratingMonitor.PictureSettingsObj.ResultLuminance = (int)calibNonCM5.ResultantLuminance;
                    calibratingMonitor.PictureSettingsObj.ResultMaxLuminance = (int)calibNonCM5.ResultantMaxLuminance;
                    calibratingMonitor.PictureSettingsObj.ResultX = calibNonCM5.ResultantX;
                    calibratingMonitor.PictureSettingsObj.ResultY = calibNonCM5.ResultantY;

                    Logger.Log("autoCalibNonCM5BackgroundWorker_RunWorkerCompleted front end Result: x:" + calibNonCM5.ResultantX + ", y:" + calibNonCM5.ResultantY + ", Luma:" + calibNonCM5.ResultantLuminance + ", CT:" + calibNonCM5.ResultantColorTemp, LoggingType.Info);
                    CalibrationBase.AddResult(calibratingMonitor, DorveTra.Common.AutoCalibrationType.eNonCM5);
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns a new, separately wired worker on every read; adding the null completion handler
        /// that a non-C4 run yields leaves RunWorkerCompleted empty.
        /// </summary>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                BackgroundWorker autoCalibNonCM5BackgroundWorker = new BackgroundWorker();
                autoCalibNonCM5BackgroundWorker.DoWork += this.CalibrationBackgroundWorker_DoWork;
                autoCalibNonCM5BackgroundWorker.RunWorkerCompleted += this.CalibrationBackgroundWorker_RunWorkerCompleted;
                return autoCalibNonCM5BackgroundWorker;
            }
        }

        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            get
            {
                return this.autoCalibNonCM5BackgroundWorker_DoWork;
            }
        }

        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get
            {
                // Read when the worker is built, not when it completes, so a later change to the
                // flag does not affect a worker already started.
                if (this.isC4CommandSupported)
                {
                    return this.autoCalibNonCM5BackgroundWorker_RunWorkerCompleted;
                }

                return null;
            }
        }
    }
}
