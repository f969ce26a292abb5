using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using DorveTra.ViewModel.FineTune;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for FineTune.xaml
    /// </summary>
    public partial class FineTune : UserControl
    {
        /// <summary>
        /// Binding expression of the last slider whose value was pushed to its source. Both this
        /// class and FineTuner.update overwrite it, and the default branch of update flushes
        /// whichever expression was stored here last.
        /// </summary>
        private BindingExpression be;
        /// <summary>
        /// Holds the MoreFineTune window opened by More_Click. A new window is created and shown
        /// modally on every click, so this field only refers to the most recent one.
        /// </summary>
        private MoreFineTune moreFineTuneDialog;
        /// <summary>
        /// Added to the red, green and blue gain sent to NOVATEK2014 monitors in both measurement
        /// modes; for example a value-mode red gain of 10 is sent as 60.
        /// </summary>
        private const int NOVATEK2014_RGB_OFFSET = 50;
        private const int HUNDRED = 100;
        /// <summary>
        /// For GENOA monitors, gain and offset values are shifted up by this amount before being
        /// turned into a percentage, in both percentage conversion methods.
        /// </summary>
        private const int ONE_TWENTY_EIGHT = 128;
        /// <summary>
        /// Upper bound used in the GENOA percentage conversion only when the shifted value is
        /// exactly 255; every other shifted value is scaled against TWO_FIFTY_SIX. For example a
        /// slider value of 127 becomes 255 and is scaled against 255, while 0 becomes 128 and is
        /// scaled against 256.
        /// </summary>
        private const int TWO_FIFTY_FIVE = 255;
        private const int TWO_FIFTY_SIX = 256;

        /// <summary>
        /// Runs one long device operation for the panel: remove adjustment, reset calibration or
        /// one slider update. Each of removeAdjustment, resetCalibration and update attaches its
        /// own DoWork and RunWorkerCompleted handlers to the worker created in the constructor, so
        /// an instance serves one operation. Every caller in FineTune creates a fresh FineTuner per
        /// click or slider event, which keeps handlers from piling up on one worker.
        /// </summary>
        private class FineTuner
        {
            /// <summary>
            /// Remove Adjustment button state captured by resetCalibration before the worker starts
            /// and written back by its completion handler, so a reset leaves that button as it was.
            /// </summary>
            private bool removeAdjButtonState;
            /// <summary>
            /// Cursor the panel had before resetCalibration switched it to Wait; put back when the
            /// user cancels the confirmation or when the reset finishes.
            /// </summary>
            private Cursor previousCursor;
            /// <summary>
            /// Owning panel; the handlers use it to disable and enable the panel, change its
            /// cursor, and reach its sliders and its shared binding expression.
            /// </summary>
            private readonly FineTune fineTuneDialog;
            private readonly BackgroundWorker _backgroundWorker;
            public FineTuner(FineTune fineTuneDialog)
            {
                this.fineTuneDialog = fineTuneDialog;
                // No handlers are attached here; whichever operation method is called wires its
                // own pair before starting the worker.
                _backgroundWorker = new BackgroundWorker();
            }

            public void removeAdjustment()
            {
                // The handlers are attached just before the start, so this worker runs only the
                // remove-adjustment pair. The panel and the main window's tab container stay
                // disabled until the completed handler enables them again, which keeps the user
                // from starting another device call or leaving the tab while the call runs.
                _backgroundWorker.DoWork += fineTuneBackgroundWorker_RemoveAdjustment;
                _backgroundWorker.RunWorkerCompleted += fineTuneBackgroundWorker_RemoveAdjustmentCompleted;
                setWaitCursor(true);
                fineTuneDialog.IsEnabled = false;
                ((MainWindow)Application.Current.MainWindow).tabContainer.IsEnabled = false;
                // No argument is passed; DoWork reads everything it needs from the shared model.
                _backgroundWorker.RunWorkerAsync();
            }

            /// <summary>
            /// Runs on the worker thread. ACM monitors take the NUC remove call and every other
            /// monitor type takes the NonNUC call, both keyed by the monitor's VideoWallDataIndex.
            /// </summary>
            public void fineTuneBackgroundWorker_RemoveAdjustment(object sender, DoWorkEventArgs e)
            {
                WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                MonitorInfoModel selectedMonitor = null;
                // The monitor comes from FineTuneModel.GetSelectedMonitor; a false return and a
                // null monitor both skip the device call, and the worker then simply completes.
                if (FineTuneModel.GetSelectedMonitor(ref selectedMonitor) && selectedMonitor != null)
                {
                    // True only for AllSource; any other EepromApply value, including
                    // CurrentSource, sends false.
                    bool eepromApplyEnabled = false;
                    if (LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
                    {
                        eepromApplyEnabled = true;
                    }
                    if (selectedMonitor.MonitorType == MonitorTypeEnum.ACM)
                    {
                        workflowCLIWrapper.RemoveAdjustmentManualCalibrationDataNUC(selectedMonitor.VideoWallDataIndex, eepromApplyEnabled);
                    }
                    else
                    {
                        workflowCLIWrapper.RemoveAdjustmentManualCalibrationDataNonNUC(selectedMonitor.VideoWallDataIndex, eepromApplyEnabled);
                    }
                }
            }

            /// <summary>
            /// Back on the UI thread. When a monitor is still selected, the fine-tune data is read
            /// again through GetPreviousLFDFineTuneData(false) and Remove Adjustment is disabled.
            /// Cursor, panel and tab container are restored in every case once the worker ends,
            /// whatever happened in DoWork.
            /// </summary>
            private void fineTuneBackgroundWorker_RemoveAdjustmentCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                var model = LFDSettingsModel.Current;
                MonitorInfoModel selectedMonitor = null;
                if (FineTuneModel.GetSelectedMonitor(ref selectedMonitor) && selectedMonitor != null)
                {
                    model.DisplayMonitor.FineTuneObj.GetPreviousLFDFineTuneData(false);
                    model.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled = false;
                }
                setWaitCursor(false);
                fineTuneDialog.IsEnabled = true;
                ((MainWindow)Application.Current.MainWindow).tabContainer.IsEnabled = true;
            }

            /// <summary>
            /// Asks for confirmation through the modal ResetCalibration window before touching the
            /// monitor. The wait cursor is set before the window opens; if the user does not
            /// confirm, the saved cursor is put back and the method returns, so the attached
            /// handlers are never run.
            /// </summary>
            public void resetCalibration()
            {
                _backgroundWorker.DoWork += fineTuneBackgroundWorker_ResetCalibration;
                _backgroundWorker.RunWorkerCompleted += fineTuneBackgroundWorker_ResetCalibrationCompleted;
                previousCursor = fineTuneDialog.Cursor;
                fineTuneDialog.Cursor = Cursors.Wait;
                // ShowDialog blocks until the confirmation window closes; its ResetButtton_Click
                // property then tells whether the user chose to reset.
                ResetCalibration resetCalibrationDialog = new ResetCalibration();
                resetCalibrationDialog.ShowDialog();
                if (!resetCalibrationDialog.ResetButtton_Click)
                {
                    fineTuneDialog.Cursor = previousCursor;
                    return;
                }
                // Saved so the completion handler can set the Remove Adjustment button back after
                // the refreshed data is loaded.
                removeAdjButtonState = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled;
                fineTuneDialog.IsEnabled = false;
                ((MainWindow)Application.Current.MainWindow).tabContainer.IsEnabled = false;
                // The cursor is already Wait from above, so setWaitCursor is not called on this
                // path.
                _backgroundWorker.RunWorkerAsync();

            }

            /// <summary>
            /// ACM monitors reset through the CM5 call, other monitors through the non-CM5 call.
            /// Both are flagged from EepromApply, which is the property the Apply to radio buttons
            /// set.
            /// </summary>
            public void fineTuneBackgroundWorker_ResetCalibration(object sender, DoWorkEventArgs e)
            {
                WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                LFDSettingsModel model = LFDSettingsModel.Current;
                MonitorInfoModel selectedMonitor = null;
                // True only when EepromApply is AllSource, the same test the non-ACM branch
                // repeats below, so both reset calls receive the same flag value.
                bool isEepromApplyChecked = false;
                if (model.EepromApply == EepromApplyCurrentAllSource.AllSource)
                {
                    isEepromApplyChecked = true;
                }
                // Without a selected monitor nothing is sent and the worker completes, after which
                // the completion handler still restores the panel.
                if (FineTuneModel.GetSelectedMonitor(ref selectedMonitor) && selectedMonitor != null)
                {
                    if (selectedMonitor.MonitorType == MonitorTypeEnum.ACM)
                    {
                        workflowCLIWrapper.ResetCalibrationCM5(selectedMonitor.VideoWallDataIndex, isEepromApplyChecked);
                    }
                    else
                    {
                        bool eepromApplyEnabled = false;
                        if (LFDSettingsModel.Current.EepromApply == EepromApplyCurrentAllSource.AllSource)
                        {
                            eepromApplyEnabled = true;
                        }
                        workflowCLIWrapper.ResetCalibrationNonCM5(selectedMonitor.VideoWallDataIndex, eepromApplyEnabled);
                    }
                }
            }

            private void fineTuneBackgroundWorker_ResetCalibrationCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // Need to update the data after reset calibration is completed. (Fine Tune values in LFDFinetuneData() function is not set)
                MonitorInfoModel selectedMonitor = null;
                // The selected monitor is looked up again on the UI thread; without one the
                // refresh is skipped, but the button state, cursor and panel are still restored.
                if (FineTuneModel.GetSelectedMonitor(ref selectedMonitor) && selectedMonitor != null)
                {
                    LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.GetLFDFineTuneDataForResetCalibration();
                }
                // Written back after the refresh, so whatever the refresh does to the flag, the
                // button keeps the state captured before the reset started.
                LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled = removeAdjButtonState;
                // The cursor captured before the confirmation window is restored, rather than the
                // Arrow cursor that setWaitCursor(false) would set.
                fineTuneDialog.Cursor = previousCursor;
                fineTuneDialog.IsEnabled = true;
                ((MainWindow)Application.Current.MainWindow).tabContainer.IsEnabled = true;
            }

            /// <summary>
            /// Commits one slider to the monitor. The slider's ControlValue binding is flushed into
            /// FineTuneObj with UpdateSource; when IsCheckFineRGBLink is set, all three gain
            /// sliders are flushed, starting with the one the user moved. The new value is then
            /// compared with its stored previous value. If it changed, and for gains the user did
            /// not decline the all-minimum warning, the worker starts with the slider type as its
            /// argument.
            /// </summary>
            public void update(SLIDERTYPE sliderType)
            {
                // Both handlers are attached up front, although the worker only runs when the
                // value changed and the user agreed.
                _backgroundWorker.DoWork += fineTuneBackgroundWorker_Update;
                _backgroundWorker.RunWorkerCompleted += fineTuneBackgroundWorker_UpdateCompleted;

                var model = LFDSettingsModel.Current;
                bool continueFineTune = true;
                switch (sliderType)
                {
                    case SLIDERTYPE.RGAIN:
                        if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                        {
                            // Linked mode flushes all three gains because RGainSliderChange has
                            // already moved green and blue on screen; without these calls the
                            // model would still hold their old values when the worker reads them.
                            fineTuneDialog.be = fineTuneDialog.sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                            fineTuneDialog.be = fineTuneDialog.sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                            fineTuneDialog.be = fineTuneDialog.sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                        }
                        else
                        {
                            fineTuneDialog.be = fineTuneDialog.sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                        }
                        break;
                    case SLIDERTYPE.GGAIN:
                        if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                        {
                            fineTuneDialog.be = fineTuneDialog.sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                            fineTuneDialog.be = fineTuneDialog.sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                            fineTuneDialog.be = fineTuneDialog.sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                        }
                        else
                        {
                            fineTuneDialog.be = fineTuneDialog.sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                        }
                        break;
                    case SLIDERTYPE.BGAIN:
                        if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                        {
                            fineTuneDialog.be = fineTuneDialog.sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                            fineTuneDialog.be = fineTuneDialog.sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                            fineTuneDialog.be = fineTuneDialog.sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                        }
                        else
                        {
                            fineTuneDialog.be = fineTuneDialog.sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                            fineTuneDialog.be.UpdateSource();
                        }
                        break;
                    case SLIDERTYPE.BACKLIGHT:
                        fineTuneDialog.be = fineTuneDialog.sldrBacklight.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                        fineTuneDialog.be.UpdateSource();
                        break;
                    case SLIDERTYPE.BRIGHTNESS:
                        fineTuneDialog.be = fineTuneDialog.sldrBrightness.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                        fineTuneDialog.be.UpdateSource();
                        break;
                    // Reached only for a SLIDERTYPE not listed above; it flushes whichever binding
                    // expression was last stored in be.
                    default:
                        fineTuneDialog.be.UpdateSource();
                        break;
                }
                // The change test looks only at the slider that raised the event, so a linked move
                // counts as changed when that one gain differs from its previous value.
                bool bvalueChanged = hasFineTuneValueChanged(sliderType);
                if (bvalueChanged)
                {
                    if (sliderType == SLIDERTYPE.RGAIN || sliderType == SLIDERTYPE.GGAIN || sliderType == SLIDERTYPE.BGAIN)
                    {
                        // Gain updates must pass the all-minimum check first; backlight and
                        // brightness go straight to the worker.
                        continueFineTune = confirmSetRGBGainToZero();
                    }
                    if (continueFineTune)
                    {
                        setWaitCursor(true);
                        fineTuneDialog.IsEnabled = false;
                        ((MainWindow)Application.Current.MainWindow).tabContainer.IsEnabled = false;
                        // The slider type travels as the worker argument and is cast back in
                        // fineTuneBackgroundWorker_Update.
                        _backgroundWorker.RunWorkerAsync(sliderType);
                    }
                    else
                    {
                        // Declined: the sliders are set back to the stored previous values, all
                        // three in linked mode and only the moved one otherwise.
                        switch (sliderType)
                        {
                            case SLIDERTYPE.RGAIN:
                                if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                                {
                                    fineTuneDialog.sldrRGain.ControlValue = model.DisplayMonitor.FineTuneObj.RGainPrev;
                                    fineTuneDialog.sldrGGain.ControlValue = model.DisplayMonitor.FineTuneObj.GGainPrev;
                                    fineTuneDialog.sldrBGain.ControlValue = model.DisplayMonitor.FineTuneObj.BGainPrev;
                                }
                                else
                                {
                                    fineTuneDialog.sldrRGain.ControlValue = model.DisplayMonitor.FineTuneObj.RGainPrev;
                                }
                                break;
                            case SLIDERTYPE.GGAIN:
                                if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                                {
                                    fineTuneDialog.sldrGGain.ControlValue = model.DisplayMonitor.FineTuneObj.GGainPrev;
                                    fineTuneDialog.sldrRGain.ControlValue = model.DisplayMonitor.FineTuneObj.RGainPrev;
                                    fineTuneDialog.sldrBGain.ControlValue = model.DisplayMonitor.FineTuneObj.BGainPrev;
                                }
                                else
                                {
                                    fineTuneDialog.sldrGGain.ControlValue = model.DisplayMonitor.FineTuneObj.GGainPrev;
                                }
                                break;
                            case SLIDERTYPE.BGAIN:
                                if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                                {
                                    fineTuneDialog.sldrBGain.ControlValue = model.DisplayMonitor.FineTuneObj.BGainPrev;
                                    fineTuneDialog.sldrRGain.ControlValue = model.DisplayMonitor.FineTuneObj.RGainPrev;
                                    fineTuneDialog.sldrGGain.ControlValue = model.DisplayMonitor.FineTuneObj.GGainPrev;
                                }
                                else
                                {
                                    fineTuneDialog.sldrBGain.ControlValue = model.DisplayMonitor.FineTuneObj.BGainPrev;
                                }
                                break;
                        }
                        // Called after the sliders are set back, so the model returns to the
                        // previous values as well as the controls.
                        model.DisplayMonitor.FineTuneObj.RestorePrevData();
                    }
                }
            }

            /// <summary>
            /// Compares the current FineTuneObj value for the given slider with its Prev
            /// counterpart using plain ==. It starts at true, so any SLIDERTYPE without a case here
            /// counts as changed. For example RGain 40 against RGainPrev 40 gives false, and update
            /// then makes no device call and shows no warning.
            /// </summary>
            private static bool hasFineTuneValueChanged(SLIDERTYPE sliderType)
            {
                bool bvalueChanged = true;
                var model = LFDSettingsModel.Current;
                switch (sliderType)
                {
                    case SLIDERTYPE.RGAIN:
                        if (model.DisplayMonitor.FineTuneObj.RGain == model.DisplayMonitor.FineTuneObj.RGainPrev)
                        {
                            bvalueChanged = false;
                        }
                        break;
                    case SLIDERTYPE.GGAIN:
                        if (model.DisplayMonitor.FineTuneObj.GGain == model.DisplayMonitor.FineTuneObj.GGainPrev)
                        {
                            bvalueChanged = false;
                        }
                        break;
                    case SLIDERTYPE.BGAIN:
                        if (model.DisplayMonitor.FineTuneObj.BGain == model.DisplayMonitor.FineTuneObj.BGainPrev)
                        {
                            bvalueChanged = false;
                        }
                        break;
                    case SLIDERTYPE.BACKLIGHT:
                        if (model.DisplayMonitor.FineTuneObj.Backlight == model.DisplayMonitor.FineTuneObj.BacklightPrev)
                        {
                            bvalueChanged = false;
                        }
                        break;
                    case SLIDERTYPE.BRIGHTNESS:
                        if (model.DisplayMonitor.FineTuneObj.Brightness == model.DisplayMonitor.FineTuneObj.BrightnessPrev)
                        {
                            bvalueChanged = false;
                        }
                        break;
                }
                return bvalueChanged;
            }

            /// <summary>
            /// Runs on the worker thread. In linked mode the moved channel is sent first, then the
            /// other two. Each later call runs only while the result so far differs from
            /// FineTuneErrValue, so the first failure stops the chain and its error value becomes
            /// the result. Backlight and brightness make a single call each.
            /// </summary>
            public void fineTuneBackgroundWorker_Update(object sender, DoWorkEventArgs e)
            {
                SLIDERTYPE sliderType = (SLIDERTYPE)e.Argument;
                var model = LFDSettingsModel.Current;
                // Starts as the error value, so a SLIDERTYPE without a case below is reported as a
                // failure and the completed handler restores the previous data.
                int result = NumericConstants.FineTuneErrValue;
                switch (sliderType)
                {
                    case SLIDERTYPE.RGAIN:
                        if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                        {
                            result = redGainChange();
                            if (result != NumericConstants.FineTuneErrValue)
                            {
                                result = greenGainChange();
                            }
                            if (result != NumericConstants.FineTuneErrValue)
                            {
                                result = blueGainChange();
                            }

                        }
                        else
                        {
                            result = redGainChange();
                        }

                        break;
                    case SLIDERTYPE.GGAIN:
                        if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                        {
                            result = greenGainChange();
                            if (result != NumericConstants.FineTuneErrValue)
                            {
                                result = redGainChange();
                            }
                            if (result != NumericConstants.FineTuneErrValue)
                            {
                                result = blueGainChange();
                            }
                        }
                        else
                        {
                            result = greenGainChange();
                        }
                        break;
                    case SLIDERTYPE.BGAIN:
                        if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
                        {
                            result = blueGainChange();
                            if (result != NumericConstants.FineTuneErrValue)
                            {
                                result = redGainChange();
                            }
                            if (result != NumericConstants.FineTuneErrValue)
                            {
                                result = greenGainChange();
                            }
                        }
                        else
                        {
                            result = blueGainChange();
                        }
                        break;
                    case SLIDERTYPE.BACKLIGHT:
                        result = backlightChange();
                        break;
                    case SLIDERTYPE.BRIGHTNESS:
                        result = brightnessChange();
                        break;
                }
                // The int is boxed into e.Result and unboxed again in
                // fineTuneBackgroundWorker_UpdateCompleted.
                e.Result = result;
            }

            /// <summary>
            /// Treats an exception from DoWork the same as an error return: the result becomes
            /// FineTuneErrValue and RestorePrevData is called. Either way cursor, panel and tab
            /// container are restored, and focus is requested for grdFineTune.
            /// </summary>
            private void fineTuneBackgroundWorker_UpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // RunWorkerCompletedEventArgs.Result throws when Error is set, so the error value
                // is substituted instead of reading Result after a failed DoWork.
                int result = (e.Error == null) ? (int)e.Result : NumericConstants.FineTuneErrValue;
                var model = LFDSettingsModel.Current;
                if (result == NumericConstants.FineTuneErrValue)
                {
                    model.DisplayMonitor.FineTuneObj.RestorePrevData();
                }
                else
                {
                    // Success path: status becomes FineTuned and Remove Adjustment is enabled,
                    // then BackUpData runs.
                    model.DisplayMonitor.MonitorStatus = Status.FineTuned;
                    model.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled = true;
                    model.DisplayMonitor.FineTuneObj.BackUpData();
                }
                setWaitCursor(false);
                fineTuneDialog.IsEnabled = true;
                ((MainWindow)Application.Current.MainWindow).tabContainer.IsEnabled = true;
                // The focus request follows the re-enable because a disabled WPF element cannot
                // take focus.
                fineTuneDialog.grdFineTune.Focus();
            }

            /// <summary>
            /// Sends the red gain, as index 0, and returns the code HandleFineTuneSliders writes
            /// through ref errResult. errResult starts as FineTuneErrValue, so with no
            /// DisplayMonitor, a selection count other than one, or a NotConnected monitor, nothing
            /// is sent and the error value comes back, which makes the completed handler restore
            /// the previous data.
            /// </summary>
            private static int redGainChange()
            {
                bool isEepromApplyChecked = false;
                int errResult = NumericConstants.FineTuneErrValue;
                LFDSettingsModel lfdSettingsModel = LFDSettingsModel.Current;
                if (lfdSettingsModel.EepromApply == EepromApplyCurrentAllSource.AllSource)
                {
                    isEepromApplyChecked = true;
                }
                // All three conditions must hold before the wrapper is touched; the && order also
                // keeps DisplayMonitor from being dereferenced when it is null.
                if (lfdSettingsModel.DisplayMonitor != null && lfdSettingsModel.SelectedMonitorCount == 1 && lfdSettingsModel.DisplayMonitor.MonitorStatus != Status.NotConnected)
                {
                    WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                    // Percentage mode converts RGain back to a device value within
                    // MinManualCalibrationR to MaxManualCalibrationR before sending. Unlike green
                    // and blue, this branch has no separate FutureMars case and folds the series
                    // rules into the two flags.
                    if (lfdSettingsModel.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
                    {
                        int value = (int)MathHelpers.CalculateValueFromPercentage(
                            lfdSettingsModel.DisplayMonitor.FineTuneObj.RGain,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinManualCalibrationR,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationR);

                        // NOVATEK2014 is matched by exact string comparison, so any other spelling
                        // is handled as a regular series.
                        if (lfdSettingsModel.DisplayMonitor.SeriesName == "NOVATEK2014")
                        {
                            value += NOVATEK2014_RGB_OFFSET;

                        }
                        // The EEPROM flag is passed only when AllSource is chosen and the monitor
                        // is neither a FutureMars model nor NOVATEK2014; the last flag is true
                        // only for non-FutureMars GENOA monitors. A NOVATEK2014 monitor therefore
                        // gets false for both.
                        workflowCLIWrapper.HandleFineTuneSliders(false, 0, value, ref errResult,
                            isEepromApplyChecked && !lfdSettingsModel.DisplayMonitor.IsFutureMarsModel && lfdSettingsModel.DisplayMonitor.SeriesName != "NOVATEK2014",
                            !lfdSettingsModel.DisplayMonitor.IsFutureMarsModel && lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                    }
                    else
                    {
                        // Value mode sends RGain cast to int. FutureMars and NOVATEK2014 monitors
                        // get both flags false, NOVATEK2014 with the offset added; every other
                        // monitor gets the EEPROM choice and the GENOA test.
                        if (lfdSettingsModel.DisplayMonitor.IsFutureMarsModel)
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 0, (int)lfdSettingsModel.DisplayMonitor.FineTuneObj.RGain, ref errResult, false, false);
                        }
                        else if (lfdSettingsModel.DisplayMonitor.SeriesName == "NOVATEK2014")
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 0,
                            (int)(lfdSettingsModel.DisplayMonitor.FineTuneObj.RGain) + NOVATEK2014_RGB_OFFSET,
                            ref errResult, false, false);

                        }
                        else
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 0,
                            (int)(lfdSettingsModel.DisplayMonitor.FineTuneObj.RGain), ref errResult, isEepromApplyChecked,
                            lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                        }
                    }
                }
                return errResult;
            }

            /// <summary>
            /// Same guard and error handling as redGainChange, sending green as index 1. Both
            /// measurement modes split into FutureMars, NOVATEK2014 and other monitors; only the
            /// last group receives the EEPROM choice and the GENOA flag, and NOVATEK2014 adds
            /// NOVATEK2014_RGB_OFFSET after the percentage conversion.
            /// </summary>
            private static int greenGainChange()
            {
                bool isEepromApplyChecked = false;
                int errResult = NumericConstants.FineTuneErrValue;
                LFDSettingsModel lfdSettingsModel = LFDSettingsModel.Current;
                if (lfdSettingsModel.EepromApply == EepromApplyCurrentAllSource.AllSource)
                {
                    isEepromApplyChecked = true;
                }
                if (lfdSettingsModel.DisplayMonitor != null && lfdSettingsModel.SelectedMonitorCount == 1 && lfdSettingsModel.DisplayMonitor.MonitorStatus != Status.NotConnected)
                {
                    WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                    if (lfdSettingsModel.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
                    {
                        if (lfdSettingsModel.DisplayMonitor.IsFutureMarsModel)
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 1,
                            (int)MathHelpers.CalculateValueFromPercentage(lfdSettingsModel.DisplayMonitor.FineTuneObj.GGain,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinManualCalibrationG,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationG), ref errResult,
                            false, false);
                        }
                        else if (lfdSettingsModel.DisplayMonitor.SeriesName == "NOVATEK2014")
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 1,
                            (int)MathHelpers.CalculateValueFromPercentage(lfdSettingsModel.DisplayMonitor.FineTuneObj.GGain,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinManualCalibrationG,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationG) + NOVATEK2014_RGB_OFFSET, ref errResult,
                            false, false);
                        }
                        else
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 1,
                            (int)MathHelpers.CalculateValueFromPercentage(lfdSettingsModel.DisplayMonitor.FineTuneObj.GGain,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinManualCalibrationG,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationG), ref errResult,
                            isEepromApplyChecked, lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                        }
                    }
                    else
                    {
                        if (lfdSettingsModel.DisplayMonitor.IsFutureMarsModel)
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 1,
                            (int)lfdSettingsModel.DisplayMonitor.FineTuneObj.GGain, ref errResult,
                            false, false);
                        }
                        else if (lfdSettingsModel.DisplayMonitor.SeriesName == "NOVATEK2014")
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 1,
                            (int)(lfdSettingsModel.DisplayMonitor.FineTuneObj.GGain) + NOVATEK2014_RGB_OFFSET,
                            ref errResult, false, false);
                        }
                        else
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 1,
                            (int)lfdSettingsModel.DisplayMonitor.FineTuneObj.GGain, ref errResult,
                            isEepromApplyChecked, lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                        }
                    }
                }
                return errResult;
            }

            /// <summary>
            /// Blue counterpart of greenGainChange, sending index 2 and using MinManualCalibrationB
            /// to MaxManualCalibrationB in percentage mode. For a NOVATEK2014 monitor in value
            /// mode, a BGain of 20 is sent as 70 with both flags false.
            /// </summary>
            private static int blueGainChange()
            {
                bool isEepromApplyChecked = false;
                int errResult = NumericConstants.FineTuneErrValue;
                LFDSettingsModel lfdSettingsModel = LFDSettingsModel.Current;
                if (lfdSettingsModel.EepromApply == EepromApplyCurrentAllSource.AllSource)
                {
                    isEepromApplyChecked = true;
                }
                if (lfdSettingsModel.DisplayMonitor != null && lfdSettingsModel.SelectedMonitorCount == 1 && lfdSettingsModel.DisplayMonitor.MonitorStatus != Status.NotConnected)
                {
                    WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                    if (lfdSettingsModel.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
                    {
                        if (lfdSettingsModel.DisplayMonitor.IsFutureMarsModel)
                        {
                            int value = (int)MathHelpers.CalculateValueFromPercentage(lfdSettingsModel.DisplayMonitor.FineTuneObj.BGain,
                                lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinManualCalibrationB,
                                lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationB);

                            workflowCLIWrapper.HandleFineTuneSliders(false, 2, value, ref errResult, false, false);
                        }
                        else if (lfdSettingsModel.DisplayMonitor.SeriesName == "NOVATEK2014")
                        {
                            int value = (int)MathHelpers.CalculateValueFromPercentage(lfdSettingsModel.DisplayMonitor.FineTuneObj.BGain,
                                lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinManualCalibrationB,
                                lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationB);

                            workflowCLIWrapper.HandleFineTuneSliders(false, 2, (value + NOVATEK2014_RGB_OFFSET), ref errResult,
                                false, false);

                        }
                        else
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 2,
                             (int)MathHelpers.CalculateValueFromPercentage(lfdSettingsModel.DisplayMonitor.FineTuneObj.BGain,
                                 lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinManualCalibrationB,
                                 lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationB), ref errResult,
                                 isEepromApplyChecked, lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                        }
                    }
                    else
                    {
                        if (lfdSettingsModel.DisplayMonitor.IsFutureMarsModel)
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 2,
                                (int)lfdSettingsModel.DisplayMonitor.FineTuneObj.BGain,
                                ref errResult, false, false);
                        }
                        else if (lfdSettingsModel.DisplayMonitor.SeriesName == "NOVATEK2014")
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 2,
                                (int)(lfdSettingsModel.DisplayMonitor.FineTuneObj.BGain) + NOVATEK2014_RGB_OFFSET,
                                ref errResult, false, false);

                        }
                        else
                        {
                            workflowCLIWrapper.HandleFineTuneSliders(false, 2, (int)lfdSettingsModel.DisplayMonitor.FineTuneObj.BGain,
                             ref errResult, isEepromApplyChecked, lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                        }
                    }
                }
                return errResult;
            }

            /// <summary>
            /// Sends backlight as index 3. There is no per-series offset or FutureMars branch:
            /// every connected, singly selected monitor receives the EEPROM choice and the GENOA
            /// test, and percentage mode scales through MinBackLight to MaxBackLight.
            /// </summary>
            private static int backlightChange()
            {
                bool isEepromApplyChecked = false;
                int errResult = NumericConstants.FineTuneErrValue;
                LFDSettingsModel lfdSettingsModel = LFDSettingsModel.Current;
                if (lfdSettingsModel.EepromApply == EepromApplyCurrentAllSource.AllSource)
                {
                    isEepromApplyChecked = true;
                }
                if (lfdSettingsModel.DisplayMonitor != null && lfdSettingsModel.SelectedMonitorCount == 1 && lfdSettingsModel.DisplayMonitor.MonitorStatus != Status.NotConnected)
                {
                    WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                    if (lfdSettingsModel.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
                    {
                        workflowCLIWrapper.HandleFineTuneSliders(false, 3,
                        (int)MathHelpers.CalculateValueFromPercentage(lfdSettingsModel.DisplayMonitor.FineTuneObj.Backlight,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinBackLight,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxBackLight), ref errResult,
                            isEepromApplyChecked, lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                    }
                    else
                    {
                        workflowCLIWrapper.HandleFineTuneSliders(false, 3,
                        (int)lfdSettingsModel.DisplayMonitor.FineTuneObj.Backlight, ref errResult,
                        isEepromApplyChecked, lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                    }
                }
                return errResult;
            }

            /// <summary>
            /// Sends brightness as index 5, otherwise like backlightChange, with MinBrightness to
            /// MaxBrightness as the percentage range.
            /// </summary>
            private static int brightnessChange()
            {
                bool isEepromApplyChecked = false;
                int errResult = NumericConstants.FineTuneErrValue;
                LFDSettingsModel lfdSettingsModel = LFDSettingsModel.Current;
                if (lfdSettingsModel.EepromApply == EepromApplyCurrentAllSource.AllSource)
                {
                    isEepromApplyChecked = true;
                }
                if (lfdSettingsModel.DisplayMonitor != null && lfdSettingsModel.SelectedMonitorCount == 1 && lfdSettingsModel.DisplayMonitor.MonitorStatus != Status.NotConnected)
                {
                    WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                    if (lfdSettingsModel.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
                    {
                        workflowCLIWrapper.HandleFineTuneSliders(false, 5,
                        (int)MathHelpers.CalculateValueFromPercentage(lfdSettingsModel.DisplayMonitor.FineTuneObj.Brightness,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MinBrightness,
                            lfdSettingsModel.DisplayMonitor.PictureSettingsObj.MaxBrightness), ref errResult,
                            isEepromApplyChecked, lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                    }
                    else
                    {
                        workflowCLIWrapper.HandleFineTuneSliders(false, 5,
                        (int)lfdSettingsModel.DisplayMonitor.FineTuneObj.Brightness, ref errResult,
                        isEepromApplyChecked, lfdSettingsModel.DisplayMonitor.SeriesName == "GENOA");
                    }
                }
                return errResult;
            }

            /// <summary>
            /// Returns true at once unless all three gain sliders sit exactly at their Minimum;
            /// only then is the user asked, and only a Yes answer lets the update go on. With
            /// minimums of 0, gains of 0, 0 and 5 skip the question, while 0, 0 and 0 raise it.
            /// </summary>
            private bool confirmSetRGBGainToZero()
            {
                bool continueFineTune = false;
                if (fineTuneDialog.sldrRGain.ControlValue == fineTuneDialog.sldrRGain.Minimum
                    && fineTuneDialog.sldrGGain.ControlValue == fineTuneDialog.sldrGGain.Minimum
                    && fineTuneDialog.sldrBGain.ControlValue == fineTuneDialog.sldrBGain.Minimum)
                {
                    ACMMessageBoxResult result = ACMMessageBox.Show("This action will cause the LFD Monitor go black and user may not be able to view anything. Do you wish to proceed?", "Alert", ACMMessageBoxType.YesNo); //no localization
                    if (result == ACMMessageBoxResult.Yes)
                    {
                        continueFineTune = true;
                    }
                }
                else
                {
                    continueFineTune = true;
                }
                return continueFineTune;
            }

            /// <summary>
            /// Switches the panel between Wait and Arrow; it does not remember the earlier cursor,
            /// unlike the reset path, which uses previousCursor.
            /// </summary>
            private void setWaitCursor(bool bWaitCursor)
            {
                if (bWaitCursor)
                {
                    fineTuneDialog.Cursor = Cursors.Wait;
                }
                else
                {
                    fineTuneDialog.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Binds the panel to the shared model at construction and leaves reading the monitor's
        /// data to the Loaded event.
        /// </summary>
        public FineTune()
        {
            InitializeComponent();
            // RefreshDataContext writes to DisplayMonitor.FineTuneObj, so the model needs a
            // DisplayMonitor before this panel is constructed.
            RefreshDataContext();
            this.Loaded += FineTune_Loaded;
            // Value mode is the default scale each time the panel is created.
            ByValue.IsChecked = true;
        }

        /// <summary>
        /// Reads the selected monitor's data into the sliders, then turns the gain sliders' change
        /// flag on. MoreFineTune.RGBOffSetChanged is a static flag and is cleared each time the
        /// panel loads.
        /// </summary>
        public void FineTune_Loaded(object sender, RoutedEventArgs e)
        {
            GetFineTuneDataForSelectedMonitor();
            SetChangeEventSliderFlag(true);
            MoreFineTune.RGBOffSetChanged = false;
        }

        /// <summary>
        /// Sets the slider ranges for the current mode before GetLFDFineTuneData fills the model,
        /// then binds again. The panel stays enabled only when exactly one monitor is selected and
        /// its status is not NotConnected.
        /// </summary>
        public void GetFineTuneDataForSelectedMonitor()
        {
            // The wait cursor shows while GetLFDFineTuneData and the rebind run on the UI thread.
            this.Cursor = Cursors.Wait;
            SetSliders();
            LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.GetLFDFineTuneData();
            RefreshDataContext();
            this.Cursor = Cursors.Arrow;
            // The count check runs first, so when FirstOrDefault is reached there is exactly one
            // selected monitor and the result cannot be null.
            if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 1
                && LFDSettingsModel.Current.MonitorCollection.FirstOrDefault(m => m.IsMonitorSelected).MonitorStatus != Status.NotConnected)
            {
                this.IsEnabled = true;
            }
            else
            {
                this.IsEnabled = false;
            }
        }

        public void SetSliders()
        {
            // IsChecked is a nullable bool; null and false both fall back to the value scale.
            if (ByPercentage.IsChecked.HasValue && ByPercentage.IsChecked.Value)
                SetSlidersForPercentage();
            else SetSlidersForValue();
        }

        /// <summary>
        /// Copies backlight and the three gains from the model onto the sliders; brightness is left
        /// as it is.
        /// </summary>
        public void UpdateSlidersWithNewValues()
        {
            sldrBacklight.ControlValue = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.Backlight;
            sldrBGain.ControlValue = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.BGain;
            sldrGGain.ControlValue = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.GGain;
            sldrRGain.ControlValue = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.RGain;
        }

        /// <summary>
        /// Binding to LFDSettingsModel.Current picks up the current selection. The flag is true for
        /// zero or one selected monitor, so in both cases grdFineTune is enabled and the normal
        /// header shown.
        /// </summary>
        public void RefreshDataContext()
        {
            this.DataContext = LFDSettingsModel.Current;
            bool isLessThanOneMonitorSelected = LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) <= 1;
            UpdateHeaderText(isLessThanOneMonitorSelected);
            UpdateUserSettings(isLessThanOneMonitorSelected);
            // Remove Adjustment is disabled after every rebind; a successful slider update enables
            // it again.
            LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled = false;
        }

        /// <summary>
        /// grdFineTune is only enabled while no more than one monitor is selected.
        /// </summary>
        public void UpdateUserSettings(bool isLessThanOneMonitorSelected)
        {
            grdFineTune.IsEnabled = isLessThanOneMonitorSelected;
        }

        /// <summary>
        /// With several monitors selected, the header asks for a single selection and shows
        /// iconDisable; otherwise the usual description is shown and the icon hidden.
        /// </summary>
        public void UpdateHeaderText(bool isLessThanOneMonitorSelected)
        {
            if (!isLessThanOneMonitorSelected)
            {
                txtHeader.Text = "Select only one monitor which you want to fine-tune manually. Now several monitors are selected on the left area.";
                iconDisable.Visibility = Visibility.Visible;
            }
            else
            {
                txtHeader.Text = "This menu clears all of the Calibration data from the monitors. All settings except Calibration maintain the previous value.";
                iconDisable.Visibility = Visibility.Hidden;
            }
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            // Each click builds a new FineTuner, so its worker carries only the reset handlers.
            FineTuner fineTuner = new FineTuner(this);
            fineTuner.resetCalibration();
        }

        private void RemoveAdjustment_Click(object sender, RoutedEventArgs e)
        {
            // A new FineTuner per click keeps this worker to the remove-adjustment handlers.
            FineTuner fineTuner = new FineTuner(this);
            fineTuner.removeAdjustment();
        }

        private void More_Click(object sender, RoutedEventArgs e)
        {
            moreFineTuneDialog = new MoreFineTune();
            // ShowDialog blocks until the window is closed.
            moreFineTuneDialog.ShowDialog();
        }

        /// <summary>
        /// Only the three gain sliders are switched; backlight and brightness have no linked
        /// behaviour. Callers clear the flag before moving sliders from code and set it again
        /// afterwards.
        /// </summary>
        private void SetChangeEventSliderFlag(bool value)
        {
            sldrRGain.BRaiseEventOnChange = value;
            sldrGGain.BRaiseEventOnChange = value;
            sldrBGain.BRaiseEventOnChange = value;
        }

        /// <summary>
        /// In percentage mode backlight, brightness and the three gains all use 0 to 100,
        /// whatever the monitor's own limits.
        /// </summary>
        public void SetSlidersForPercentage()
        {
            sldrBacklight.Minimum = 0;
            sldrBrightness.Minimum = 0;
            sldrBGain.Minimum = 0;
            sldrGGain.Minimum = 0;
            sldrRGain.Minimum = 0;
            sldrBacklight.Maximum = 100;
            sldrBrightness.Maximum = 100;
            sldrBGain.Maximum = 100;
            sldrGGain.Maximum = 100;
            sldrRGain.Maximum = 100;
        }

        /// <summary>
        /// Switches the model to percentage mode, then rescales sliders and offsets with the gain
        /// flag off. BackUpData runs after the conversion, once all values are on the new scale.
        /// The Remove Adjustment state is read first and written back last, so changing the scale
        /// leaves that button as it was.
        /// </summary>
        private void ByPercentage_Checked(object sender, RoutedEventArgs e)
        {
            var model = LFDSettingsModel.Current;
            model.DisplayMonitor.FineTuneObj.FTMeasurementBy = FineTuneMeasurementBy.Percentage;
            SetChangeEventSliderFlag(false);
            bool removeAdjButtonState = model.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled;
            SetSlidersForPercentage();
            UpdateSliderForPercentage();
            model.DisplayMonitor.FineTuneObj.BackUpData();
            model.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled = removeAdjButtonState;
            SetChangeEventSliderFlag(true);
        }

        /// <summary>
        /// Converts the current slider and offset values from device values to percentages; does
        /// nothing when no DisplayMonitor is set. Each slider's ControlValue is set before its
        /// UpdateSource call, because flushing first would write the old, unconverted value into
        /// the model.
        /// </summary>
        public void UpdateSliderForPercentage()
        {
            MonitorInfoModel selectedMonitorModel = LFDSettingsModel.Current.DisplayMonitor;
            if (selectedMonitorModel == null)
                return;

            // Backlight is scaled against MinBackLight to MaxBackLight for every series;
            // brightness is not converted here.
            sldrBacklight.ControlValue = MathHelpers.CalculatePercentageValue(sldrBacklight.ControlValue,
                selectedMonitorModel.PictureSettingsObj.MinBackLight, selectedMonitorModel.PictureSettingsObj.MaxBackLight);

            // GENOA gains and offsets are shifted by 128 and scaled against 0 to 256, or 0 to 255
            // when the shifted value is exactly 255. For example a gain of 0 becomes 128, scaled
            // against 256, and a gain of 127 becomes 255, scaled against 255.
            if (selectedMonitorModel.SeriesName == "GENOA")
            {
                sldrBGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrBGain.ControlValue + ONE_TWENTY_EIGHT, 0,
                    (sldrBGain.ControlValue + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);
                be = sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                be.UpdateSource();

                sldrGGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrGGain.ControlValue + ONE_TWENTY_EIGHT, 0,
                    (sldrGGain.ControlValue + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);
                be = sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                be.UpdateSource();
                sldrRGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrRGain.ControlValue + ONE_TWENTY_EIGHT, 0,
                    (sldrRGain.ControlValue + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);
                be = sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                be.UpdateSource();

                // The offsets live only in the model, so they are written directly and need no
                // binding flush.
                selectedMonitorModel.FineTuneObj.ROffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.ROffset + ONE_TWENTY_EIGHT, 0,
                    (selectedMonitorModel.FineTuneObj.ROffset + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);

                selectedMonitorModel.FineTuneObj.GOffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.GOffset + ONE_TWENTY_EIGHT, 0,
                    (selectedMonitorModel.FineTuneObj.GOffset + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);

                selectedMonitorModel.FineTuneObj.BOffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.BOffset + ONE_TWENTY_EIGHT, 0,
                    (selectedMonitorModel.FineTuneObj.BOffset + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);
            }
            else
            {
                // Other series scale each gain and offset against that channel's own
                // MinManualCalibration and MaxManualCalibration limits.
                sldrBGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrBGain.ControlValue,
                    selectedMonitorModel.PictureSettingsObj.MinManualCalibrationB,
                    selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationB);
                be = sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                be.UpdateSource();

                sldrGGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrGGain.ControlValue,
                    selectedMonitorModel.PictureSettingsObj.MinManualCalibrationG,
                    selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationG);
                be = sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                be.UpdateSource();

                sldrRGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrRGain.ControlValue,
                    selectedMonitorModel.PictureSettingsObj.MinManualCalibrationR,
                    selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationR);
                be = sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                be.UpdateSource();

                selectedMonitorModel.FineTuneObj.ROffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.ROffset,
                    selectedMonitorModel.PictureSettingsObj.MinManualCalibrationR,
                    selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationR);

                selectedMonitorModel.FineTuneObj.GOffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.GOffset,
                    selectedMonitorModel.PictureSettingsObj.MinManualCalibrationG,
                    selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationG);

                selectedMonitorModel.FineTuneObj.BOffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.BOffset,
                    selectedMonitorModel.PictureSettingsObj.MinManualCalibrationB,
                    selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationB);
            }
        }
        /// <summary>
        /// Percentage conversion used after an adjustment is removed, in two separate parts. With
        /// offsetData true, only ROffset, GOffset and BOffset in the model are converted. Otherwise
        /// backlight and the three gain sliders are converted, and each gain is flushed to the
        /// model. The GENOA and other-series rules match UpdateSliderForPercentage, and nothing
        /// happens without a DisplayMonitor.
        /// </summary>
        public void UpdateSliderForPercentageAfterRemoveAdjustment(bool offsetData)
        {
            MonitorInfoModel selectedMonitorModel = LFDSettingsModel.Current.DisplayMonitor;
            if (selectedMonitorModel == null)
                return;
            if (offsetData)
            {
                if (selectedMonitorModel.SeriesName == "GENOA")
                {
                    selectedMonitorModel.FineTuneObj.ROffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.ROffset + ONE_TWENTY_EIGHT, 0,
                        (selectedMonitorModel.FineTuneObj.ROffset + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);

                    selectedMonitorModel.FineTuneObj.GOffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.GOffset + ONE_TWENTY_EIGHT, 0,
                        (selectedMonitorModel.FineTuneObj.GOffset + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);

                    selectedMonitorModel.FineTuneObj.BOffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.BOffset + ONE_TWENTY_EIGHT, 0,
                        (selectedMonitorModel.FineTuneObj.BOffset + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);
                }
                else
                {
                    selectedMonitorModel.FineTuneObj.ROffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.ROffset,
                        selectedMonitorModel.PictureSettingsObj.MinManualCalibrationR,
                        selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationR);

                    selectedMonitorModel.FineTuneObj.GOffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.GOffset,
                        selectedMonitorModel.PictureSettingsObj.MinManualCalibrationG,
                        selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationG);

                    selectedMonitorModel.FineTuneObj.BOffset = MathHelpers.CalculatePercentageValue(selectedMonitorModel.FineTuneObj.BOffset,
                        selectedMonitorModel.PictureSettingsObj.MinManualCalibrationB,
                        selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationB);
                }
            }
            else
            {
                // Backlight conversion is the same for every series; only the gains differ between
                // GENOA and other monitors.
                sldrBacklight.ControlValue = MathHelpers.CalculatePercentageValue(sldrBacklight.ControlValue,
               selectedMonitorModel.PictureSettingsObj.MinBackLight, selectedMonitorModel.PictureSettingsObj.MaxBackLight);
                if (selectedMonitorModel.SeriesName == "GENOA")
                {
                    sldrBGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrBGain.ControlValue + ONE_TWENTY_EIGHT, 0,
                        (sldrBGain.ControlValue + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);
                    be = sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                    be.UpdateSource();

                    sldrGGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrGGain.ControlValue + ONE_TWENTY_EIGHT, 0,
                        (sldrGGain.ControlValue + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);
                    be = sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                    be.UpdateSource();

                    sldrRGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrRGain.ControlValue + ONE_TWENTY_EIGHT, 0,
                        (sldrRGain.ControlValue + ONE_TWENTY_EIGHT) == TWO_FIFTY_FIVE ? TWO_FIFTY_FIVE : TWO_FIFTY_SIX);
                    be = sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                    be.UpdateSource();
                }
                else
                {
                    sldrBGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrBGain.ControlValue,
                    selectedMonitorModel.PictureSettingsObj.MinManualCalibrationB,
                    selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationB);
                    be = sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                    be.UpdateSource();

                    sldrGGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrGGain.ControlValue,
                        selectedMonitorModel.PictureSettingsObj.MinManualCalibrationG,
                        selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationG);
                    be = sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                    be.UpdateSource();

                    sldrRGain.ControlValue = MathHelpers.CalculatePercentageValue(sldrRGain.ControlValue,
                        selectedMonitorModel.PictureSettingsObj.MinManualCalibrationR,
                        selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationR);
                    be = sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
                    be.UpdateSource();
                }
            }
        }

        /// <summary>
        /// Gives each slider the monitor's own limits from PictureSettingsObj. Without a
        /// DisplayMonitor it returns early and the earlier ranges stay in place. The red range is
        /// logged.
        /// </summary>
        private void SetSlidersForValue()
        {
            MonitorInfoModel selectedMonitorModel = LFDSettingsModel.Current.DisplayMonitor;
            if (selectedMonitorModel == null)
                return;
            sldrBacklight.Minimum = selectedMonitorModel.PictureSettingsObj.MinBackLight;
            sldrBrightness.Minimum = selectedMonitorModel.PictureSettingsObj.MinBrightness;
            sldrBGain.Minimum = selectedMonitorModel.PictureSettingsObj.MinManualCalibrationB;
            sldrGGain.Minimum = selectedMonitorModel.PictureSettingsObj.MinManualCalibrationG;
            sldrRGain.Minimum = selectedMonitorModel.PictureSettingsObj.MinManualCalibrationR;
            sldrBacklight.Maximum = selectedMonitorModel.PictureSettingsObj.MaxBackLight;
            sldrBrightness.Maximum = selectedMonitorModel.PictureSettingsObj.MaxBrightness;
            sldrBGain.Maximum = selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationB;
            sldrGGain.Maximum = selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationG;
            sldrRGain.Maximum = selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationR;
            Logger.Log("RGB UI Set: R Min:" + sldrRGain.Minimum + ",R Max:" + sldrRGain.Maximum, LoggingType.Info);
        }

        /// <summary>
        /// Mirror of ByPercentage_Checked for the value scale: the mode is set first, then the
        /// ranges, then the values are converted back, BackUpData runs, and the saved Remove
        /// Adjustment state is written back.
        /// </summary>
        private void ByValue_Checked(object sender, RoutedEventArgs e)
        {
            var model = LFDSettingsModel.Current;
            model.DisplayMonitor.FineTuneObj.FTMeasurementBy = FineTuneMeasurementBy.Value;
            SetChangeEventSliderFlag(false);
            bool removeAdjButtonState = model.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled;
            SetSlidersForValue();
            UpdateSlidersForValues();
            model.DisplayMonitor.FineTuneObj.BackUpData();
            model.DisplayMonitor.FineTuneObj.IsRemoveAdjButtonEnabled = removeAdjButtonState;
            SetChangeEventSliderFlag(true);
        }

        /// <summary>
        /// Converts percentages back to device values with CalculateValueFromPercentage against
        /// each channel's Min and Max limits, using the same limits for every series. Does nothing
        /// without a DisplayMonitor.
        /// </summary>
        private void UpdateSlidersForValues()
        {
            MonitorInfoModel selectedMonitorModel = LFDSettingsModel.Current.DisplayMonitor;
            if (selectedMonitorModel == null)
                return;

            // Backlight uses MinBackLight to MaxBackLight; brightness is not converted back here,
            // just as UpdateSliderForPercentage leaves it alone.
            sldrBacklight.ControlValue = MathHelpers.CalculateValueFromPercentage(sldrBacklight.ControlValue,
                selectedMonitorModel.PictureSettingsObj.MinBackLight, selectedMonitorModel.PictureSettingsObj.MaxBackLight);

            sldrBGain.ControlValue = MathHelpers.CalculateValueFromPercentage(sldrBGain.ControlValue,
                selectedMonitorModel.PictureSettingsObj.MinManualCalibrationB,
                selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationB);
            // Each gain is flushed to the model right after it is converted; the offsets below are
            // written into the model directly.
            be = sldrBGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
            be.UpdateSource();

            sldrGGain.ControlValue = MathHelpers.CalculateValueFromPercentage(sldrGGain.ControlValue,
                selectedMonitorModel.PictureSettingsObj.MinManualCalibrationG,
                selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationG);
            be = sldrGGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
            be.UpdateSource();

            sldrRGain.ControlValue = MathHelpers.CalculateValueFromPercentage(sldrRGain.ControlValue,
                selectedMonitorModel.PictureSettingsObj.MinManualCalibrationR,
                selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationR);
            be = sldrRGain.GetBindingExpression(DorveTra.CommonControls.SpinnerWithSlider.ControlValueProperty);
            be.UpdateSource();

            selectedMonitorModel.FineTuneObj.ROffset = MathHelpers.CalculateValueFromPercentage(selectedMonitorModel.FineTuneObj.ROffset,
                selectedMonitorModel.PictureSettingsObj.MinManualCalibrationR,
                selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationR);

            selectedMonitorModel.FineTuneObj.GOffset = MathHelpers.CalculateValueFromPercentage(selectedMonitorModel.FineTuneObj.GOffset,
                selectedMonitorModel.PictureSettingsObj.MinManualCalibrationG,
                selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationG);

            selectedMonitorModel.FineTuneObj.BOffset = MathHelpers.CalculateValueFromPercentage(selectedMonitorModel.FineTuneObj.BOffset,
                selectedMonitorModel.PictureSettingsObj.MinManualCalibrationB,
                selectedMonitorModel.PictureSettingsObj.MaxManualCalibrationB);
        }

        /// <summary>
        /// Acts only while the red slider is the one the user is working with, so a change made by
        /// code while the user works on another control is skipped. The gain flag is off for the
        /// duration of the handling.
        /// </summary>
        private void RGainChanged(object sender, EventArgs e)
        {
            if (IsCurrentControlFocussed(sldrRGain))
            {
                SetChangeEventSliderFlag(false);
                try
                {
                    DorveTra.CommonControls.SliderValueChangedEventArgs eventArgs = e as DorveTra.CommonControls.SliderValueChangedEventArgs;
                    // A Valuechange event only moves the linked sliders on screen; any other
                    // event, including one whose args are not SliderValueChangedEventArgs, sends
                    // the value to the monitor through a new FineTuner.
                    if (eventArgs != null && eventArgs.Valuechange)
                    {
                        RGainSliderChange(eventArgs.NewValue, eventArgs.OldValue);
                    }
                    else
                    {
                        FineTuner fineTuner = new FineTuner(this);
                        fineTuner.update(SLIDERTYPE.RGAIN);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
                // Set again after the try/catch, so a logged exception still leaves the gain flag
                // on.
                SetChangeEventSliderFlag(true);
            }
        }

        /// <summary>
        /// In linked mode green and blue follow red by the same difference; if either would leave
        /// its range, all three are pulled back by the overshoot. With limits 0 to 100, red going
        /// 90 to 100 (diff 10) with green 95 and blue 80 would push green to 105, so calc is 105,
        /// toBeSubtracted 5, and the sliders end at red 95, green 100, blue 85. Without linking
        /// nothing happens here.
        /// </summary>
        private void RGainSliderChange(double newValue, double oldValue)
        {
            var model = LFDSettingsModel.Current;
            double diff = newValue - oldValue;
            if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
            {
                if (diff > 0)
                {
                    if ((sldrGGain.ControlValue + diff) <= sldrGGain.Maximum
                       && (sldrBGain.ControlValue + diff) <= sldrBGain.Maximum)
                    {
                        sldrGGain.ControlValue += diff;
                        sldrBGain.ControlValue += diff;
                    }
                    else
                    {
                        double calc = Math.Max(sldrGGain.ControlValue + diff, sldrBGain.ControlValue + diff);
                        // The overshoot is measured against red's Maximum; in percentage mode
                        // every gain runs 0 to 100, so all three limits are equal there.
                        double toBeSubtracted = calc - sldrRGain.Maximum;
                        sldrRGain.ControlValue = oldValue + diff - toBeSubtracted;
                        sldrRGain.spinnerText.Text = sldrRGain.ControlValue.ToString(CultureInfo.CurrentCulture);
                        sldrRGain.slider.Value = sldrRGain.ControlValue;
                        sldrGGain.ControlValue = sldrGGain.ControlValue + diff - toBeSubtracted;
                        sldrGGain.spinnerText.Text = sldrGGain.ControlValue.ToString((CultureInfo.CurrentCulture));
                        sldrBGain.ControlValue = sldrBGain.ControlValue + diff - toBeSubtracted;
                        sldrBGain.spinnerText.Text = sldrBGain.ControlValue.ToString((CultureInfo.CurrentCulture));

                    }
                }
                else
                {
                    // Downward case, limits 0 to 100: red going 20 to 10 (diff -10) with green 5
                    // and blue 30 would push green to -5, so calc is -5, toBeSubtracted -5, and
                    // the sliders end at red 15, green 0, blue 25.
                    if ((sldrGGain.ControlValue + diff) >= sldrGGain.Minimum
                        && (sldrBGain.ControlValue + diff) >= sldrBGain.Minimum)
                    {
                        sldrGGain.ControlValue += diff;
                        sldrBGain.ControlValue += diff;
                    }
                    else
                    {
                        double calc = Math.Min(sldrGGain.ControlValue + diff, sldrBGain.ControlValue + diff);
                        double toBeSubtracted = calc - sldrRGain.Minimum;
                        sldrRGain.ControlValue = oldValue + diff - toBeSubtracted;
                        sldrRGain.spinnerText.Text = sldrRGain.ControlValue.ToString(CultureInfo.CurrentCulture);
                        sldrRGain.slider.Value = sldrRGain.ControlValue;
                        sldrGGain.ControlValue = sldrGGain.ControlValue + diff - toBeSubtracted;
                        sldrGGain.spinnerText.Text = sldrGGain.ControlValue.ToString(CultureInfo.CurrentCulture);
                        sldrBGain.ControlValue = sldrBGain.ControlValue + diff - toBeSubtracted;
                        sldrBGain.spinnerText.Text = sldrBGain.ControlValue.ToString((CultureInfo.CurrentCulture));
                    }
                }
            }
        }

        private void GGainChanged(object sender, EventArgs e)
        {
            // Same flow as RGainChanged, for the green slider.
            if (IsCurrentControlFocussed(sldrGGain))
            {
                SetChangeEventSliderFlag(false);
                try
                {
                    DorveTra.CommonControls.SliderValueChangedEventArgs eventArgs = e as DorveTra.CommonControls.SliderValueChangedEventArgs;
                    if (eventArgs != null && eventArgs.Valuechange)
                    {
                        GGainSliderChange(eventArgs.NewValue, eventArgs.OldValue);
                    }
                    else
                    {
                        FineTuner fineTuner = new FineTuner(this);
                        fineTuner.update(SLIDERTYPE.GGAIN);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
                SetChangeEventSliderFlag(true);
            }
        }

        /// <summary>
        /// Green-led version of RGainSliderChange: red and blue follow, and the overshoot is
        /// measured against green's limit. With limits 0 to 100, green going 50 to 60 with red 95
        /// and blue 40 would push red to 105, so toBeSubtracted is 5 and the sliders end at red
        /// 100, green 55, blue 45.
        /// </summary>
        private void GGainSliderChange(double newValue, double oldValue)
        {
            var model = LFDSettingsModel.Current;
            double diff = newValue - oldValue;
            if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
            {
                if (diff > 0)
                {
                    if ((sldrRGain.ControlValue + diff) <= sldrRGain.Maximum
                       && (sldrBGain.ControlValue + diff) <= sldrBGain.Maximum)
                    {
                        sldrRGain.ControlValue += diff;
                        sldrBGain.ControlValue += diff;
                    }
                    else
                    {
                        double calc = Math.Max(sldrRGain.ControlValue + diff, sldrBGain.ControlValue + diff);
                        double toBeSubtracted = calc - sldrGGain.Maximum;
                        sldrRGain.ControlValue = sldrRGain.ControlValue + diff - toBeSubtracted;
                        sldrRGain.spinnerText.Text = sldrRGain.ControlValue.ToString((CultureInfo.CurrentCulture));
                        sldrGGain.ControlValue = oldValue + diff - toBeSubtracted;
                        sldrGGain.spinnerText.Text = (sldrGGain.ControlValue.ToString((CultureInfo.CurrentCulture)));
                        sldrGGain.slider.Value = sldrGGain.ControlValue;
                        sldrBGain.ControlValue = sldrBGain.ControlValue + diff - toBeSubtracted;
                        sldrBGain.spinnerText.Text = (sldrBGain.ControlValue.ToString((CultureInfo.CurrentCulture)));
                    }
                }
                else
                {
                    if ((sldrRGain.ControlValue + diff) >= sldrRGain.Minimum
                        && (sldrBGain.ControlValue + diff) >= sldrBGain.Minimum)
                    {
                        sldrRGain.ControlValue += diff;
                        sldrBGain.ControlValue += diff;
                    }
                    else
                    {
                        // Downward case: the lower of the two followers sets the pull-back. Green
                        // going 30 to 20 with red 5 and blue 50 gives calc -5 and toBeSubtracted
                        // -5, ending at red 0, green 25, blue 45.
                        double calc = Math.Min(sldrRGain.ControlValue + diff, sldrBGain.ControlValue + diff);
                        double toBeSubtracted = calc - sldrGGain.Minimum;
                        sldrRGain.ControlValue = sldrRGain.ControlValue + diff - toBeSubtracted;
                        sldrRGain.spinnerText.Text = sldrRGain.ControlValue.ToString((CultureInfo.CurrentCulture));
                        sldrGGain.ControlValue = oldValue + diff - toBeSubtracted;
                        sldrGGain.spinnerText.Text = (sldrGGain.ControlValue.ToString((CultureInfo.CurrentCulture)));
                        sldrGGain.slider.Value = sldrGGain.ControlValue;
                        sldrBGain.ControlValue = sldrBGain.ControlValue + diff - toBeSubtracted;
                        sldrBGain.spinnerText.Text = (sldrBGain.ControlValue.ToString((CultureInfo.CurrentCulture)));
                    }
                }
            }
        }

        private void BGainChanged(object sender, EventArgs e)
        {
            // Same flow as RGainChanged, for the blue slider.
            if (IsCurrentControlFocussed(sldrBGain))
            {
                SetChangeEventSliderFlag(false);
                try
                {
                    DorveTra.CommonControls.SliderValueChangedEventArgs eventArgs = e as DorveTra.CommonControls.SliderValueChangedEventArgs;
                    if (eventArgs != null && eventArgs.Valuechange)
                    {
                        BGainSliderChange(eventArgs.NewValue, eventArgs.OldValue);
                    }
                    else
                    {
                        FineTuner fineTuner = new FineTuner(this);
                        fineTuner.update(SLIDERTYPE.BGAIN);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
                SetChangeEventSliderFlag(true);
            }
        }

        /// <summary>
        /// Blue-led version: green and red follow, and the overshoot is measured against blue's
        /// limit. With limits 0 to 100, blue going 70 to 80 with green 96 and red 60 would push
        /// green to 106, so all three drop back by 6, ending at red 64, green 100, blue 74.
        /// </summary>
        private void BGainSliderChange(double newValue, double oldValue)
        {
            var model = LFDSettingsModel.Current;
            double diff = newValue - oldValue;
            if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBLink)
            {
                if (diff > 0)
                {
                    if ((sldrGGain.ControlValue + diff) <= sldrGGain.Maximum
                        && (sldrRGain.ControlValue + diff) <= sldrRGain.Maximum)
                    {
                        sldrGGain.ControlValue += diff;
                        sldrRGain.ControlValue += diff;
                    }
                    else
                    {
                        double calc = Math.Max(sldrGGain.ControlValue + diff, sldrRGain.ControlValue + diff);
                        double toBeSubtracted = calc - sldrBGain.Maximum;
                        sldrRGain.ControlValue = sldrRGain.ControlValue + diff - toBeSubtracted;
                        sldrRGain.spinnerText.Text = sldrRGain.ControlValue.ToString((CultureInfo.CurrentCulture));
                        sldrGGain.ControlValue = sldrGGain.ControlValue + diff - toBeSubtracted;
                        sldrGGain.spinnerText.Text = (sldrGGain.ControlValue.ToString((CultureInfo.CurrentCulture)));
                        sldrBGain.ControlValue = oldValue + diff - toBeSubtracted;
                        sldrBGain.spinnerText.Text = (sldrBGain.ControlValue.ToString((CultureInfo.CurrentCulture)));
                        sldrBGain.slider.Value = sldrBGain.ControlValue;
                    }
                }
                else
                {
                    if ((sldrGGain.ControlValue + diff) >= sldrGGain.Minimum
                        && (sldrRGain.ControlValue + diff) >= sldrRGain.Minimum)
                    {
                        sldrGGain.ControlValue += diff;
                        sldrRGain.ControlValue += diff;
                    }
                    else
                    {

                        // The lower of green and red after the step, minus blue's Minimum, is the
                        // amount given back to all three sliders.
                        double calc = Math.Min(sldrGGain.ControlValue + diff, sldrRGain.ControlValue + diff);
                        double toBeSubtracted = calc - sldrBGain.Minimum;
                        sldrRGain.ControlValue = sldrRGain.ControlValue + diff - toBeSubtracted;
                        sldrRGain.spinnerText.Text = sldrRGain.ControlValue.ToString((CultureInfo.CurrentCulture));
                        sldrGGain.ControlValue = sldrGGain.ControlValue + diff - toBeSubtracted;
                        sldrGGain.spinnerText.Text = (sldrGGain.ControlValue.ToString((CultureInfo.CurrentCulture)));
                        sldrBGain.ControlValue = oldValue + diff - toBeSubtracted;
                        sldrBGain.spinnerText.Text = (sldrBGain.ControlValue.ToString((CultureInfo.CurrentCulture)));
                        sldrBGain.slider.Value = sldrBGain.ControlValue;
                    }
                }
            }
        }

        /// <summary>
        /// Backlight has no linked sliders, so the gain flag is left alone and only events without
        /// Valuechange lead to a commit through FineTuner.update.
        /// </summary>
        private void BacklightChanged(object sender, EventArgs e)
        {
            if (IsCurrentControlFocussed(sldrBacklight))
            {
                try
                {
                    DorveTra.CommonControls.SliderValueChangedEventArgs eventArgs = e as DorveTra.CommonControls.SliderValueChangedEventArgs;
                    if (eventArgs != null && eventArgs.Valuechange)
                    {
                        //no specific operations required on value change
                    }
                    else
                    {
                        FineTuner fineTuner = new FineTuner(this);
                        fineTuner.update(SLIDERTYPE.BACKLIGHT);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the commit are logged and not rethrown.
                    Logger.Log(ex);
                }
            }
        }

        /// <summary>
        /// event handler called on brightness slider change
        /// </summary>
        /// <param name="sender">object which triggered event</param>
        /// <param name="e">Event Args</param>
        private void BrightnessChanged(object sender, EventArgs e)
        {
            if (IsCurrentControlFocussed(sldrBrightness))
            {
                try
                {
                    DorveTra.CommonControls.SliderValueChangedEventArgs eventArgs = e as DorveTra.CommonControls.SliderValueChangedEventArgs;
                    if (eventArgs != null && eventArgs.Valuechange)
                    {
                        //no specific operations required on value change
                    }
                    else
                    {
                        // A fresh FineTuner per commit keeps each worker to a single set of update
                        // handlers.
                        FineTuner fineTuner = new FineTuner(this);
                        fineTuner.update(SLIDERTYPE.BRIGHTNESS);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
        }

        /// <summary>
        /// checking whether the current control has keyboard focus or mouse pointer
        /// </summary>
        /// <param name="currentSlider">the slider to find the focus</param>
        /// <returns>true: if the spinner text or slider button up or button down or slider control has focus</returns>
        private static bool IsCurrentControlFocussed(DorveTra.CommonControls.SpinnerWithSlider currentSlider)
        {
            bool isFocussed = false;
            // The slider part counts when the mouse is merely over it, while the text box and the
            // two buttons need keyboard focus.
            if (currentSlider.spinnerText.IsFocused
                || currentSlider.rbKeyUp.IsFocused
                || currentSlider.rbKeyDown.IsFocused
                || currentSlider.slider.IsMouseOver)
                isFocussed = true;
            return isFocussed;
        }

        /// <summary>
        /// This sets EepromApply, which is read by the reset, slider and remove paths.
        /// </summary>
        private void radioCurrentSource_Click(object sender, RoutedEventArgs e)
        {
            LFDSettingsModel.Current.EepromApply = Common.EepromApplyCurrentAllSource.CurrentSource;
        }

        private void radioAllSources_Click(object sender, RoutedEventArgs e)
        {
            // AllSource is the only choice that makes the EEPROM flag true in the calls that take
            // it.
            LFDSettingsModel.Current.EepromApply = Common.EepromApplyCurrentAllSource.AllSource;
        }

        /// <summary>
        /// Shows the stored EepromApply choice in the radio buttons when the grid loads. A disabled
        /// button is not checked, and any other EepromApply value leaves both buttons as they are.
        /// </summary>
        private void grdFineTune_Loaded(object sender, RoutedEventArgs e)
        {
            switch (LFDSettingsModel.Current.EepromApply)
            {
                case EepromApplyCurrentAllSource.CurrentSource:
                    if (radioCurrentSource.IsEnabled)
                    {
                        radioCurrentSource.IsChecked = true;
                    }
                    break;

                case EepromApplyCurrentAllSource.AllSource:
                    if (radioAllSources.IsEnabled)
                    {
                        radioAllSources.IsChecked = true;
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
