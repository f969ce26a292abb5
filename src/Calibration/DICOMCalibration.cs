/*
 * Runs a DICOM curve adjustment on one monitor and turns the measurements into a result dialog.
 * RunCalibration prepares the calibrator and packs the monitor and a
 * DICOMCurveAdjustmentNucArguments object into a two-item list. It then starts a fresh background
 * worker with that list and blocks on the modal progress dialog. The DoWork handler calls the
 * workflow wrapper, which fills the argument object's arrays and summary values. The completed
 * handler builds the table and chart series and registers the dialog with the shared results
 * dialog. Both handlers rely on the list order: monitor at index 0, arguments at index 1.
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
    /// Class for DICOM Calibration.
    /// </summary>
    public class DICOMCalibration : CalibrationBase, ICalibration 
    {
        #region DICOMCalibration class constants

        /// <summary>
        /// Only 64 and 128 are accepted as curve step counts; any other stored value, including a
        /// missing one read as 0, ends RunCalibration before the worker starts.
        /// </summary>
        private const int DICOM_STEP_SIXTY_FOUR = 64;
        private const int DICOM_STEP_ONE_TWENTY_EIGTH = 128;
        /// <summary>
        /// The result table always has 18 rows spaced 15 gray levels apart, so the last row lands
        /// on gray level 255 (17 × 15).
        /// </summary>
        private const int EIGTHEEN = 18;
        private const int FIFTEEN = 15;
        /// <summary>
        /// Luminance values outside 0 to 800 are still listed in the result table but are left out
        /// of the target and measured chart series.
        /// </summary>
        private const int MAX_LUMINANCE = 800;
        /// <summary>
        /// Multipliers for the lower and upper bands drawn 10 percent around each contrast value;
        /// for a value of 0.02 they give 0.018 and 0.022 before rounding.
        /// </summary>
        private const double ZERO_NINE = 0.9;
        private const double ONE_ONE = 1.1;

        /// <summary>
        /// Result list of a run whose worker ended with an exception.
        /// </summary>
        private List<object> failedRunResult;

        #endregion DICOMCalibration class constants

        #region Public methods
        /// <summary>
        /// method to RunCalibration
        /// </summary>
        /// <param name="calibratingMonitor"></param>
        /// <param name="calibratorType"></param>
        /// <returns></returns>
        public bool RunCalibration(MonitorInfoModel calibratingMonitor, int calibratorType)
        {
            //reset the status
            ResetEscKeyPressed();
            //Set the calibration data before calibration
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().SetCalibrationData(
                calibratingMonitor.ModelNumber, CalibratorUtilityCLIWrapper.CalibrationType.DICOM_CURVE_ADJUSTMENT, false);
            //set the events
            SetCancelledEvents(calibratingMonitor);

            // The worker gets this same argument object, so its Result, which starts false, is
            // what this method returns after the dialog closes; both early returns below therefore
            // yield false.
            DICOMCurveAdjustmentNucArguments dicomDCClass = new DICOMCurveAdjustmentNucArguments();
            dicomDCClass.MonitorIndex = calibratingMonitor.VideoWallDataIndex;
            dicomDCClass.CalibratorType = calibratorType;            
            dicomDCClass.Result = false;
            PictureSettingsModel _3dLut = calibratingMonitor.PictureSettingsObj;
            // A missing step value becomes 0, which the step check below rejects.
            dicomDCClass.Steps = _3dLut.DICOMCurveStepValue == null ? 0 : (int)_3dLut.DICOMCurveStepValue;
            // Status is set to Started before the step and pre-calibration checks, so it stays
            // Started even when one of the early returns is taken.
            calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Started;
            dicomDCClass.ApplyAll = false;
            // ApplyAll is true only when the EEPROM setting targets all sources; any other setting
            // leaves it false for the wrapper.
            if(LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
            {
                dicomDCClass.ApplyAll = true;
            }
            if (dicomDCClass.Steps != DICOM_STEP_SIXTY_FOUR && dicomDCClass.Steps != DICOM_STEP_ONE_TWENTY_EIGTH)
            {
                return dicomDCClass.Result;
            }

            // Returns false without starting the worker when the pre-calibration window returns
            // false.
            if (!ShowPreCalibrationWindow(calibratingMonitor))
            {
                return dicomDCClass.Result;
            }
            
            List<object> argument = new List<object>() { calibratingMonitor,dicomDCClass};
            // Each read of CalibrationBackgroundWorker builds a new worker, so this starts a fresh
            // one that its own completed handler disposes.
            CalibrationBackgroundWorker.RunWorkerAsync(argument);
            //Launch NUC Progress Dialog
            NucProgressDialog = new NUCProgressDlg(calibratingMonitor);
            NucProgressDialog.IsCalibrationCompleted = false;
            NucProgressDialog.EnableVerification(true);
            // ShowDialog blocks here until the progress dialog closes; only then is Result read
            // for the return value.
            NucProgressDialog.ShowDialog();
           
            return dicomDCClass.Result;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Method to handle DICOM Adjust Calibration process in the background
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [HandleProcessCorruptedStateExceptions]
        private void calibrationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //Get the arguments.
            List<object> arguments = (List<object>)e.Argument;
            // Index 0 must hold the monitor and index 1 the argument object, as packed by
            // RunCalibration; a new list with the same two objects becomes the worker's result.
            DICOMCurveAdjustmentNucArguments dicomAdjustClass = (DICOMCurveAdjustmentNucArguments)arguments[1];
            List<object> argument = new List<object>() { arguments[0], dicomAdjustClass };
           
            try
            {
                //Get workflow wrapper.
                WorkflowCLIWrapper wrapper = WorkflowCLIWrapper.GetInstance();
                // The summary values are copied into locals because properties cannot be passed by
                // ref; they are written back to the argument object after the call.
                double maximumErrorRate = dicomAdjustClass.MaxErrorRate;
                int maxLuminanceTarget = dicomAdjustClass.MaxLuminanceTarget;
                int maxLuminanceResult = dicomAdjustClass.MaxLuminanceResult;
                int minLuminanceTarget = dicomAdjustClass.MinLuminanceTarget;
                int minLuminanceResult = dicomAdjustClass.MinLuminanceResult;
                int colorTemperature = dicomAdjustClass.ColorTemperature;

                // The wrapper fills the luminance, error rate, sigma and average JND arrays held
                // by the argument object and returns the pass flag.
                dicomAdjustClass.Result = wrapper.RunDicomAdjustmentCalibration(dicomAdjustClass.ApplyAll, dicomAdjustClass.MonitorIndex, dicomAdjustClass.Steps,
                    (ACMWorkflowCLIWrapper.ColourEyeType)dicomAdjustClass.CalibratorType, dicomAdjustClass.LuminanceTarget, dicomAdjustClass.LuminanceResult, 
                    dicomAdjustClass.ErrorRate, dicomAdjustClass.Sigmai, dicomAdjustClass.Sigmaid,
                    dicomAdjustClass.AverageJND, ref maximumErrorRate, ref maxLuminanceTarget, ref maxLuminanceResult, ref minLuminanceTarget, 
                    ref minLuminanceResult, ref colorTemperature);
                dicomAdjustClass.MaxErrorRate = maximumErrorRate;
                dicomAdjustClass.MaxLuminanceTarget = maxLuminanceTarget;
                dicomAdjustClass.MaxLuminanceResult = maxLuminanceResult;
                dicomAdjustClass.MinLuminanceTarget = minLuminanceTarget;
                dicomAdjustClass.MinLuminanceResult = minLuminanceResult;
                dicomAdjustClass.ColorTemperature = colorTemperature;

                e.Result = argument;
            }
            catch (Exception)
            {
                dicomAdjustClass.Result = false;
                e.Result = argument;
                // Reading e.Result on a worker that ended with an error throws, so the list is
                // kept in this field for the completed handler.
                failedRunResult = argument;
                // Rethrowing makes the worker report the exception through e.Error; the handler
                // then reads the stored result list.
                throw;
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

                // The error is reported, but the handler still goes on to record a failed result
                // for the monitor.
                if(e.Error != null)
                {
                    ExceptionManager.HandleException(new Exception(e.Error.Message));
                }

                // After an error the list comes from failedRunResult, whose argument object
                // already has Result set to false.
                List<object> returnedResult = (List<object>) (e.Error != null ? failedRunResult : e.Result);
                DICOMCurveAdjustmentNucArguments adjustmentClass = (DICOMCurveAdjustmentNucArguments)returnedResult[1];
                MonitorInfoModel monitor = (MonitorInfoModel)returnedResult[0];

                monitor.CalibrationObj.LastCalibrationTime = DateTime.Now;
                // The calibration time and result flag are recorded even for a cancelled run; only
                // the result dialog is skipped on cancel.
                setCalibrationResult(monitor, adjustmentClass.Result, "IsCalibratedForDICOM");
                
                if (monitor.CalibrationObj.CalibrationStatus != CalibrationResult.Cancelled)
                {
                    DICOMCalibrationResult dicomCalibrationResult = new DICOMCalibrationResult();
                    // The shown verdict follows the wrapper's pass flag: "Good" when true, "Fail"
                    // otherwise.
                    if (!adjustmentClass.Result)
                    {
                        dicomCalibrationResult.Result = "Fail";
                    }
                    else
                    {
                        dicomCalibrationResult.Result = "Good";
                    }

                    dicomCalibrationResult.IsCalibrationSuccessful = true;
                    dicomCalibrationResult.MaxLuminanceMeasure = adjustmentClass.MaxLuminanceResult;
                    dicomCalibrationResult.MinLuminanceMeasure = adjustmentClass.MinLuminanceResult;
                    dicomCalibrationResult.ColorTemperature = adjustmentClass.ColorTemperature;
                    // Shown to four decimals in the current culture, for example 0.0123.
                    dicomCalibrationResult.MaxErrorRate = adjustmentClass.MaxErrorRate.ToString("0.0000", System.Globalization.CultureInfo.CurrentCulture);
                    
                    // Gray level advances 15 per row: row 0 is gray 0, row 1 is gray 15 and row 17
                    // is gray 255, while step indexes the arrays.
                    for (int step = 0, grayLevel = 0; step < EIGTHEEN; step++, grayLevel += FIFTEEN)
                    {
                        dicomCalibrationResult.DICOMResultValues.Add(new DICOMCurveValues(grayLevel, adjustmentClass.LuminanceResult[step].ToString("0.00", System.Globalization.CultureInfo.CurrentCulture),
                            adjustmentClass.LuminanceTarget[step].ToString("0.00", System.Globalization.CultureInfo.CurrentCulture), adjustmentClass.ErrorRate[step].ToString("0.0000", System.Globalization.CultureInfo.CurrentCulture)));    
                        if(adjustmentClass.LuminanceTarget[step] <= MAX_LUMINANCE 
                            && adjustmentClass.LuminanceTarget[step] >= 0)
                        {
                            dicomCalibrationResult.LuminanceTarget.Add(
                                new KeyValuePair<double,double>(grayLevel, MathHelpers.Round(adjustmentClass.LuminanceTarget[step])));
                        }
                        if (adjustmentClass.LuminanceResult[step] <= MAX_LUMINANCE 
                            && adjustmentClass.LuminanceResult[step] >= 0)
                        {
                            dicomCalibrationResult.LuminanceMeasure.Add(
                                new KeyValuePair<double, double>(grayLevel, MathHelpers.Round(adjustmentClass.LuminanceResult[step])));
                        }
                    }

                    // The contrast series start at row 1, giving 17 points, each keyed by that
                    // row's average JND.
                    for (int step = 1; step < EIGTHEEN; step++)
                    {
                        dicomCalibrationResult.ContrastI.Add(
                            new KeyValuePair<double, double>(adjustmentClass.AverageJND[step], MathHelpers.Round(adjustmentClass.Sigmai[step])));
                        dicomCalibrationResult.ContrastID.Add(
                            new KeyValuePair<double, double>(adjustmentClass.AverageJND[step], MathHelpers.Round(adjustmentClass.Sigmaid[step])));
                        dicomCalibrationResult.ContrastIDNegTen.Add(
                            new KeyValuePair<double, double>(adjustmentClass.AverageJND[step], MathHelpers.Round(adjustmentClass.Sigmaid[step] * ZERO_NINE)));
                        dicomCalibrationResult.ContrastIDPosTen.Add(
                            new KeyValuePair<double, double>(adjustmentClass.AverageJND[step], MathHelpers.Round(adjustmentClass.Sigmaid[step] * ONE_ONE)));
                    }

                    // The dialog is built from the finished result object, which is also stored on
                    // the monitor for later reads.
                    DICOMResultDialog result = new DICOMResultDialog(dicomCalibrationResult);
                    //Update the DICOM calibration results
                    monitor.CalibrationObj.DICOMCalibrationResultData = dicomCalibrationResult;
                    CalibrationMethods.Current.CalibResultDlg.AddResult(CalibrationType.DICOM, result);
                }
            }
            catch (Exception exception)
            {
                // Any exception while building the results is reported, and in that case no dialog
                // is added.
                ExceptionManager.HandleException(exception);
            }
        }

        #endregion Private methods

        #region Properties
        /// <summary>
        /// Property for Calibration Background Worker.
        /// </summary>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                // Every read of this property creates a new worker wired to both handlers; the
                // Disposed handler only clears the captured local.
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
        /// Property for  CalibrationBackgroundWorker_RunWorkerCompleted.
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
