/*
 * Drives a popup for fine-tuning the red, green and blue offsets of the monitor in the shared
 * LFDSettingsModel.Current, which is also the window's DataContext. On load the three
 * SpinnerWithSlider controls get their ranges: either 0 to 100 in percentage mode, or the
 * monitor's manual calibration limits. A slider change event is acted on only while the user is
 * working that slider. A value-change event moves the other two sliders with it when the offsets
 * are linked; any other change event hands off to a nested FineTuner, which writes the slider
 * values into the model and sends them to the display on a BackgroundWorker. The remove-adjustment
 * button uses the same FineTuner to clear the offsets on the device, and the static
 * RGBOffSetChanged flag decides whether that button is enabled.
 */
using DorveTra.CommonControls;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using DorveTra.ViewModel.FineTune;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for MoreFineTune.xaml
    /// </summary>
    public partial class MoreFineTune : BasePopupWindow
    {
        /// <summary>
        /// Upper bound of all three sliders when fine-tune values are measured as a percentage; the
        /// lower bound is then 0.
        /// </summary>
        private const int HUNDRED = 100;
        private const int ONE_TWENTY_EIGHT = 128;
        private const int TWO_FIFTY_FIVE = 255;
        private const int TWO_FIFTY_SIX = 256;
       
        /// <summary>
        /// Static, so it outlives this window and is shared by every instance. It is set true after
        /// an offset update succeeds and false after an adjustment is removed, and it is read on
        /// load to enable or disable rvmAdjBtn.
        /// </summary>
        public static bool RGBOffSetChanged = false;

        #region Ctor
        
        /// <summary>
        /// Setting the DataContext to the shared settings model makes the XAML bindings read and
        /// write LFDSettingsModel.Current. That includes the ControlValue bindings that
        /// FineTuner.update pushes back with UpdateSource.
        /// </summary>
        public MoreFineTune()
        {
            this.InitializeComponent();
            this.DataContext = LFDSettingsModel.Current;
        }
        #endregion

        #region UI events

        /// <summary>
        /// Sets the slider ranges before the user can act on them, because the linked-offset logic
        /// below clamps against each slider's Minimum and Maximum. In percentage mode all three
        /// sliders run from 0 to 100; otherwise each channel uses the monitor's own
        /// MinManualCalibration and MaxManualCalibration values for R, G and B.
        /// </summary>
        private void MoreFineTuneWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
            {
                // Change the From and To values of slider control
                this.sldrROffset.Minimum = 0;
                this.sldrGOffset.Minimum = 0;
                this.sldrBOffset.Minimum = 0;

                this.sldrROffset.Maximum = HUNDRED;
                this.sldrGOffset.Maximum = HUNDRED;
                this.sldrBOffset.Maximum = HUNDRED;
            }
            else
            {
                // In absolute mode each channel can have different limits, so the three ranges are
                // set one by one from the picture settings.
                MonitorInfoModel currentMonitor = LFDSettingsModel.Current.DisplayMonitor;

                this.sldrROffset.Minimum = currentMonitor.PictureSettingsObj.MinManualCalibrationR;
                this.sldrGOffset.Minimum = currentMonitor.PictureSettingsObj.MinManualCalibrationG;
                this.sldrBOffset.Minimum = currentMonitor.PictureSettingsObj.MinManualCalibrationB;

                this.sldrROffset.Maximum = currentMonitor.PictureSettingsObj.MaxManualCalibrationR;
                this.sldrGOffset.Maximum = currentMonitor.PictureSettingsObj.MaxManualCalibrationG;
                this.sldrBOffset.Maximum = currentMonitor.PictureSettingsObj.MaxManualCalibrationB;
            }

            // The remove button is enabled only when an earlier successful update, in this window
            // or an earlier one, set the static flag.
            if (MoreFineTune.RGBOffSetChanged)
            {
                rvmAdjBtn.IsEnabled = true;
            }
            else
            {
                rvmAdjBtn.IsEnabled = false;
            }
        }
        

        /// <summary>
        /// Starts the removal on a fresh FineTuner; that FineTuner disables the dialog until its
        /// worker completes.
        /// </summary>
        private void RemoveAdjustment_Click(object sender, RoutedEventArgs e)
        {
            FineTuner fineTuneObj = new FineTuner(this);
            fineTuneObj.removeAdjustment();
        }

        /// <summary>
        /// Requests focus for the grid when the user clicks the window, so that no spinner text box
        /// or arrow button keeps focus. IsCurrentControlFocussed relies on that focus to decide
        /// which slider the user is driving.
        /// </summary>
        private void MoreFineTune_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.MoreFineTuneGrid.Focus();
        }

        /// <summary>
        /// Reports whether the user is working this SpinnerWithSlider: its text box or one of its
        /// up/down buttons has keyboard focus, or the mouse is over its slider. The change handlers
        /// use it to ignore change events on sliders whose values are set from code, such as the
        /// siblings moved by the linked-offset logic.
        /// </summary>
        private static bool IsCurrentControlFocussed(SpinnerWithSlider currentSlider)
        {
            bool status = false;

            if ((currentSlider.spinnerText.IsFocused) ||
                (currentSlider.rbKeyUp.IsFocused) ||
                (currentSlider.rbKeyDown.IsFocused) ||
                (currentSlider.slider.IsMouseOver))
            {
                 status = true;
            }

            return status;
        }

        /// <summary>
        /// Sets BRaiseEventOnChange on all three sliders at once. The change handlers clear it
        /// before they touch any slider and set it again when they are done.
        /// </summary>
        private void SetChangeEventSliderFlag(bool value)
        {
            this.sldrROffset.BRaiseEventOnChange = value;
            this.sldrGOffset.BRaiseEventOnChange = value;
            this.sldrBOffset.BRaiseEventOnChange = value;
        }

        /// <summary>
        /// Handles a change of the red slider. If the args are SliderValueChangedEventArgs with
        /// Valuechange set, only the on-screen G and B values move by the same amount, through
        /// ROffsetSliderChange. Any other change event, including args of another type, commits the
        /// red offset (and, when linked, G and B) through a new FineTuner. Exceptions are logged
        /// and swallowed, so the flag reset after the try block still runs.
        /// </summary>
        private void ROffsetChanged(object sender, EventArgs e)
        {
            if(IsCurrentControlFocussed(this.sldrROffset))
            {
                SetChangeEventSliderFlag(false);

                try
                {
                    SliderValueChangedEventArgs slRoffsetChanged = e as SliderValueChangedEventArgs;
                    if (slRoffsetChanged != null && slRoffsetChanged.Valuechange)
                    {

                        ROffsetSliderChange(slRoffsetChanged.NewValue, slRoffsetChanged.OldValue);
                    }
                    else
                    {
                        // A new FineTuner is made for each commit, so its worker carries only this
                        // call's handlers.
                        FineTuner fineTuneObj = new FineTuner(this);
                        fineTuneObj.update(DorveTra.Common.SLIDERTYPE.ROFFSET);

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
        /// Same flow as ROffsetChanged, for the green slider, using GOffsetSliderChange and
        /// SLIDERTYPE.GOFFSET.
        /// </summary>
        private void GOffsetChanged(object sender, EventArgs e)
        {
            if(IsCurrentControlFocussed(this.sldrGOffset))
            {
                SetChangeEventSliderFlag(false);

                try
                {
                    SliderValueChangedEventArgs slGoffsetChanged = e as SliderValueChangedEventArgs;
                    if (slGoffsetChanged != null && slGoffsetChanged.Valuechange)
                    {

                        GOffsetSliderChange(slGoffsetChanged.NewValue, slGoffsetChanged.OldValue);
                    }
                    else
                    {
                        FineTuner fineTuneObj = new FineTuner(this);
                        fineTuneObj.update(DorveTra.Common.SLIDERTYPE.GOFFSET);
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
        /// Same flow as ROffsetChanged, for the blue slider, using BOffsetSliderChange and
        /// SLIDERTYPE.BOFFSET.
        /// </summary>
        private void BOffsetChanged(object sender, EventArgs e)
        {
            if(IsCurrentControlFocussed(this.sldrBOffset))
            {
                SetChangeEventSliderFlag(false);

                try
                {
                    SliderValueChangedEventArgs slBoffsetChanged = e as SliderValueChangedEventArgs;
                    if (slBoffsetChanged != null && slBoffsetChanged.Valuechange)
                    {

                        BOffsetSliderChange(slBoffsetChanged.NewValue, slBoffsetChanged.OldValue);
                    }
                    else
                    {
                        FineTuner fineTuneObj = new FineTuner(this);
                        fineTuneObj.update(DorveTra.Common.SLIDERTYPE.BOFFSET);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                SetChangeEventSliderFlag(true);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// When the offsets are linked, moves G and B by the same delta the red slider just moved
        /// (new minus old); when they are not linked it does nothing. If both siblings stay inside
        /// their limits, they simply take the delta. Otherwise all three are shifted back by
        /// exceedValue, which is the overshoot of the larger sibling past red's Maximum (or, when
        /// lowering, the smaller sibling past red's Minimum). Their text boxes are then refreshed.
        /// </summary>
        private void ROffsetSliderChange(double newValue, double oldValue)
        {
            LFDSettingsModel model = LFDSettingsModel.Current;

            double diff = newValue - oldValue;

            if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink)
            {
                if (diff > 0)
                {
                    // The plain shift is used only if both G and B, after adding the delta, stay
                    // at or under their own Maximum.
                    if ((this.sldrGOffset.ControlValue + diff <= this.sldrGOffset.Maximum) &&
                        (this.sldrBOffset.ControlValue + diff <= this.sldrBOffset.Maximum))
                    {
                        this.sldrGOffset.ControlValue += diff;
                        this.sldrBOffset.ControlValue += diff;
                    }
                    else
                    {
                        // Example: red Maximum 100, G at 95, B at 90, and red moved from 50 to 60,
                        // so diff is 10. G would reach 105, so max is 105 and exceedValue is 5.
                        // That gives R 55, G 100 and B 95, a shared net shift of 5.
                        double max = Math.Max(this.sldrGOffset.ControlValue + diff, this.sldrBOffset.ControlValue + diff);
                        double exceedValue = max - this.sldrROffset.Maximum;

                        // Red is rebuilt from oldValue, not from its current value, so it ends at
                        // the old position plus only the part of the move that fits. Its
                        // slider.Value is reset too, because red is the slider the user moved.
                        this.sldrROffset.ControlValue = oldValue + diff - exceedValue;
                        this.sldrROffset.spinnerText.Text = this.sldrROffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        this.sldrROffset.slider.Value = this.sldrROffset.ControlValue;

                        this.sldrGOffset.ControlValue = this.sldrGOffset.ControlValue + diff - exceedValue;
                        this.sldrGOffset.spinnerText.Text = this.sldrGOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

                        this.sldrBOffset.ControlValue = this.sldrBOffset.ControlValue + diff - exceedValue;
                        this.sldrBOffset.spinnerText.Text = this.sldrBOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }

                }
                else
                {
                    if ((this.sldrGOffset.ControlValue + diff >= this.sldrGOffset.Minimum) &&
                        (this.sldrBOffset.ControlValue + diff >= this.sldrBOffset.Minimum))
                    {
                        this.sldrGOffset.ControlValue += diff;
                        this.sldrBOffset.ControlValue += diff;
                    }
                    else
                    {
                        // Example: red Minimum 0, G at 5, B at 20, and red moved from 30 to 20, so
                        // diff is -10. G would reach -5, so min is -5 and exceedValue is -5. That
                        // gives R 25, G 0 and B 15, a shared net shift of -5.
                        double min = Math.Min(this.sldrGOffset.ControlValue + diff, this.sldrBOffset.ControlValue + diff);
                        double exceedValue = min - this.sldrROffset.Minimum;


                        this.sldrROffset.ControlValue = oldValue + diff - exceedValue;
                        this.sldrROffset.spinnerText.Text = this.sldrROffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        this.sldrROffset.slider.Value = this.sldrROffset.ControlValue;

                        this.sldrGOffset.ControlValue = this.sldrGOffset.ControlValue + diff - exceedValue;
                        this.sldrGOffset.spinnerText.Text = this.sldrGOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

                        this.sldrBOffset.ControlValue = this.sldrBOffset.ControlValue + diff - exceedValue;
                        this.sldrBOffset.spinnerText.Text = this.sldrBOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
            }
        }


        /// <summary>
        /// Green counterpart of ROffsetSliderChange. With the link on, R and B follow the green
        /// delta. When either would cross its limit, all three are shifted by the overshoot
        /// measured against the green slider's Maximum or Minimum. Green is rebuilt from oldValue
        /// and its slider.Value is reset.
        /// </summary>
        private void GOffsetSliderChange(double newValue, double oldValue)
        {
            LFDSettingsModel model = LFDSettingsModel.Current;

            double diff = newValue - oldValue;

            if ((model.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink))
            {
                if (diff > 0)
                {
                    if ((this.sldrROffset.ControlValue + diff <= this.sldrROffset.Maximum) &&
                        (this.sldrBOffset.ControlValue + diff <= this.sldrBOffset.Maximum))
                    {
                        this.sldrROffset.ControlValue += diff;
                        this.sldrBOffset.ControlValue += diff;
                    }
                    else
                    {
                        double max = Math.Max(this.sldrROffset.ControlValue + diff, this.sldrBOffset.ControlValue + diff);
                        double exceedValue = max - this.sldrGOffset.Maximum;

                        this.sldrROffset.ControlValue = this.sldrROffset.ControlValue + diff - exceedValue;
                        this.sldrROffset.spinnerText.Text = this.sldrROffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

                        this.sldrGOffset.ControlValue = oldValue + diff - exceedValue;
                        this.sldrGOffset.spinnerText.Text = this.sldrGOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        this.sldrGOffset.slider.Value = this.sldrGOffset.ControlValue;

                        this.sldrBOffset.ControlValue = this.sldrBOffset.ControlValue + diff - exceedValue;
                        this.sldrBOffset.spinnerText.Text = this.sldrBOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
                else
                {
                    if ((this.sldrROffset.ControlValue + diff >= this.sldrROffset.Minimum) &&
                        (this.sldrBOffset.ControlValue + diff >= this.sldrBOffset.Minimum))
                    {
                        this.sldrROffset.ControlValue += diff;
                        this.sldrBOffset.ControlValue += diff;
                    }
                    else
                    {
                        double min = Math.Min(this.sldrROffset.ControlValue + diff, this.sldrBOffset.ControlValue + diff);
                        double exceedValue = min - this.sldrGOffset.Minimum;

                        this.sldrROffset.ControlValue = this.sldrROffset.ControlValue + diff - exceedValue;
                        this.sldrROffset.spinnerText.Text = this.sldrROffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

                        this.sldrGOffset.ControlValue = oldValue + diff - exceedValue;
                        this.sldrGOffset.spinnerText.Text = this.sldrGOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        this.sldrGOffset.slider.Value = this.sldrGOffset.ControlValue;

                        this.sldrBOffset.ControlValue = this.sldrBOffset.ControlValue + diff - exceedValue;
                        this.sldrBOffset.spinnerText.Text = this.sldrBOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
            }

        }

        /// <summary>
        /// Blue counterpart of ROffsetSliderChange. With the link on, G and R follow the blue
        /// delta. When either would cross its limit, all three are shifted by the overshoot
        /// measured against the blue slider's Maximum or Minimum. Blue is rebuilt from oldValue and
        /// its slider.Value is reset.
        /// </summary>
        private void BOffsetSliderChange(double newValue, double oldValue)
        {
            LFDSettingsModel model = LFDSettingsModel.Current;

            double diff = newValue - oldValue;

            if (model.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink)
            {
                if (diff > 0)
                {
                    if ((this.sldrGOffset.ControlValue + diff <= this.sldrGOffset.Maximum) &&
                        (this.sldrROffset.ControlValue + diff <= this.sldrROffset.Maximum))
                    {
                        this.sldrGOffset.ControlValue += diff;
                        this.sldrROffset.ControlValue += diff;
                    }
                    else
                    {
                        double max = Math.Max(this.sldrGOffset.ControlValue + diff, this.sldrROffset.ControlValue + diff);
                        double exceedValue = max - this.sldrBOffset.Maximum;

                        this.sldrROffset.ControlValue = this.sldrROffset.ControlValue + diff - exceedValue;
                        this.sldrROffset.spinnerText.Text = this.sldrROffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

                        this.sldrGOffset.ControlValue = this.sldrGOffset.ControlValue + diff - exceedValue;
                        this.sldrGOffset.spinnerText.Text = this.sldrGOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

                        this.sldrBOffset.ControlValue = oldValue + diff - exceedValue;
                        this.sldrBOffset.spinnerText.Text = this.sldrBOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        this.sldrBOffset.slider.Value = this.sldrBOffset.ControlValue;
                    }
                }
                else
                {
                    if ((this.sldrGOffset.ControlValue + diff >= this.sldrGOffset.Minimum) &&
                        (this.sldrROffset.ControlValue + diff >= this.sldrROffset.Minimum))
                    {
                        this.sldrGOffset.ControlValue += diff;
                        this.sldrROffset.ControlValue += diff;
                    }
                    else
                    {
                        double min = Math.Min(this.sldrGOffset.ControlValue + diff, this.sldrROffset.ControlValue + diff);
                        double exceedValue = min - this.sldrBOffset.Minimum;

                        this.sldrROffset.ControlValue = this.sldrROffset.ControlValue + diff - exceedValue;
                        this.sldrROffset.spinnerText.Text = this.sldrROffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

                        this.sldrGOffset.ControlValue = this.sldrGOffset.ControlValue + diff - exceedValue;
                        this.sldrGOffset.spinnerText.Text = this.sldrGOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);

                        this.sldrBOffset.ControlValue = oldValue + diff - exceedValue;
                        this.sldrBOffset.spinnerText.Text = this.sldrBOffset.ControlValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        this.sldrBOffset.slider.Value = this.sldrBOffset.ControlValue;
                    }
                }
            }

        }

        #endregion

        /// <summary>
        /// Carries out one device operation for the dialog on a private BackgroundWorker.
        /// removeAdjustment or update attaches its DoWork and RunWorkerCompleted handlers to this
        /// worker, so each instance is made for a single call, as the dialog's handlers do. The
        /// work runs off the UI thread. The completed handlers change the dialog and model, relying
        /// on RunWorkerCompleted being raised back on the UI thread that started the worker.
        /// </summary>
        private class FineTuner
        {
            /// <summary>
            /// The window whose sliders, cursor, enabled state and rvmAdjBtn the worker handlers
            /// read and change.
            /// </summary>
            private readonly MoreFineTune moreFineTuneDialog;
            private readonly BackgroundWorker _backgroundWorker;

            public FineTuner(MoreFineTune fineTuneDialog)
            {
                this.moreFineTuneDialog = fineTuneDialog;
                this._backgroundWorker = new BackgroundWorker();
            }

            /// <summary>
            /// Disables the whole dialog and shows the wait cursor before starting, so no slider
            /// can change while the removal runs; the completed handler undoes both.
            /// </summary>
            public void removeAdjustment()
            {
                _backgroundWorker.DoWork += new DoWorkEventHandler(moreFineTuneBackgroundWorker_RemoveAdjustment);
                _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(moreFineTuneBackgroundWorker_RemoveAdjustmentCompleted);

                this.setWaitCursor(true);
                this.moreFineTuneDialog.IsEnabled = false;
                _backgroundWorker.RunWorkerAsync();
            }

            /// <summary>
            /// Runs on the worker thread. Looks up the selected monitor and clears its RGB offset
            /// data through the wrapper, but only when the lookup succeeds and yields a monitor.
            /// ACM-type monitors use the NUC call and all others the NonNUC call, both keyed by
            /// VideoWallDataIndex. With no valid selection, nothing is sent.
            /// </summary>
            public void moreFineTuneBackgroundWorker_RemoveAdjustment(object sender, DoWorkEventArgs e)
            {
                ACMWorkflowCLIWrapper.WorkflowCLIWrapper aCMWorkflowCLIWrapper = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
                MonitorInfoModel selectedMon = null;
                // GetSelectedMonitor fills selectedMon through ref and returns whether the
                // selection is valid; both results are checked before the wrapper is called.
                bool hasValidMonitorSelection = DorveTra.ViewModel.FineTune.FineTuneModel.GetSelectedMonitor(ref selectedMon);

                if (hasValidMonitorSelection == true)
                {
                    if (selectedMon != null)
                    {
                        if (selectedMon.MonitorType == MonitorTypeEnum.ACM)
                        {
                            aCMWorkflowCLIWrapper.RemoveAdjustmentRGBOffsetDataNUC(selectedMon.VideoWallDataIndex);
                        }
                        else
                        {
                            aCMWorkflowCLIWrapper.RemoveAdjustmentRGBOffsetDataNonNUC(selectedMon.VideoWallDataIndex);
                        }
                    }
                }
            }

            /// <summary>
            /// Runs after the removal work and restores the cursor and enables the dialog first.
            /// Then, if a monitor is still selected, it reloads the fine-tune data with
            /// GetPreviousLFDFineTuneData(true), clears the static flag and disables the remove
            /// button until the next successful update.
            /// </summary>
            private void moreFineTuneBackgroundWorker_RemoveAdjustmentCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                this.setWaitCursor(false);
                this.moreFineTuneDialog.IsEnabled = true;


                MonitorInfoModel selectedMon = null;
                LFDSettingsModel model = LFDSettingsModel.Current;
                bool hasValidMonitorSelection = DorveTra.ViewModel.FineTune.FineTuneModel.GetSelectedMonitor(ref selectedMon);

                if (hasValidMonitorSelection == true)
                {
                    if (selectedMon != null)
                    {
                        model.DisplayMonitor.FineTuneObj.GetPreviousLFDFineTuneData(true);
                        MoreFineTune.RGBOffSetChanged = false;
                        this.moreFineTuneDialog.rvmAdjBtn.IsEnabled = false;
                    }
                }
            }

            /// <summary>
            /// Commits slider values to the model and, if the moved channel really changed, sends
            /// them to the display in the background. UpdateSource pushes each slider's
            /// ControlValue into its binding source. In linked mode all three are pushed, because
            /// the SliderChange helpers moved the siblings on screen; otherwise only the moved one
            /// is pushed. This must run before hasFineTuneValueChanged, which reads the model.
            /// </summary>
            public void update(DorveTra.Common.SLIDERTYPE sliderType)
            {
                _backgroundWorker.DoWork += new DoWorkEventHandler(moreFineTuneBackgroundWorker_Update);
                _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(moreFineTuneBackgroundWorker_UpdateCompleted);
                
                LFDSettingsModel settingsModel = LFDSettingsModel.Current;
                switch (sliderType)
                {
                    case DorveTra.Common.SLIDERTYPE.ROFFSET:

                        if (settingsModel.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink)
                        {
                            // The moved channel is pushed first and the others follow, the same
                            // order moreFineTuneBackgroundWorker_Update uses to send them.
                            this.moreFineTuneDialog.sldrROffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                            this.moreFineTuneDialog.sldrGOffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                            this.moreFineTuneDialog.sldrBOffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                        }
                        else
                        {
                            this.moreFineTuneDialog.sldrROffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                        }

                        break;

                    case DorveTra.Common.SLIDERTYPE.GOFFSET:
                        if (settingsModel.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink)
                        {
                            this.moreFineTuneDialog.sldrGOffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                            this.moreFineTuneDialog.sldrROffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                            this.moreFineTuneDialog.sldrBOffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                        }
                        else
                        {
                            this.moreFineTuneDialog.sldrGOffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                        }
                        break;

                    case DorveTra.Common.SLIDERTYPE.BOFFSET:
                        if (settingsModel.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink)
                        {
                            this.moreFineTuneDialog.sldrBOffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                            this.moreFineTuneDialog.sldrROffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                            this.moreFineTuneDialog.sldrGOffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                        }
                        else
                        {
                            this.moreFineTuneDialog.sldrBOffset.GetBindingExpression(SpinnerWithSlider.ControlValueProperty).UpdateSource();
                        }
                        break;

                }
                
                // Only the moved channel is compared with its Prev value. When it is unchanged,
                // the worker never starts, and the dialog stays enabled with the normal cursor.
                bool changed = hasFineTuneValueChanged(sliderType);
                if (changed)
                {
                    this.setWaitCursor(true);
                    this.moreFineTuneDialog.IsEnabled = false;
                    
                    // The slider type is passed as the worker argument and read back from
                    // e.Argument in moreFineTuneBackgroundWorker_Update.
                    _backgroundWorker.RunWorkerAsync(sliderType);
                }
            }

            /// <summary>
            /// Returns false only when the model's offset for the given channel equals its stored
            /// Prev value; any slider type not listed counts as changed.
            /// </summary>
            private static bool hasFineTuneValueChanged(DorveTra.Common.SLIDERTYPE sliderType)
            {
                bool changed = true;
                LFDSettingsModel settingsModel = LFDSettingsModel.Current;

                switch (sliderType)
                {
                    case DorveTra.Common.SLIDERTYPE.ROFFSET:
                        if (settingsModel.DisplayMonitor.FineTuneObj.ROffset == settingsModel.DisplayMonitor.FineTuneObj.ROffsetPrev)
                        {
                            changed = false;
                        }
                        break;

                    case DorveTra.Common.SLIDERTYPE.GOFFSET:
                        if (settingsModel.DisplayMonitor.FineTuneObj.GOffset == settingsModel.DisplayMonitor.FineTuneObj.GOffsetPrev)
                        {
                            changed = false;
                        }
                        break;

                    case DorveTra.Common.SLIDERTYPE.BOFFSET:
                        if (settingsModel.DisplayMonitor.FineTuneObj.BOffset == settingsModel.DisplayMonitor.FineTuneObj.BOffsetPrev)
                        {
                            changed = false;
                        }
                        break;
                }

                return changed;
            }

            /// <summary>
            /// Runs on the worker thread and sends offsets to the display. In linked mode the moved
            /// channel is sent first and the other two follow, each only if the previous call did
            /// not return FineTuneErrValue, so one failure stops the rest. e.Result holds the last
            /// result, which is FineTuneErrValue if any call failed or if the slider type matched
            /// no case.
            /// </summary>
            public void moreFineTuneBackgroundWorker_Update(object sender, DoWorkEventArgs e)
            {
              
                DorveTra.Common.SLIDERTYPE sliderType = (DorveTra.Common.SLIDERTYPE)e.Argument;
                LFDSettingsModel settingsModel = LFDSettingsModel.Current;

                int err = DorveTra.Common.NumericConstants.FineTuneErrValue;

                switch (sliderType)
                {
                    case DorveTra.Common.SLIDERTYPE.ROFFSET:

                        if (settingsModel.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink)
                        {
                            // A failed red write leaves err at FineTuneErrValue, so both checks
                            // below are false and G and B are not sent.
                            err = redOffsetChange();

                            if (err != DorveTra.Common.NumericConstants.FineTuneErrValue)
                            {
                                err = greenOffsetChange();
                            }

                            if (err != DorveTra.Common.NumericConstants.FineTuneErrValue)
                            {
                                err = blueOffsetChange();
                            }
                        }
                        else
                        {
                            err = redOffsetChange();
                        }
                        break;

                    case DorveTra.Common.SLIDERTYPE.GOFFSET:

                        if (settingsModel.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink)
                        {
                            err = greenOffsetChange();

                            if (err != DorveTra.Common.NumericConstants.FineTuneErrValue)
                            {
                                err = redOffsetChange();
                            }
                            if (err != DorveTra.Common.NumericConstants.FineTuneErrValue)
                            {
                                err = blueOffsetChange();
                            }
                        }
                        else
                        {
                            err = greenOffsetChange();
                        }
                        break;

                    case DorveTra.Common.SLIDERTYPE.BOFFSET:
                        if (settingsModel.DisplayMonitor.FineTuneObj.IsCheckFineRGBOffsetLink)
                        {
                            err = blueOffsetChange();
                            if (err != DorveTra.Common.NumericConstants.FineTuneErrValue)
                            {
                                err = redOffsetChange();
                            }
                            if (err != DorveTra.Common.NumericConstants.FineTuneErrValue)
                            {
                                err = greenOffsetChange();
                            }
                        }
                        else
                        {
                            err = blueOffsetChange();
                        }
                        break;
                }

                e.Result = err;
            }

            /// <summary>
            /// Reading e.Result when the work threw would rethrow, so an exception is mapped
            /// straight to FineTuneErrValue. On error, the model's offsets are rolled back with
            /// RestorePrevData. On success, the monitor is marked FineTuned, its current data is
            /// backed up with BackUpData, the static flag is set and the remove button is enabled.
            /// Cursor and enabled state are restored either way.
            /// </summary>
            private void moreFineTuneBackgroundWorker_UpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                int err = (e.Error == null) ? (int)e.Result : DorveTra.Common.NumericConstants.FineTuneErrValue;
                
                LFDSettingsModel model = LFDSettingsModel.Current;
                if (err == DorveTra.Common.NumericConstants.FineTuneErrValue)
                {
                    model.DisplayMonitor.FineTuneObj.RestorePrevData();
                }
                else
                {
                    model.DisplayMonitor.MonitorStatus = Status.FineTuned;
                    model.DisplayMonitor.FineTuneObj.BackUpData();
                    MoreFineTune.RGBOffSetChanged = true;
                    this.moreFineTuneDialog.rvmAdjBtn.IsEnabled = true;
                }
              
                this.setWaitCursor(false);
                this.moreFineTuneDialog.IsEnabled = true;
                
            }

            /// <summary>
            /// Sends the red offset to the display and returns the value the wrapper leaves in err.
            /// Nothing is sent, and FineTuneErrValue comes back, unless a display monitor exists,
            /// exactly one monitor is selected and it is not NotConnected. In percentage mode the
            /// model value is converted with CalculateValueFromPercentage over the red calibration
            /// range and truncated to Int32; otherwise it is cast to int. The last argument is true
            /// only for series name "GENOA", and is false for IsFutureMarsModel monitors in
            /// absolute mode.
            /// </summary>
            private static int redOffsetChange()
            {                   
                int err = DorveTra.Common.NumericConstants.FineTuneErrValue;

                LFDSettingsModel model = LFDSettingsModel.Current;

                if ((model.DisplayMonitor != null) &&
                    (model.SelectedMonitorCount == 1) &&
                    (model.DisplayMonitor.MonitorStatus != Status.NotConnected))
                {
                    WorkflowCLIWrapper aCMWorkflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                  
                    if (model.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
                    {
                        Int32 ROffsetValue = (Int32)MathHelpers.CalculateValueFromPercentage(model.DisplayMonitor.FineTuneObj.ROffset, 
                                                                                             model.DisplayMonitor.PictureSettingsObj.MinManualCalibrationR, 
                                                                                             model.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationR);
                        // err is passed by ref, so it keeps its starting FineTuneErrValue unless
                        // the wrapper writes a new value. Red passes 6 as the second argument,
                        // green 7 and blue 8.
                        aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 6, ROffsetValue, ref err, false, model.DisplayMonitor.SeriesName == "GENOA");

                        Logger.Log("R offset change in percent: R:" + ROffsetValue
                                        + ", Updated R:" + err
                                        + ",Series:" + model.DisplayMonitor.SeriesName, LoggingType.Info);
                    }
                    else
                    {
                        if(model.DisplayMonitor.IsFutureMarsModel)
                        {
                           aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 6, (int)model.DisplayMonitor.FineTuneObj.ROffset, ref err,false,false);
                        
                        }
                    else
                        {
                        aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 6, (int)model.DisplayMonitor.FineTuneObj.ROffset, ref err,false,model.DisplayMonitor.SeriesName=="GENOA");
                        Logger.Log("R offset change: R:" + (int)model.DisplayMonitor.FineTuneObj.ROffset
                                                            + ", Updated R:" + err
                                                            + ",Series:" + model.DisplayMonitor.SeriesName, LoggingType.Info);
                        }
                    }
                }
                return err;
            }

            /// <summary>
            /// Green counterpart of redOffsetChange, with the same preconditions and the same
            /// percentage conversion over the green calibration range. It passes 7 to the wrapper
            /// and writes no log entry.
            /// </summary>
            private static int greenOffsetChange()
            {
                int err = DorveTra.Common.NumericConstants.FineTuneErrValue;

                LFDSettingsModel model = LFDSettingsModel.Current;

                if ((model.DisplayMonitor != null) &&
                    (model.SelectedMonitorCount == 1) &&
                    (model.DisplayMonitor.MonitorStatus != Status.NotConnected))
                {
                    WorkflowCLIWrapper aCMWorkflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                    
                    if (model.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
                    {
                        Int32 GOffsetValue = (Int32)MathHelpers.CalculateValueFromPercentage(model.DisplayMonitor.FineTuneObj.GOffset, 
                                                                                             model.DisplayMonitor.PictureSettingsObj.MinManualCalibrationG, 
                                                                                             model.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationG);
                        aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 7, GOffsetValue, ref err, false, model.DisplayMonitor.SeriesName == "GENOA");
                    }
                    else
                    {
                        if(model.DisplayMonitor.IsFutureMarsModel)
                        {
                            aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 7, (int)model.DisplayMonitor.FineTuneObj.GOffset, ref err,false,false);
                        
                        }
                        else
                        {
                         aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 7, (int)model.DisplayMonitor.FineTuneObj.GOffset, ref err,false,model.DisplayMonitor.SeriesName=="GENOA");
                        }
                    }
                    
                }
                return err;
            }

            /// <summary>
            /// Blue counterpart of redOffsetChange, with the same preconditions and the same
            /// percentage conversion over the blue calibration range. It passes 8 to the wrapper
            /// and writes no log entry.
            /// </summary>
            private static int blueOffsetChange()
            {
                int err = DorveTra.Common.NumericConstants.FineTuneErrValue;
            
                LFDSettingsModel model = LFDSettingsModel.Current;

                if ((model.DisplayMonitor != null) &&
                    (model.SelectedMonitorCount == 1) &&
                    (model.DisplayMonitor.MonitorStatus != Status.NotConnected))
                {
                    WorkflowCLIWrapper aCMWorkflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                    
                    if (model.DisplayMonitor.FineTuneObj.FTMeasurementBy == FineTuneMeasurementBy.Percentage)
                    {
                        Int32 BOffsetValue = (Int32)MathHelpers.CalculateValueFromPercentage(model.DisplayMonitor.FineTuneObj.BOffset, 
                                                                                             model.DisplayMonitor.PictureSettingsObj.MinManualCalibrationB, 
                                                                                             model.DisplayMonitor.PictureSettingsObj.MaxManualCalibrationB);
                        aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 8, BOffsetValue, ref err, false, model.DisplayMonitor.SeriesName == "GENOA");
                    }
                    else
                    {
                        if(model.DisplayMonitor.IsFutureMarsModel)
                        {
                            aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 8, (int)model.DisplayMonitor.FineTuneObj.BOffset, ref err,false,false);
                        
                        }
                        else
                        {
                        aCMWorkflowCLIWrapper.HandleFineTuneSliders(false, 8, (int)model.DisplayMonitor.FineTuneObj.BOffset, ref err,false,model.DisplayMonitor.SeriesName=="GENOA");
                        }
                    }
                    
                }
                return err;
            }
            
            /// <summary>
            /// Switches the whole dialog between the wait cursor and the arrow; it is called with
            /// true before each worker starts and with false in each completed handler.
            /// </summary>
            private void setWaitCursor(bool bWaitCursor)
            {
                if (bWaitCursor == true)
                {
                    this.moreFineTuneDialog.Cursor = Cursors.Wait;
                }
                else
                {
                    this.moreFineTuneDialog.Cursor = Cursors.Arrow;
                }
            
            }
        }
    }
}
