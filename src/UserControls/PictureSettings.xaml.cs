/*
 * Code-behind for the picture settings panel: its handlers copy the user's choices for white
 * balance, luminance, color temperature, chromaticity x/y, gamma or DICOM curve, uniformity matrix
 * and emulation source from the controls into the PictureSettingsObj of the displayed monitor and
 * of the monitors selected in LFDSettingsModel.Current. Many handlers end with
 * UpdateSourceProperties, which pushes every bound control value back to its source. Color
 * temperature and x/y are kept in step through WorkflowCLIWrapper conversions. The xChangeVal,
 * yChangeVal and StdIllumChanged flags on the displayed monitor's settings decide which way a
 * change flows. The static ctChangeVal flag records that the target color temperature has moved
 * away from the one used for the max-luminance measurement; Apply All reads it before switching to
 * the calibration tab, and a new measurement clears it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;

using System.Linq;
using DorveTra.Common;
using DorveTra.CommonControls;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using System.Collections.Generic;
using DorveTra.ViewModel.Monitors;
using DorveTra.Calibration;
using DorveTra.ViewModel.Calibration;
using DorveTra.ViewModel.PictureSettings;
using Monitors = DorveTra.ViewModel.Monitors;


using System.Runtime.Remoting;
using ACMWorkflowCLIWrapper;
using System.Windows.Media.Effects;
using System.Windows.Threading;

using System.Xml.Serialization;
using System.Xml.Linq;
using System.Windows.Resources;

namespace DorveTra.UserControls
{
    public partial class PictureSettings : UserControl
    {
        /// <summary>
        /// Shared by every instance of the panel. It is set when the chosen color temperature
        /// differs from CalibrationModel.MaxLuminanceTargetCT while monitors are selected, or when
        /// x/y or the standard-value combo drive the change. CheckMaxLuminanceCondition reads it,
        /// and measurementBtnClick clears it.
        /// </summary>
        private static bool ctChangeVal = false;

        /// <summary>
        /// Set to the most recently constructed panel. Grid_Loaded hands it to
        /// UpdatePictureSettingCtrls, so it must be assigned before the grid loads.
        /// </summary>
        public static PictureSettings Instance { get; private set; }
        public PictureSettings()
        {

            // The data context is set right after the XAML is built, so the bindings that
            // UpdateSourceProperties later forces already point at the shared settings model.
            InitializeComponent();
            RefreshDataContext();
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            // All three flags start cleared, so the first color-temperature slider event may write
            // X and Y and take the combo-reset path instead of the standard-illuminant lookup.
            monitor.PictureSettingsObj.xChangeVal = false;
            monitor.PictureSettingsObj.yChangeVal = false;
            monitor.PictureSettingsObj.StdIllumChanged = false;
            Instance = this;

        }
        public void RefreshDataContext()
        {
            // Points every binding at the single shared LFDSettingsModel.Current, not at a
            // per-panel copy. Calling this again after the model is replaced rebinds the whole
            // panel.
            this.DataContext = LFDSettingsModel.Current;
        }



        private static void ShowSetingsApplied()
        {
            
            // The cast requires the application's main window to be a MainWindow. Selecting its
            // calibration tab is how an applied setting is shown to the user.
            MainWindow window = (MainWindow)Application.Current.MainWindow;
            window.tabHeaderCalibration.IsSelected = true;
        }

        /// <summary>
        /// Returns false only in one case: white balance is set to Use, luminance is set to max
        /// possible matching, a max-luminance value other than int.MaxValue is stored, and the
        /// target color temperature differs from the measured one after ctChangeVal was raised. In
        /// every other case it returns true, and when the first three conditions hold it also
        /// copies the measured maximum into TargetLuminance.
        /// </summary>
        public static bool CheckMaxLuminanceCondition()
        {
            bool shouldCalibrate = true;
            LFDSettingsModel settings = LFDSettingsModel.Current;

            Monitors.MonitorInfoModel model = settings.DisplayMonitor;
         
            // When MaxLuminanceSupportedOnAll still equals int.MaxValue the whole block is
            // skipped, so TargetLuminance is left alone and true is returned.
            if (model.PictureSettingsObj.WBSelection == WhiteBalanceOption.Use
                   && settings.LuminanceSelection == LuminanceOption.MaxPossibleMatching
                   && ViewModel.Calibration.CalibrationModel.MaxLuminanceSupportedOnAll != int.MaxValue
               )
            {
                // The temperatures match, so the stored maximum applies as measured and is copied
                // straight into the target.
                if (model.PictureSettingsObj.TargetColorTemperature == ViewModel.Calibration.CalibrationModel.MaxLuminanceTargetCT)
                    model.PictureSettingsObj.TargetLuminance =
                        ViewModel.Calibration.CalibrationModel.MaxLuminanceSupportedOnAll;
                else
                {
                    // The temperatures differ but no tracked change raised the flag, so the old
                    // measurement is still taken as valid.
                    if (ctChangeVal == false)
                    {
                        model.PictureSettingsObj.TargetLuminance =
                            ViewModel.Calibration.CalibrationModel.MaxLuminanceSupportedOnAll;
                    }
                    else
                    {
                        // Blocking here stops Apply All from switching tabs. The user has to run
                        // the measurement again, which also clears ctChangeVal.
                        shouldCalibrate = false;
                        ACMMessageBox.Show("The target Color temperature has changed. Please perform Max Possible Luminance measurement once again.", "Picture Settings");
                    }
                }
            }
            return shouldCalibrate;
        }

        private void ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            // Bound values are pushed first, so the connection test and the luminance check below
            // read the latest control state.
            UpdateSourceProperties();            
            
            // The test compares the number of NotConnected monitors with the total. An empty
            // collection gives 0 == 0, so it also shows the error.
            if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.MonitorStatus == Status.NotConnected) == LFDSettingsModel.Current.MonitorCollection.Count)
            {
                ACMMessageBox.Show("At least one monitor should be connected in order to apply the settings. Please verify the monitors and try again.",
                    "Error", ACMMessageBoxType.OK);
            }
            else
            {
               if(CheckMaxLuminanceCondition()) //Checks are required before applying
               { 
                    ShowSetingsApplied();
               }
            }
        }
        
        private void SpecificValueRadionButtonChecked(object sender, RoutedEventArgs e)
        {
            // Choosing a specific value moves the shared luminance option away from max possible
            // matching, which also turns off the CheckMaxLuminanceCondition branch.
            LFDSettingsModel.Current.LuminanceSelection = DorveTra.Common.LuminanceOption.SpecificValue;
            UpdateSourceProperties();
        }

        /// <summary>
        /// Runs when the color-temperature slider moves. It derives x/y from the new temperature,
        /// updates the standard-illuminant combo, copies the temperature to every selected monitor
        /// and sets ctChangeVal. Events whose sender is not a Slider are ignored.
        /// </summary>
        private void ColorTemperatureChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            if (monitor == null)
                return;

            if (!(sender is Slider))
                return;
           
            // Any manual color-temperature change drops max-possible matching and resets the
            // stored max luminance, so an earlier measurement is no longer used.
            LFDSettingsModel.Current.LuminanceSelection = DorveTra.Common.LuminanceOption.SpecificValue;
            CalibrationModel.ResetMaxLuminance();
            var moniService = WorkflowCLIWrapper.GetInstance();
            double targetx = 0.0;
            double targety = 0.0;
            // Example: with limits 3000 to 10000, a value of 6500 is passed to CT2XY. A value of
            // 11000 skips the conversion, so targetx and targety stay 0.0.
            double ct = (e.NewValue);
            if (ct >= monitor.PictureSettingsObj.MinColorTemperature && ct <= monitor.PictureSettingsObj.MaxColorTemperature)
            {
                moniService.CT2XY(ct, ref targetx, ref targety);
            }
            // XChanged and YChanged raise these flags while they write a new target temperature.
            // If that write reaches this handler, the x/y the user typed is not overwritten by the
            // converted value.
            if(monitor.PictureSettingsObj.xChangeVal == false && monitor.PictureSettingsObj.yChangeVal == false)
            {
                // A NaN from the conversion leaves the current X unchanged instead of storing NaN.
                if(!double.IsNaN(targetx))
                {
                    monitor.PictureSettingsObj.X = targetx;
                }
                if(!double.IsNaN(targety))
                {
                    monitor.PictureSettingsObj.Y = targety;
                }
            }
            
            if(monitor.PictureSettingsObj.StdIllumChanged == false)
            {
                // Index 0 of the standard-value combo is the entry used when no standard
                // temperature applies. With more than one monitor selected, each selected monitor
                // is also marked "Custom".
                comboBoxSelectStdValue.SelectedIndex = 0;
                if(LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected).Count() > 1)
                {
                    foreach (var monitorinfo in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                        monitorinfo.PictureSettingsObj.CIEStdIlluminantValue = "Custom";
                }
                
            }else
            {
                // When the change came through the standard-illuminant path, the combo is set to
                // match the temperature, truncated to an int.
                resetStdIlluminantValue((int)ct);
            }
            
            if(monitor.PictureSettingsObj.xChangeVal == false && monitor.PictureSettingsObj.yChangeVal == false)
            {
                monitor.PictureSettingsObj.TargetColorTemperature = (int)ct;
                if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) != 0)
                {
                    // The condition is true whenever the new temperature differs from
                    // MaxLuminanceTargetCT. Example: with 6500 stored and the slider at 7000,
                    // ctChangeVal becomes true; back at 6500 it becomes false.
                    if (CalibrationModel.MaxLuminanceTargetCT < (int)ct || CalibrationModel.MaxLuminanceTargetCT > (int)ct)
                    {
                        ctChangeVal = true;
                    }
                    else
                    {
                        ctChangeVal = false;
                    }
                }
            }
            else
            {
                // A change that comes from x/y editing always raises the flag when any monitor is
                // selected, even if the resulting temperature equals the measured one.
                if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
                {
                    ctChangeVal = false;
                }else
                {
                    ctChangeVal = true;
                }
            }

            // Every selected monitor receives the same truncated temperature, whatever its type.
            // The displayed monitor is written above even when it is not selected.
            foreach (Monitors.MonitorInfoModel model in LFDSettingsModel.Current.MonitorCollection)
            {
                if (model.IsMonitorSelected)
                {
                    model.PictureSettingsObj.TargetColorTemperature = (int)ct;
                }
            }
            
            UpdateSourceProperties();
        }

        /// <summary>
        /// Maps a temperature to a combo index. A match in StdColorTemperatures at position i
        /// selects i + 1, because index 0 is the non-standard entry. Example: for a list of 5000
        /// and 6500 and colorTemp 6500, IndexOf gives 1 and the combo selects 2. No match selects
        /// 0.
        /// </summary>
        public void resetStdIlluminantValue(int colorTemp)
        {
            if (LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.StdColorTemperatures.Contains(colorTemp))
            {
                int index = LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.StdColorTemperatures.IndexOf(colorTemp);
                comboBoxSelectStdValue.SelectedIndex = index + 1;
            }
            else
            {
                comboBoxSelectStdValue.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Takes the new x from the spinner and derives a temperature from the current x/y. It
        /// keeps the new x only when the derived temperature is 0, or lies strictly inside the
        /// monitor's color-temperature range.
        /// </summary>
        private void XChanged(object sender, ValueChangedEventArgs e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            if (monitor == null)
                return;
            if (!(sender is EditableSpinner))
                return;

            
            
            PictureSettingsModel pictureSettings = LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj;
            // Raised for the duration of the update, so a temperature change triggered below does
            // not overwrite X with a value converted back from the temperature.
            pictureSettings.xChangeVal = true;
            double oldV = pictureSettings.X;
            // The new value is stored before the conversion, because XY2CT reads X from the
            // settings object, not from the event.
            pictureSettings.X = Convert.ToDouble(e.NewValue, System.Globalization.CultureInfo.CurrentCulture);
            double computedCT = XY2CT(monitor, pictureSettings);
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even number.
            // Example: 6499.5 becomes 6500, and 6500.5 becomes 6500.
            int newct = Convert.ToInt32(computedCT, System.Globalization.CultureInfo.CurrentCulture);

            // A zero result means x/y fell outside the auto-calibration box or the conversion gave
            // NaN. In that case the new X is kept and the target temperature is not changed.
            if (newct != 0)
            {              
                if (newct >= pictureSettings.MinColorTemperature && newct <= pictureSettings.MaxColorTemperature)
                {
                    pictureSettings.TargetColorTemperature = newct;
                    comboBoxSelectStdValue.SelectedIndex = 0;
                    // A temperature that lands exactly on either limit is still stored, but X is
                    // put back to its previous value.
                    if (newct == pictureSettings.MinColorTemperature || newct == pictureSettings.MaxColorTemperature)
                    {
                        pictureSettings.X = oldV;
                    }
                }
                else
                {
                    pictureSettings.X = oldV;  // Range conditions are reset here
                }
            }
            // Cleared at the end, so later slider moves may again drive X from the temperature.
            pictureSettings.xChangeVal = false;
        }

        /// <summary>
        /// Same steps as XChanged applied to y: the new Y is kept only when the derived temperature
        /// is 0 or lies strictly inside the range. Otherwise Y is put back, while an in-range
        /// temperature is still stored.
        /// </summary>
        private void YChanged(object sender, ValueChangedEventArgs e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;

            if (monitor == null)
                return;
            if (!(sender is EditableSpinner))
                return;

            PictureSettingsModel pictureSettings = LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj;
            // Stops the color-temperature handler from replacing Y while this update runs.
            pictureSettings.yChangeVal = true;
            double oldV = pictureSettings.Y;
            pictureSettings.Y = Convert.ToDouble(e.NewValue, System.Globalization.CultureInfo.CurrentCulture);
            // The conversion uses the new Y together with the current X.
            double computedCT = XY2CT(monitor, pictureSettings);
            int newct = Convert.ToInt32(computedCT, System.Globalization.CultureInfo.CurrentCulture);

            if (newct != 0)
            {
                if (newct >= pictureSettings.MinColorTemperature && newct <= pictureSettings.MaxColorTemperature)
                {
                    pictureSettings.TargetColorTemperature = newct;
                    // A y-driven temperature is not a standard one, so the combo falls back to its
                    // non-standard entry.
                    comboBoxSelectStdValue.SelectedIndex = 0;
                    if (newct == pictureSettings.MinColorTemperature || newct == pictureSettings.MaxColorTemperature)
                    {
                        pictureSettings.Y = oldV;
                    }
                }
                else
                {
                    pictureSettings.Y = oldV;   // Range conditions are reset
                }
            }

            pictureSettings.yChangeVal = false;
        }

        /// <summary>
        /// Returns the correlated temperature for the stored X and Y, or 0 when either value is
        /// outside the monitor's auto-calibration x/y limits, or when the wrapper returns NaN.
        /// Example: with X inside its limits but Y above MaxAutoCalibrationY, the wrapper is never
        /// called and 0 is returned.
        /// </summary>
        private static double XY2CT(Monitors.MonitorInfoModel monitor, PictureSettingsModel pictureSettings)
        {
            double ct = 0;
            if (
                pictureSettings.X >= monitor.PictureSettingsObj.MinAutoCalibrationX &&
                pictureSettings.X <= monitor.PictureSettingsObj.MaxAutoCalibrationX &&
                pictureSettings.Y >= monitor.PictureSettingsObj.MinAutoCalibrationY &&
                pictureSettings.Y <= monitor.PictureSettingsObj.MaxAutoCalibrationY
            )
            {
                WorkflowCLIWrapper workflowWrapper = WorkflowCLIWrapper.GetInstance();
                workflowWrapper.XY2CT(pictureSettings.X, pictureSettings.Y, ref ct);
                if (!double.IsNaN(ct))
                    return ct;
                // A NaN result is turned into 0, because the callers read 0 as no usable
                // temperature.
                ct = 0;
            }
            return ct;
        }

        /// <summary>
        /// Switches white balance from emulation back to use. Checking rdoWBUse also runs
        /// rdoWBUse_Checked for the selected monitors.
        /// </summary>
        public void ResetWBOption()
        {
            if (rdoWBEmulation.IsChecked.Value)
            {
                rdoWBUse.IsChecked = true;
            }
        }

        /// <summary>
        /// Forces each listed control to write its current value to its binding source, instead of
        /// waiting for the binding's normal update trigger. Each control must carry a binding on
        /// the named property, because the expression is used directly.
        /// </summary>
        public void UpdateSourceProperties()
        {

            BindingExpression gammaCurveBindingExpression = comboBoxGammaCurveSteps.GetBindingExpression(ComboBox.TextProperty);
            gammaCurveBindingExpression.UpdateSource();

            BindingExpression DICOMCurveBindingExpression = comboBoxDICOMCurveSteps.GetBindingExpression(ComboBox.TextProperty);
            DICOMCurveBindingExpression.UpdateSource();

            BindingExpression maxLuminanceBindingExpression = sldrSpecificLuminanceValue.GetBindingExpression(Slider.ValueProperty);
            maxLuminanceBindingExpression.UpdateSource();

            BindingExpression maxTemperatureBindingExpression = sliderColorTemp.GetBindingExpression(Slider.ValueProperty);
            maxTemperatureBindingExpression.UpdateSource();

            BindingExpression gammaCurveNotUseBindingExpression = rdoGammaCurveNotUse.GetBindingExpression(RadioButton.IsCheckedProperty);
            gammaCurveNotUseBindingExpression.UpdateSource();

            BindingExpression gammaCurveBE = rdoGammaCurve.GetBindingExpression(RadioButton.IsCheckedProperty);
            gammaCurveBE.UpdateSource();

            BindingExpression DICOMCurveBE = rdoDICOM.GetBindingExpression(RadioButton.IsCheckedProperty);
            DICOMCurveBE.UpdateSource();

            BindingExpression uniformityNotUseBE = radioUniformityNotUSe.GetBindingExpression(RadioButton.IsCheckedProperty);
            uniformityNotUseBE.UpdateSource();

            BindingExpression uniformityUseBE = radioUniformityUse.GetBindingExpression(RadioButton.IsCheckedProperty);
            uniformityUseBE.UpdateSource();

            BindingExpression uniformity5X3BE = radioUniformity5X3.GetBindingExpression(RadioButton.IsCheckedProperty);
            uniformity5X3BE.UpdateSource();

            BindingExpression uniformity5X5BE = radioUniformity5X5.GetBindingExpression(RadioButton.IsCheckedProperty);
            uniformity5X5BE.UpdateSource();

            BindingExpression uniformity7X7BE = radioUniformity7X7.GetBindingExpression(RadioButton.IsCheckedProperty);
            uniformity7X7BE.UpdateSource();

            BindingExpression wbEmulationBindingExpression = rdoWBEmulation.GetBindingExpression(RadioButton.IsCheckedProperty);
            wbEmulationBindingExpression.UpdateSource();

            BindingExpression wbUseBindingExpression = rdoWBUse.GetBindingExpression(RadioButton.IsCheckedProperty);
            wbUseBindingExpression.UpdateSource();

            BindingExpression wbMaxMatchBE = radioWBLuminanceMaxMatch.GetBindingExpression(RadioButton.IsCheckedProperty);
            wbMaxMatchBE.UpdateSource();

            BindingExpression wbSpecificValueBE = radioBtnSpecificValue.GetBindingExpression(RadioButton.IsCheckedProperty);
            wbSpecificValueBE.UpdateSource();

            BindingExpression monitorSelectionCombo = comboBoxSelectedMonitorID.GetBindingExpression(ComboBox.TextProperty);
            monitorSelectionCombo.UpdateSource();
            
        }

        /// <summary>
        /// ctChangeVal is cleared before the measurement, so a following Apply All treats the
        /// current temperature as measured. On failure the stored maximum is reset and an error is
        /// shown.
        /// </summary>
        private void measurementBtnClick(object sender, RoutedEventArgs e)
        {
            ctChangeVal = false;
            if (CalibrationMethods.GetMaxLuminanceSupported() == false)
            {
                ACMMessageBox.Show("Failed to determine the Maximum Possible Luminance.", StringConstants.ERROR_TEXT);
                CalibrationModel.ResetMaxLuminance();
            }            
        }

        /// <summary>
        /// Pushes the slider's value to its source after a standard value is picked. The open
        /// drop-down tells a user pick apart from the SelectedIndex assignments made in code, and
        /// only a user pick changes ctChangeVal.
        /// </summary>
        private void comboBoxSelectStdValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BindingExpression selectStdValueBindingExpression = sliderColorTemp.GetBindingExpression(Slider.ValueProperty);
            selectStdValueBindingExpression.UpdateSource();
            ComboBox combo = sender as ComboBox;
            if (combo.IsDropDownOpen)
            {
                if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
                {
                    ctChangeVal = false;
                }
                else
                {
                    ctChangeVal = true;
                }
            }
            
        }

        /// <summary>
        /// Copies the chosen gamma step to the target monitors and clears their DICOM step, because
        /// a monitor holds only one of the two step values. The targets are selected monitors of
        /// the same type when the displayed monitor is an ACMMonitorInfoModel, otherwise selected
        /// monitors whose gamma correction setting is GAMMA_CORRECTION_TWO.
        /// </summary>
        private void comboBoxGammaCurveSteps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (comboBoxGammaCurveSteps.SelectedValue != null)
            {
                IEnumerable<Monitors.MonitorInfoModel> monitors = null;
                if (LFDSettingsModel.Current.DisplayMonitor.GetType() == typeof(ACMMonitorInfoModel))
                {
                    // The query is deferred. It is evaluated in the foreach below, against the
                    // selection as it is at that point.
                    monitors = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected &&
                        m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType());
                }
                else//other monitor types
                {
                    monitors = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected &&
                        m.PictureSettingsObj.GammaCorrectionSetting == GammaCorrectionC4Setting.GAMMA_CORRECTION_TWO);
                }

                // A closed drop-down means the selection changed from code. The combo is put back
                // to the displayed monitor's stored step, and that step, not the combo's value, is
                // copied to the targets. Setting SelectedValue here can run this handler again
                // along the same path.
                if (!cmb.IsDropDownOpen)
                {
                    comboBoxGammaCurveSteps.SelectedValue = LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.GammaCurveStepValue;
                    foreach (Monitors.MonitorInfoModel monitor in monitors)
                    {
                        monitor.PictureSettingsObj.GammaCurveStepValue =
                            LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.GammaCurveStepValue;
                        monitor.PictureSettingsObj.DICOMCurveStepValue = null;
                    }
                }
                else
                {
                    foreach (Monitors.MonitorInfoModel monitor in monitors)
                    {
                        // A user pick copies the combo's selected step to every target monitor.
                        monitor.PictureSettingsObj.GammaCurveStepValue = (int)comboBoxGammaCurveSteps.SelectedValue;
                        monitor.PictureSettingsObj.DICOMCurveStepValue = null;
                    }
                }
            }
            UpdateSourceProperties();
        }

        /// <summary>
        /// Same pattern as the gamma combo, but for DICOM steps. The targets are always the
        /// selected monitors of the displayed monitor's exact runtime type, and their gamma step is
        /// cleared.
        /// </summary>
        private void comboBoxDICOMCurveSteps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (comboBoxDICOMCurveSteps.SelectedValue != null)
            {
                if (!cmb.IsDropDownOpen)
                {
                    comboBoxDICOMCurveSteps.SelectedValue = LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.DICOMCurveStepValue;
                    foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
                    {
                        monitor.PictureSettingsObj.DICOMCurveStepValue =
                            LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.DICOMCurveStepValue;
                        monitor.PictureSettingsObj.GammaCurveStepValue = null;
                    }
                }
                else
                {
                    foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
                    {
                        monitor.PictureSettingsObj.DICOMCurveStepValue = (int)comboBoxDICOMCurveSteps.SelectedValue;
                        monitor.PictureSettingsObj.GammaCurveStepValue = null;
                    }
                }
            }
            UpdateSourceProperties();
        }

        /// <summary>
        /// Moves the slider by one TickFrequency for each wheel notch, whatever the size of Delta.
        /// Example: value 6500, tick 100, wheel up gives 6600. Marking the event handled keeps the
        /// wheel from also scrolling an enclosing scroll viewer.
        /// </summary>
        private void sliderColorTemp_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Slider slider = sender as Slider;
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;

            if (monitor == null)
                return;

            double value = slider.Value;
            if (e.Delta > 0)
            {
                value += slider.TickFrequency;
            }
            else if (e.Delta < 0)
            {
                value -= slider.TickFrequency;
            }

            slider.Value = value;
            e.Handled = true;
        }
        /// <summary>
        /// Turns gamma correction off for the same target set as the gamma combo, clearing both
        /// step values so no curve is left behind.
        /// </summary>
        private void rdoGammaCurveNotUse_Checked(object sender, RoutedEventArgs e)
        {
            IEnumerable<Monitors.MonitorInfoModel> monitors = null;
            if (LFDSettingsModel.Current.DisplayMonitor.GetType() == typeof(ACMMonitorInfoModel))
            {
                monitors = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected &&
                    m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType());
            }
            else//other monitor types
            {
                monitors = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected &&
                    m.PictureSettingsObj.GammaCorrectionSetting == GammaCorrectionC4Setting.GAMMA_CORRECTION_TWO);
            }

            foreach (Monitors.MonitorInfoModel monitor in monitors)
            {                
                monitor.PictureSettingsObj.GammaSelection = DorveTra.Common.GammaOption.NotUse;
                monitor.PictureSettingsObj.GammaCurveStepValue = null;
                monitor.PictureSettingsObj.DICOMCurveStepValue = null;
            }

            UpdateSourceProperties();

        }
        /// <summary>
        /// The uniformity handlers write only to selected monitors whose runtime type equals the
        /// displayed monitor's type. Selected monitors of another type keep their matrix.
        /// </summary>
        private void radioUniformity5X3_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
            {
                monitor.PictureSettingsObj.UniformitySizeMatrix = DorveTra.Common.UniformitySize.FiveByThree;
            }

            UpdateSourceProperties();
        }
        private void radioUniformity5X5_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
            {
                monitor.PictureSettingsObj.UniformitySizeMatrix = DorveTra.Common.UniformitySize.FiveByFive;
            }

            UpdateSourceProperties();

        }
        private void radioUniformity7X7_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
            {
                monitor.PictureSettingsObj.UniformitySizeMatrix = DorveTra.Common.UniformitySize.SevenBySeven;
            }

            UpdateSourceProperties();

        }
        /// <summary>
        /// Sets only the use/not-use option. The stored matrix size is left as it is.
        /// </summary>
        private void radioUniformityNotUSe_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
            {
                monitor.PictureSettingsObj.UniformitySelection = DorveTra.Common.UniformityOption.NotUse;
            }

            UpdateSourceProperties();
        }

        private void radioUniformityUse_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
            {
                monitor.PictureSettingsObj.UniformitySelection = DorveTra.Common.UniformityOption.Use;
            }

            UpdateSourceProperties();
        }

        /// <summary>
        /// The displayed monitor is always switched to emulation. With nothing selected, every
        /// monitor in the collection is switched too; otherwise only the selected ones.
        /// </summary>
        private void rdoWBEmulation_Checked(object sender, RoutedEventArgs e)
        {
            IEnumerable<Monitors.MonitorInfoModel> monitors = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected);
            LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.WBSelection =
                DorveTra.Common.WhiteBalanceOption.Emulation;
            if (monitors.Count() == 0)
            {
                foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                {
                    monitor.PictureSettingsObj.WBSelection = DorveTra.Common.WhiteBalanceOption.Emulation;
                }
            }
            else
            {
                foreach (Monitors.MonitorInfoModel monitor in monitors)
                {
                    monitor.PictureSettingsObj.WBSelection = DorveTra.Common.WhiteBalanceOption.Emulation;
                }
            }
            UpdateSourceProperties();
        }

        /// <summary>
        /// Fixes the color temperature for the max-luminance measurement and applies it to every
        /// connected monitor, then selects all connected monitors in the matrix view.
        /// </summary>
        private void radioWBLuminanceMaxMatch_Checked(object sender, RoutedEventArgs e)
        {
            LFDSettingsModel.Current.LuminanceSelection = DorveTra.Common.LuminanceOption.MaxPossibleMatching;
            // The displayed monitor's target temperature is the starting point.
            ViewModel.Calibration.CalibrationModel.MaxLuminanceTargetCT = LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.TargetColorTemperature;
            // If any connected monitor cannot go as low as that temperature, the first such
            // monitor's minimum is used. Example: a target of 5000 and a first connected monitor
            // with minimum 6000 gives 6000, even if a later monitor's minimum is higher.
            Monitors.MonitorInfoModel minColorTemperature = LFDSettingsModel.Current.MonitorCollection.FirstOrDefault(m => m.MonitorStatus != Status.NotConnected
                                                && m.PictureSettingsObj.MinColorTemperature > ViewModel.Calibration.CalibrationModel.MaxLuminanceTargetCT);
            if (minColorTemperature != null)
            {
                ViewModel.Calibration.CalibrationModel.MaxLuminanceTargetCT = minColorTemperature.PictureSettingsObj.MinColorTemperature;
            }
            // Not-connected monitors are skipped. Every other monitor gets white balance Use and
            // the shared target temperature, whether or not it is selected.
            foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.MonitorStatus != Status.NotConnected))
            {
                monitor.PictureSettingsObj.WBSelection = DorveTra.Common.WhiteBalanceOption.Use;
                monitor.PictureSettingsObj.TargetColorTemperature = ViewModel.Calibration.CalibrationModel.MaxLuminanceTargetCT;
            }
            UpdateSourceProperties();

            // Invoke runs synchronously on the UI thread. ManualSelectionOperation is false while
            // the list selection is rewritten and set back to true afterwards.
            Application.Current.Dispatcher.Invoke(new Action(() => {
                MatrixNew window = (MatrixNew)((MainWindow)Application.Current.MainWindow).MatrixControl;
                if (window != null)
                {
                    window.ManualSelectionOperation = false;
                    foreach (Monitors.MonitorInfoModel model in window.lstContainer.Items)
                    {
                        if (model.MonitorStatus != Status.NotConnected)
                        {
                            // The Contains check keeps a monitor from being added twice to
                            // SelectedItems. Not-connected monitors are removed, so the selection
                            // ends up matching the connected set.
                            if (!window.lstContainer.SelectedItems.Contains(model))
                                window.lstContainer.SelectedItems.Add(model);
                        }
                        else
                        {
                            window.lstContainer.SelectedItems.Remove(model);
                        }
                    }
                    window.ManualSelectionOperation = true;
                }
            }));
        }

        private void comboSelectedMonitorID_SelectionChanged(object sender, EventArgs e)
        {
            // Bound values are pushed before the chosen id is copied.
            UpdateSourceProperties();
            // The chosen emulation source is handed to every selected monitor, not only the
            // displayed one. The list is refilled on each read, which clears the selection.
            if (comboBoxSelectedMonitorID.SelectedItem != null)
            {
                foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                {
                    // The selected item is unboxed as an int, so the combo's items must be int
                    // values.
                    monitor.PictureSettingsObj.MonitorIDSelected = (int)comboBoxSelectedMonitorID.SelectedItem;
                }
            }
        }



        /// <summary>
        /// Only the displayed monitor's target luminance is set from the spinner. Other selected
        /// monitors are updated by sldrSpecificLuminanceValue_ValueChanged.
        /// </summary>
        private void spLuminance_ValueChanged(object sender, EventArgs e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            monitor.PictureSettingsObj.TargetLuminance = Convert.ToInt32(spLuminance.SpinnerValue, System.Globalization.CultureInfo.CurrentCulture);
            UpdateSourceProperties();
        }

        private void spColorTemp_ValueChanged(object sender, EventArgs e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            monitor.PictureSettingsObj.TargetColorTemperature = Convert.ToInt32(spColorTemp.SpinnerValue, System.Globalization.CultureInfo.CurrentCulture);
            // A value typed into the spinner is not tied to a standard illuminant, so the combo
            // falls back to its non-standard entry.
            comboBoxSelectStdValue.SelectedIndex = 0;
            UpdateSourceProperties();
        }

        /// <summary>
        /// Choosing white balance Use also resets luminance to a specific value. Unlike emulation,
        /// with nothing selected only the displayed monitor is changed, not the whole collection.
        /// </summary>
        private void rdoWBUse_Checked(object sender, RoutedEventArgs e)
        {
            IEnumerable<Monitors.MonitorInfoModel> monitors = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected);
            LFDSettingsModel.Current.LuminanceSelection = DorveTra.Common.LuminanceOption.SpecificValue;
            if (monitors.Count() == 0)
            {
                LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.WBSelection =
                    DorveTra.Common.WhiteBalanceOption.Use;
            }
            else
            {
                foreach (Monitors.MonitorInfoModel monitor in monitors)
                {
                    monitor.PictureSettingsObj.WBSelection = DorveTra.Common.WhiteBalanceOption.Use;
                }
            }

        }

        /// <summary>
        /// On release the value is read from spLuminance's SpinnerValue, not from the slider, and
        /// stored on the displayed monitor before bindings are pushed.
        /// </summary>
        private void sldrSpecificLuminanceValue_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            monitor.PictureSettingsObj.TargetLuminance = Convert.ToInt32(spLuminance.SpinnerValue, System.Globalization.CultureInfo.CurrentCulture);
            UpdateSourceProperties();
        }

        /// <summary>
        /// Covers a drag that ends without a button-up event on the slider, for example when
        /// capture is lost elsewhere. The spinner value is stored the same way.
        /// </summary>
        private void sldrSpecificLuminanceValue_LostMouseCapture(object sender, MouseEventArgs e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            monitor.PictureSettingsObj.TargetLuminance = Convert.ToInt32(spLuminance.SpinnerValue, System.Globalization.CultureInfo.CurrentCulture);
            UpdateSourceProperties();
        }


        /// <summary>
        /// Stores the spinner's temperature on the displayed monitor only. No bindings are pushed
        /// and the combo is not changed here.
        /// </summary>
        private void sliderColorTemp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            monitor.PictureSettingsObj.TargetColorTemperature = Convert.ToInt32(spColorTemp.SpinnerValue, System.Globalization.CultureInfo.CurrentCulture);
        }

        private void sliderColorTemp_LostMouseCapture(object sender, MouseEventArgs e)
        {
            Monitors.MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
            monitor.PictureSettingsObj.TargetColorTemperature = Convert.ToInt32(spColorTemp.SpinnerValue, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Switches the target monitors to a gamma curve and picks a step for each. A monitor with
        /// no step gets the combo's first item. Otherwise the combo's selection, if any, replaces
        /// its step. If neither applies, its step stays as it was.
        /// </summary>
        private void rdoGammaCurve_Checked(object sender, RoutedEventArgs e)
        {
            IEnumerable<Monitors.MonitorInfoModel> monitors = null;
            if (LFDSettingsModel.Current.DisplayMonitor.GetType() == typeof(ACMMonitorInfoModel))
            {
                monitors = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected &&
                    m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType());
            }
            else//other monitor types
            {
                monitors = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected &&
                    m.PictureSettingsObj.GammaCorrectionSetting == GammaCorrectionC4Setting.GAMMA_CORRECTION_TWO);
            }

            foreach (Monitors.MonitorInfoModel monitor in monitors)
            {
                monitor.PictureSettingsObj.GammaSelection = DorveTra.Common.GammaOption.GammaCurve;
                // Example: a monitor with a null step and a combo holding items gets the first
                // item. If the combo is empty, the else branch runs and uses SelectedValue when
                // one is set.
                if (monitor.PictureSettingsObj.GammaCurveStepValue == null && comboBoxGammaCurveSteps.Items.Count > 0)
                    monitor.PictureSettingsObj.GammaCurveStepValue = (int)comboBoxGammaCurveSteps.Items.GetItemAt(0);
                else if (comboBoxGammaCurveSteps.SelectedValue != null)
                    monitor.PictureSettingsObj.GammaCurveStepValue = (int)comboBoxGammaCurveSteps.SelectedValue;

                monitor.PictureSettingsObj.DICOMCurveStepValue = null;
            }

            UpdateSourceProperties();
        }



        private void rdoDICOM_Checked(object sender, RoutedEventArgs e)
        {
            // Only selected monitors of the displayed monitor's exact type switch to the DICOM
            // curve. The gamma step is cleared before a DICOM step is chosen by the same
            // first-item or selected-value rule as above.
            foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
            {
                monitor.PictureSettingsObj.GammaSelection = DorveTra.Common.GammaOption.DICOMCurve;
                monitor.PictureSettingsObj.GammaCurveStepValue = null;
                if (monitor.PictureSettingsObj.DICOMCurveStepValue == null && comboBoxDICOMCurveSteps.Items.Count > 0)
                    monitor.PictureSettingsObj.DICOMCurveStepValue = ((int)comboBoxDICOMCurveSteps.Items.GetItemAt(0));
                else if (comboBoxDICOMCurveSteps.SelectedValue != null)
                    monitor.PictureSettingsObj.DICOMCurveStepValue = (int)comboBoxDICOMCurveSteps.SelectedValue;
            }

            UpdateSourceProperties();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Monitors of the non-ACM type always use the general control layout. Other
            // monitors follow the global picture mode, and the broadcasting mode is passed on as a
            // flag.
            if (LFDSettingsModel.Current.DisplayMonitor is NonACMMonitorInfoModel)
            {
                LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.BroadCasteModeCtrlVisibility =
                        DorveTra.Common.PictureSettingMode.General;
                // The second argument is false for this type of monitor. Instance is the panel
                // built most recently by the constructor.
                LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.UpdatePictureSettingCtrls(Instance, false);
            }
            else
            {
                LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.BroadCasteModeCtrlVisibility =
                DorveTra.Common.UIHelpers.PictureMode;

                // The flag is true exactly when the global picture mode is Broadcasting.
                var IsGeneralPictureMode = DorveTra.Common.UIHelpers.PictureMode ==
                PictureSettingMode.Broadcasting;

                LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.UpdatePictureSettingCtrls(
                    Instance,
                    IsGeneralPictureMode
                    );
            }
        }

        /// <summary>
        /// Every selected monitor gets the slider value, whatever its type. The (int) cast
        /// truncates, so 249.9 becomes 249.
        /// </summary>
        private void sldrSpecificLuminanceValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (Monitors.MonitorInfoModel model in LFDSettingsModel.Current.MonitorCollection)
            {
                if (model.IsMonitorSelected)
                {
                    model.PictureSettingsObj.TargetLuminance = (int)e.NewValue;
                }
            }
        }

        /// <summary>
        /// The event arguments must be a SliderValueChangedEventArgs, because the cast is not
        /// checked. Its new value is copied as RGBGamma to selected monitors of the displayed
        /// monitor's type.
        /// </summary>
        private void SpinnerWithSlider_OnValueChanged(object sender, EventArgs e)
        {
            foreach (Monitors.MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected && m.GetType() == LFDSettingsModel.Current.DisplayMonitor.GetType()))
            {
                monitor.PictureSettingsObj.RGBGamma = ((SliderValueChangedEventArgs)e).NewValue;
            }
        }
    }
}
