/*
 * Runs a gamma correction on one monitor. On ACM monitors with uniformity off and the gamma curve
 * selected, the same pass also runs a combined white balance. RunCalibration fills an
 * IDGGammCorrectionCM5Arguments object from the picture settings, starts a fresh background worker
 * with a list holding the monitor and that object, and blocks on the modal progress dialog. The
 * DoWork handler calls the workflow wrapper and applies a ±5 percent gamma check; a caught
 * exception travels back as a third list item rather than as a worker error. The completed handler
 * records the gamma and white balance results and builds the verification charts only when the
 * runVerification field was set by RunCalibration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Runtime.ExceptionServices;
using DorveTra.CalibrationArguments;
using DorveTra.Common;
using DorveTra.UserControls;
using ACMWorkflowCLIWrapper;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel.Calibration;
using DorveTra.ViewModel.PictureSettings;
using System.Windows.Controls;
using DorveTra.ViewModel;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System.Windows.Threading;

namespace DorveTra.Calibration
{
    /// <summary>
    /// class to handle the Gamma Calibration
    /// </summary>
    public class GammaCalibration : CalibrationBase, ICalibration
    {
        #region GammaCalibration class constants

        /// <summary>
        /// Only 16, 32, 64 and 128 are accepted as step counts; any other value, including a
        /// missing one read as 0, ends RunCalibration before the worker starts.
        /// </summary>
        private const int GAMMA_STEP_SIXTEEN = 16;
        private const int GAMMA_STEP_THIRTY_TWO = 32;
        private const int GAMMA_STEP_SIXTY_FOUR = 64;
        private const int GAMMA_STEP_ONE_TWENTY_EIGTH = 128;
        /// <summary>
        /// Gray levels run from 0 to 255; the spacing between charted levels is 256 divided by the
        /// step count, and 255 caps an index that would reach 256.
        /// </summary>
        private const int TWO_FIFTY_SIX = 256;
        private const int TWO_FIFTY_FIVE = 255;
        private const int MAX_LUMINANCE = 800;
        #endregion GammaCalibration class constants

        #region Private data members

        /// <summary>
        /// flag to verify result after calibration
        /// </summary>
        private bool runVerification = true;
        #endregion Private data members

        #region Public methods
        /// <param name="calibratingMonitor"></param>
        /// <param name="calibratorType"></param>
        /// <returns></returns>
        public bool RunCalibration(MonitorInfoModel calibratingMonitor, int calibratorType)
        {
            //reset the status
            ResetEscKeyPressed();
            //Set the calibration data before calibration
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().SetCalibrationData(
                calibratingMonitor.ModelNumber, CalibratorUtilityCLIWrapper.CalibrationType.GAMMA_CORRECTION, false);
            // The argument object's Result starts false and is the value returned after the dialog
            // closes, so each early return yields false.
            IDGGammCorrectionCM5Arguments gammaCorrection = new IDGGammCorrectionCM5Arguments();
            gammaCorrection.MonitorIndex = calibratingMonitor.VideoWallDataIndex;
            gammaCorrection.CalibratorType = calibratorType;
            gammaCorrection.Result = false;
            // The choice is kept both in the argument object, for the wrapper, and in
            // runVerification, which the progress dialog and the completed handler read later.
            if (UIHelpers.IsGammaVerification == GammaVerificationStatus.Use)
            {
                runVerification = gammaCorrection.RunVerification = true;
            }
            else
            {
                runVerification = gammaCorrection.RunVerification = false;
            }
            PictureSettingsModel _3dLut = calibratingMonitor.PictureSettingsObj;

            gammaCorrection.ApplyAll = false;
            if(LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
            {
                gammaCorrection.ApplyAll = true;
            }
            // A missing step value becomes 0, which the step check below rejects.
            gammaCorrection.Steps = _3dLut.GammaCurveStepValue == null ? 0 : (int)_3dLut.GammaCurveStepValue;
            gammaCorrection.RGBGamma = _3dLut.RGBGamma;

            // Broadcasting mode passes the stored luminance, colour temperature and x, y targets
            // to the wrapper as custom values. Other modes send x and y as 0 and leave luminance
            // and colour temperature at the argument object's defaults.
            if (UIHelpers.PictureMode == PictureSettingMode.Broadcasting)
            {
                gammaCorrection.UseCustomValues = true;
                gammaCorrection.Luminance = _3dLut.TargetLuminance;
                gammaCorrection.ColourTemp = _3dLut.TargetColorTemperature;
                gammaCorrection.xCoordVal = _3dLut.X;
                gammaCorrection.yCoordVal = _3dLut.Y;
            }
            else
            {
                gammaCorrection.xCoordVal = 0;
                gammaCorrection.yCoordVal = 0;
                gammaCorrection.UseCustomValues = false;
            }

            // An ACM monitor with uniformity off and the gamma curve selected uses the fast mode,
            // which also does white balance, so the targets are loaded even outside broadcasting
            // mode.
            if (calibratingMonitor is DorveTra.ViewModel.Monitors.ACMMonitorInfoModel &&
                calibratingMonitor.PictureSettingsObj.UniformitySelection == DorveTra.Common.UniformityOption.NotUse &&
                calibratingMonitor.PictureSettingsObj.GammaSelection == DorveTra.Common.GammaOption.GammaCurve)
            {
                // The fast flag is handed to the wrapper along with the targets, and the wrapper
                // reports the white balance outputs through the ref values in DoWork.
                gammaCorrection.IsfastAlgo = true;
                gammaCorrection.Luminance = _3dLut.TargetLuminance;
                gammaCorrection.ColourTemp = _3dLut.TargetColorTemperature;
                gammaCorrection.xCoordVal = _3dLut.X;
                gammaCorrection.yCoordVal = _3dLut.Y;
            }
            else
            {
                gammaCorrection.IsfastAlgo = false;
            }

            if (gammaCorrection.Steps != GAMMA_STEP_SIXTEEN && gammaCorrection.Steps != GAMMA_STEP_THIRTY_TWO 
                && gammaCorrection.Steps != GAMMA_STEP_SIXTY_FOUR && gammaCorrection.Steps != GAMMA_STEP_ONE_TWENTY_EIGTH)
            {
                return gammaCorrection.Result;
            }

            if (!ShowPreCalibrationWindow(calibratingMonitor))
            {
                return gammaCorrection.Result;
            }

            // Unlike the step check, the status is only set to Started once the pre-calibration
            // window has been accepted.
            calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Started;
            // Cleared once the run starts, and set again only when a verified run finishes without
            // being cancelled.
            calibratingMonitor.CalibrationObj.IsGammaRunValidForICCProfile = false;

            // This repeats the fast-mode test above and stores it on the monitor, so the completed
            // handler knows to record white balance results; the two conditions must stay
            // identical.
            if (calibratingMonitor is DorveTra.ViewModel.Monitors.ACMMonitorInfoModel &&
                calibratingMonitor.PictureSettingsObj.UniformitySelection == DorveTra.Common.UniformityOption.NotUse &&
                calibratingMonitor.PictureSettingsObj.GammaSelection == DorveTra.Common.GammaOption.GammaCurve)
            {
                calibratingMonitor.CalibrationObj.IsFastAlgo= true;
            }
            else
            {
                calibratingMonitor.CalibrationObj.IsFastAlgo = false;
            }

            List<object> argument = new List<object>() { calibratingMonitor,gammaCorrection};
            // Each read of CalibrationBackgroundWorker builds a new worker, so this run gets its
            // own, which its completed handler disposes.
            CalibrationBackgroundWorker.RunWorkerAsync(argument);
            //Launch NUC Progress Dialog
            NucProgressDialog = new NUCProgressDlg(calibratingMonitor);
            NucProgressDialog.IsCalibrationCompleted = false;
            // The progress dialog offers verification only when it was chosen above; ShowDialog
            // then blocks until the dialog closes.
            NucProgressDialog.EnableVerification(runVerification);
            NucProgressDialog.ShowDialog();
           
            return gammaCorrection.Result;
        }

        #endregion Public methods

        #region Private method(s)

        /// <summary>
        /// Method to handle gamma correction cm5 calibration process in the background
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [HandleProcessCorruptedStateExceptions]
        private void calibrationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //Get the arguments.
            List<object> arguments = (List<object>)e.Argument;
            // Index 0 must hold the monitor and index 1 the argument object; a new list with the
            // same two objects becomes the worker's result.
            IDGGammCorrectionCM5Arguments gammaCMClass = (IDGGammCorrectionCM5Arguments)arguments[1];
            List<object> argument = new List<object>() { arguments[0], gammaCMClass };
            
            try
            {
                //Get workflow wrapper.
                WorkflowCLIWrapper wrapper = WorkflowCLIWrapper.GetInstance();
                // Summary values are copied into locals because properties cannot be passed by
                // ref. The white balance outputs start at 0 and stay 0 if the wrapper does not set
                // them.
                double averageGamma = gammaCMClass.AverageGamma;
                double maximumDelta = gammaCMClass.MaximumDelta;
                double autoResultx = 0;
                double autoResulty = 0;
                double autoResultCT = 0;
                double autoResultY = 0;
                double resultantMaxLuminance = 0;
                bool wbCalibFastalgoResult = false;

                // The wrapper fills the luminance target, luminance result and colour temperature
                // arrays held by the argument object, indexed by gray level.
                gammaCMClass.Result = wrapper.RunGammaCorrectionCM5Calibration(gammaCMClass.MonitorIndex, gammaCMClass.Steps, 
                    gammaCMClass.RunVerification, gammaCMClass.RGBGamma, (ACMWorkflowCLIWrapper.ColourEyeType)gammaCMClass.CalibratorType, 
                    gammaCMClass.UseCustomValues, gammaCMClass.Luminance, gammaCMClass.ColourTemp, 
                    gammaCMClass.xCoordVal, gammaCMClass.yCoordVal, gammaCMClass.ApplyAll, gammaCMClass.LuminanceTarget, 
                    gammaCMClass.LuminanceResult, gammaCMClass.ColourTemperatureResult, ref averageGamma, ref maximumDelta,
                    gammaCMClass.IsfastAlgo, ref autoResultx, ref autoResulty, ref autoResultCT, ref autoResultY, ref resultantMaxLuminance, 
                    ref wbCalibFastalgoResult);

                gammaCMClass.AverageGamma = averageGamma;
                gammaCMClass.MaximumDelta = maximumDelta;
                // The run also passes when the measured average gamma lies within 5 percent of the
                // requested gamma; for 2.2 the band is 2.09 to 2.31. This check can only turn
                // Result true, so a pass from the wrapper is kept.
                double gammaMin = gammaCMClass.RGBGamma * 0.95;
                double gammaMax = gammaCMClass.RGBGamma * 1.05;

                if (gammaCMClass.AverageGamma >= gammaMin && gammaCMClass.AverageGamma <= gammaMax)
                {
                    gammaCMClass.Result = true;
                }
                // The white balance values are stored even when the fast mode was off, in which
                // case they hold whatever the wrapper left.
                gammaCMClass.AutoResultx = autoResultx;
                gammaCMClass.AutoResulty = autoResulty;
                gammaCMClass.AutoResultY = autoResultY;
                gammaCMClass.AutoResultCT = autoResultCT;
                gammaCMClass.ResultantMaxLuminance = resultantMaxLuminance;
                gammaCMClass.WBCalibFastalgoResult = wbCalibFastalgoResult;

                e.Result = argument;
            }
            catch(Exception exception)
            {
                // Because the exception is not rethrown, the worker completes without e.Error and
                // the handler can still read e.Result.
                gammaCMClass.Result = false;
                // The exception is passed at index 2 so the handler can report it and still read
                // e.Result.
                argument.Add(exception);
                e.Result = argument;
            }
        }

        /// <summary>
        /// Handler for background worker process completion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [HandleProcessCorruptedStateExceptions]
        private void calibrationBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //To Remove MemoryLeakage
            IDisposable disposableSender = sender as IDisposable;
            // The worker is disposed first, before any later step can throw.
            if (disposableSender != null)
            {
                //To Remove MemoryLeakage
                disposableSender.Dispose();
            }

            try
            {
                ResetEscKeyPressed();
                //Causes internal pattern window to display the pattern
                InternalPatternView.ShowPattern();

                if(e.Error != null)
                {
                    ExceptionManager.HandleException(new Exception(e.Error.Message));
                }

                List<object> returnedResult = (List<object>) e.Result;
                // A third item is present only when DoWork caught an exception. It is reported,
                // and the run is still recorded with the Result that DoWork set to false.
                if (returnedResult.Count > 2 && returnedResult[2] is Exception)
                {
                    ExceptionManager.HandleException(new Exception(((Exception)returnedResult[2]).Message));
                }
                IDGGammCorrectionCM5Arguments gammaCMClass = (IDGGammCorrectionCM5Arguments)returnedResult[1];
                MonitorInfoModel monitor = (MonitorInfoModel)returnedResult[0];

                // The gamma flag and calibration time are recorded for every run, cancelled or
                // not.
                setCalibrationResult(monitor, gammaCMClass.Result, "IsCalibratedForGamma");
                monitor.CalibrationObj.LastCalibrationTime = DateTime.Now;
                // The white balance flag is recorded only for fast-mode runs that were not
                // cancelled.
                if (monitor.CalibrationObj.IsFastAlgo)
                {
                    if (monitor.CalibrationObj.CalibrationStatus != CalibrationResult.Cancelled)
                    {
                        setCalibrationResult(monitor, gammaCMClass.WBCalibFastalgoResult, "IsCalibratedForWB");
                    }
                }

                if (monitor.CalibrationObj.CalibrationStatus != CalibrationResult.Cancelled)
                {
                    if (runVerification)
                    {
                        GammaCalibrationResult gammaResult = new GammaCalibrationResult(gammaCMClass.Steps);
                        gammaResult.IsCalibrationSuccessful = true;
                        gammaResult.GammaMeasure = gammaCMClass.AverageGamma;
                        gammaResult.MaximumDelta = gammaCMClass.MaximumDelta;
                        // With 16 steps the gray levels are 0, 16, …, 240; with 128 steps they are
                        // 0, 2, …, 254. The arrays are read at the gray level, not at the step
                        // number.
                        for (int step = 0, grayLevel = 0; step < gammaCMClass.Steps;
                            step++, grayLevel += TWO_FIFTY_SIX / gammaCMClass.Steps)
                        {
                            if (grayLevel == TWO_FIFTY_SIX)
                            {
                                grayLevel = TWO_FIFTY_FIVE;
                            }
                            // Only positive luminance values are charted, while a colour
                            // temperature point is added for each step.
                            if(gammaCMClass.LuminanceResult[grayLevel] > 0)
                            {
                                gammaResult.GammaResultLuminance.Add(
                                    new KeyValuePair<double, double>(grayLevel, MathHelpers.Round(gammaCMClass.LuminanceResult[grayLevel])));
                            }
                            if (gammaCMClass.LuminanceTarget[grayLevel] > 0)
                            {
                                gammaResult.GammaTargetLuminance.Add(
                                    new KeyValuePair<double, double>(grayLevel, MathHelpers.Round(gammaCMClass.LuminanceTarget[grayLevel])));
                            }
                            gammaResult.GammaResultCT.Add(new KeyValuePair<double, double>(grayLevel, gammaCMClass.ColourTemperatureResult[grayLevel]));
                        }
                        GammaResultDialog result = new GammaResultDialog(monitor, gammaResult);
                        //Update the gamma calibration results
                        monitor.CalibrationObj.GammaCalibrationResultData = gammaResult;
                        // Only a verified, uncancelled run marks the gamma result as usable for
                        // the ICC profile.
                        monitor.CalibrationObj.IsGammaRunValidForICCProfile = true;
                        CalibrationMethods.Current.CalibResultDlg.AddResult(CalibrationType.Gamma, result);
                    }
                    else
                    {
                        // Without verification no measurements exist, so stored data is cleared
                        // and an empty result dialog is shown.
                        monitor.CalibrationObj.GammaCalibrationResultData = null;
                        monitor.CalibrationObj.IsGammaRunValidForICCProfile = false;
                        GammaResultDialog result = new GammaResultDialog();
                        CalibrationMethods.Current.CalibResultDlg.AddResult(CalibrationType.Gamma, result);
                    }

                    // Fast-mode runs also produced a white balance, so its results are copied into
                    // the picture settings and a white balance dialog is added.
                    if (monitor.CalibrationObj.IsFastAlgo)
                    {
                        monitor.CalibrationObj.IsWBRunValidForICCProfile = true;
                        // Casting to int drops the fraction, so a colour temperature of 6504.7 is
                        // stored as 6504.
                        monitor.PictureSettingsObj.ResultColorTemperature = (int)gammaCMClass.AutoResultCT;
                        monitor.PictureSettingsObj.ResultLuminance = (int)gammaCMClass.AutoResultY;
                        monitor.PictureSettingsObj.ResultMaxLuminance = (int)gammaCMClass.ResultantMaxLuminance;
                        monitor.PictureSettingsObj.ResultX = gammaCMClass.AutoResultx;
                        monitor.PictureSettingsObj.ResultY = gammaCMClass.AutoResulty;
                        WBCalibrationCompletedDialog resultDialog = new WBCalibrationCompletedDialog(monitor, AutoCalibrationType.eCM5);
                        CalibrationMethods.Current.CalibResultDlg.AddResult(CalibrationType.WhiteBalance, resultDialog);
                    }
                }
                else
                {
                    // A cancelled run leaves no gamma data and no ICC validity, and adds no
                    // dialog.
                    monitor.CalibrationObj.GammaCalibrationResultData = null;
                    monitor.CalibrationObj.IsGammaRunValidForICCProfile = false;
                }
            }
            catch (Exception exception)
            {
                // Any exception while recording results is reported, and the dialogs that were not
                // yet added are skipped.
                ExceptionManager.HandleException(exception);
            }
        }
        #endregion Private method(s)

        #region Properties
        /// <summary>
        /// Property for Calibration Background Worker.
        /// </summary>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                // Every read creates a new worker wired to both handlers; the Disposed handler
                // only clears the captured local.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CalibrationBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += CalibrationBackgroundWorker_RunWorkerCompleted;
                worker.Disposed += (o, e) => { worker = null; };
                return worker;
            }
        }

        /// <summary>
        /// Property for Calibration Background Worker Do Work Event Handler.
        /// </summary>
        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            get
            {
                // Each read wraps the private handler in a new delegate.
                return new DoWorkEventHandler(calibrationBackgroundWorker_DoWork);
            }
        }

        /// <summary>
        /// Property for Calibration Background Worker Run Worker Completed Event Handler.
        /// </summary>
        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get
            {
                return new RunWorkerCompletedEventHandler(calibrationBackgroundWorker_RunWorkerCompleted);
            }
        }
        #endregion Properties
    }
}
