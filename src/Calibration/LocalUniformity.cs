/*
 * Runs a local uniformity calibration on one monitor. It builds an argument object from the
 * monitor's picture settings and global UI settings, runs the native workflow on a background
 * worker while a modal dialog is shown, then turns the measured values into a result record. The
 * worker thread and the UI thread share that argument object: the worker writes Result,
 * MeasuredDelta, iLumPerc and ResultDeltaValues, and RunCalibration reads them only after
 * ShowDialog returns. The dialog's key handlers pass Enter and Esc to the workflow singleton as
 * flags, and Esc also marks the monitor Cancelled, which skips the result record.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.CalibrationArguments;
using DorveTra.UserControls;
using ACMWorkflowCLIWrapper;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel.PictureSettings;

namespace DorveTra.Calibration
{
    public class LocalUniformity : CalibrationBase, ICalibration
    {
        #region Members
        const int TWO = 2;
        const int THREE = 3;
        const int FOUR = 4;
        const int FIVE = 5;        
        const int SEVEN = 7;

        /// <summary>
        /// Static, so one dialog is shared by every LocalUniformity instance; the Esc handler
        /// reaches the dialog through this property, so it acts on whichever dialog RunCalibration
        /// assigned last.
        /// </summary>
        private static LocalUniformityDialog uniformityDialog = null;
        public static LocalUniformityDialog UniformityDialog
        {
            get
            {
                return uniformityDialog;
            }
            set
            {
                uniformityDialog = value;
            }
        }

        #endregion
        #region Calibration
        /// <summary>
        /// Blocks on the modal dialog until it closes, then reads what the worker wrote into the
        /// shared argument object and returns that object's Result, which is false when the
        /// workflow threw or reported failure.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public bool RunCalibration(MonitorInfoModel calibratingMonitor, int calibratorType)
        {
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper calibrationUtil = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance();
            calibrationUtil.SetCalibrationData(calibratingMonitor.ModelNumber, CalibratorUtilityCLIWrapper.CalibrationType.LocalUniformity, false);

            LocalUniformityArguments localUniformityData = new LocalUniformityArguments();
            localUniformityData.MonitorIndex = calibratingMonitor.VideoWallDataIndex;
            localUniformityData.CalibratorType = calibratorType;

            // The Esc handler may later move this to Cancelled, and that value decides, after the
            // dialog closes, whether a result record is built.
            calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Started;


            PictureSettingsModel pictureSetting = calibratingMonitor.PictureSettingsObj;
            // Maps the matrix choice to grid size, e.g. FiveByThree gives 3 rows by 5 columns; any
            // other value leaves Rows and Columns as the new arguments object set them.
            switch (pictureSetting.UniformitySizeMatrix)
            {
                case UniformitySize.FiveByThree:
                    localUniformityData.Rows = 3;
                    localUniformityData.Columns = 5;
                    break;

                case UniformitySize.FiveByFive:
                    localUniformityData.Rows = 5;
                    localUniformityData.Columns = 5;
                    break;

                case UniformitySize.SevenBySeven:
                    localUniformityData.Rows = 7;
                    localUniformityData.Columns = 7;
                    break;
            }
            localUniformityData.ApplyAll = false;

            // ApplyAll stays false unless the EEPROM apply setting is AllSource.
            if (LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
            {
                localUniformityData.ApplyAll = true;
            }

            // In broadcasting mode the workflow receives the current target luminance, colour
            // temperature and x/y from the picture settings; otherwise it gets zero coordinates
            // and UseCustomValues false, and Luminance and ColourTemp are not assigned here.
            if (UIHelpers.PictureMode == PictureSettingMode.Broadcasting)
            {
                localUniformityData.UseCustomValues = true;
                //Use Current Settings for Calibration
                localUniformityData.Luminance = pictureSetting.TargetLuminance;
                localUniformityData.ColourTemp = pictureSetting.TargetColorTemperature;
                localUniformityData.xCoordVal = pictureSetting.X;
                localUniformityData.yCoordVal = pictureSetting.Y;
            }
            else
            {
                localUniformityData.xCoordVal = 0;
                localUniformityData.yCoordVal = 0;
                localUniformityData.UseCustomValues = false;
            }
            localUniformityData.yRatio = UIHelpers.NUCYRatio;
            // Only the capacity is sized, e.g. 5 by 3 gives room for 15; the list starts empty and
            // the workflow fills it through the reference it is handed.
            localUniformityData.ResultDeltaValues = new List<double>(localUniformityData.Rows * localUniformityData.Columns);
            // Zeroed so that a run whose workflow call throws reports 0 delta and 0 percent, since
            // the worker copies these values back only after the call returns.
            localUniformityData.MeasuredDelta = 0;
            localUniformityData.iLumPerc = 0;
            localUniformityData.Result = false;
            // Both flags come from global UI settings: verification runs only when the setting is
            // Use, and manual proceeding only when it is Manual.
            localUniformityData.RunVerification = (UIHelpers.UniVerSetting == UniformityVerificationSetting.Use) ? true : false;
            localUniformityData.IsProcedingManual = (UIHelpers.UniProceedSetting == UniformityProceedSetting.Manual)? true : false;
            // A new dialog is built for each run, and the two key handlers forward Enter and Esc
            // to the workflow while the worker runs.
            UniformityDialog = new LocalUniformityDialog(calibratingMonitor);
            UniformityDialog.OnESCKeyPressed += new CalibrationBaseWindow.ESCKeyPressed(uniformity_Cancelled);
            UniformityDialog.OnEnterKeyPressed += new LocalUniformityDialog.EnterKeyPressed(uniformity_EnterKeyPressed);
            ResetEscKeyPressed();
            // The worker starts once the dialog is assigned and Esc is cleared, just before it is
            // shown, so the dialog must be closed by the completed path and not by this method.
            CalibrationBackgroundWorker.RunWorkerAsync(localUniformityData);
            // ShowDialog blocks this thread until the dialog closes, while the worker, a new
            // instance from the getter, runs the workflow.
            UniformityDialog.ShowDialog();
            // Called for cancelled and completed runs alike, before the Cancelled check below.
            setCalibrationResult(calibratingMonitor, localUniformityData.Result, "IsCalibratedForLU");
            if (calibratingMonitor.CalibrationObj.CalibrationStatus != CalibrationResult.Cancelled)
            {
                DorveTra.ViewModel.Calibration.LocalUniformityResultData data = new DorveTra.ViewModel.Calibration.LocalUniformityResultData();
                data.Rows = localUniformityData.Rows;
                data.Columns = localUniformityData.Columns;
                // The workflow can leave NaN here; it is shown as Error, otherwise rounded to four
                // places, e.g. 0.123456 becomes 0.1235 before formatting.
                if (!double.IsNaN(localUniformityData.MeasuredDelta))
                {
                    data.MeasuredDelta = Math.Round(localUniformityData.MeasuredDelta, 4).ToString(StringConstants.FOUR_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture);
                }
                else
                {
                    data.MeasuredDelta = "Error";
                }
                data.MonitorIndex = localUniformityData.MonitorIndex;
                // Negative percentages are shown as 0%, e.g. -3 becomes 0%; other values are
                // written as they are with a percent sign.
                if (localUniformityData.iLumPerc < 0)
                {
                    localUniformityData.iLumPerc=0;
                }
                data.MeasuredLumPercentage = localUniformityData.iLumPerc.ToString(CultureInfo.CurrentCulture)+"%";

                if (localUniformityData.Result)
                {
                    data.UniformityResult = DorveTra.ViewModel.Calibration.UniformityResult.PASS;
                }
                else
                {
                    data.UniformityResult = DorveTra.ViewModel.Calibration.UniformityResult.FAIL;
                }
                data.Calibrator = localUniformityData.CalibratorType;
                // Each cell delta becomes text: NaN gives Error, other values are rounded to two
                // places first, e.g. 1.236 becomes 1.24; the order the workflow wrote is kept.
                foreach (var item in localUniformityData.ResultDeltaValues)
                {
                    double measuredValue = (double)item;
                    if (double.IsNaN(measuredValue))
                    {
                        data.ResultDeltaValues.Add("Error"); ;
                    }
                    else
                    {
                        data.ResultDeltaValues.Add(Math.Round(measuredValue, 2).ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture));
                    }
                }
                data.IsVerifyDone = localUniformityData.RunVerification;
                // The result is stored on the monitor and added to the shared result dialog only
                // for runs that were not cancelled.
                calibratingMonitor.CalibrationObj.LastCalibrationTime = DateTime.Now;
                LocalUniformityResultDialog luDialog = new LocalUniformityResultDialog(data);
                calibratingMonitor.CalibrationObj.UniformityResultData = data;
                CalibrationMethods.Current.CalibResultDlg.AddResult(CalibrationType.LocalUniformity, luDialog);
            }
            else {
                // On cancel no record is built and the global uniformity result is cleared.
                LFDSettingsModel.Current.UniformityResult = null;
            }

            return localUniformityData.Result;
        }

        /// <summary>
        /// Runs on the worker thread with the argument object passed to RunWorkerAsync. The
        /// attribute lets the catch below receive corrupted-state exceptions from the native
        /// workflow on .NET Framework; any exception sets Result to false and is logged.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void uniformityBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            LocalUniformityArguments arguments = e.Argument as LocalUniformityArguments;
            try
            {
                WorkflowCLIWrapper workflow = WorkflowCLIWrapper.GetInstance();
                
                // Properties can't be passed by ref, so the two outputs go through locals and are
                // copied back only when the call returns without throwing.
                double measuredDelta = arguments.MeasuredDelta;
                int iLumPerc = arguments.iLumPerc;
                arguments.Result = workflow.RunLocalUniformity(arguments.MonitorIndex,
                                                                    arguments.CalibratorType,
                                                                    arguments.Rows,
                                                                    arguments.Columns,
                                                                    arguments.UseCustomValues,
                                                                    arguments.Luminance,
                                                                    arguments.ColourTemp,
                                                                    arguments.xCoordVal,
                                                                    arguments.yCoordVal,
                                                                    arguments.yRatio,
                                                                    arguments.ApplyAll,
                                                                    arguments.RunVerification,
                                                                    arguments.IsProcedingManual,
                                                                    arguments.ResultDeltaValues,
                                                                    ref measuredDelta,
                                                                    ref iLumPerc
                                                                    );
                arguments.MeasuredDelta = measuredDelta;
                arguments.iLumPerc = iLumPerc;

            }
            catch (Exception ex)
            {
                arguments.Result = false;
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Disposes the finished worker, which runs the Disposed delegate set in the getter, then
        /// calls ShowPattern on the internal pattern view.
        /// </summary>
        private void uniformityBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IDisposable worker = sender as IDisposable;
            if (worker != null)
            {
                worker.Dispose();
            }
            DorveTra.ViewModel.InternalPatternView.ShowPattern();
        }

        /// <summary>
        /// Sets the Enter flag on the workflow singleton and does nothing else.
        /// </summary>
        void uniformity_EnterKeyPressed()
        {
            WorkflowCLIWrapper workflow = WorkflowCLIWrapper.GetInstance();
            workflow.SetEnterPressed(true);
        }

        /// <summary>
        /// Sets the cancel flag on the workflow, replaces the dialog's Esc text with a wait
        /// message, hides the status text and marks the monitor Cancelled, which makes
        /// RunCalibration skip the result record.
        /// </summary>
        void uniformity_Cancelled(MonitorInfoModel calibratingMonitor)
        {
            WorkflowCLIWrapper workflow = WorkflowCLIWrapper.GetInstance();
            workflow.SetCancelPressed(true);
            UniformityDialog.txtEsc.Text = string.Format(CultureInfo.CurrentCulture, "Local Uniformity Calibration stopped by the user.\nPlease wait, reverting to previous settings.");
            UniformityDialog.txtStatus.Visibility = Visibility.Hidden;
            calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
        }
        
        /// <summary>
        /// Each read builds a new BackgroundWorker wired to this class's handlers, so every run
        /// gets a fresh worker that no field keeps; the Disposed delegate only clears the getter's
        /// captured local.
        /// </summary>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CalibrationBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += CalibrationBackgroundWorker_RunWorkerCompleted;
                worker.Disposed += delegate { worker = null; };
                return worker;
            }
        }
        /// <summary>
        /// These handler properties hand the getter the uniformity-specific DoWork and completed
        /// methods.
        /// </summary>
        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            get { return uniformityBackgroundWorker_DoWork; }
        }

        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get { return uniformityBackgroundWorker_RunWorkerCompleted; }
        }
        #endregion
    }
}
