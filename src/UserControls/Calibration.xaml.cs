/*
 * Code-behind for the calibration panel, bound to the shared LFDSettingsModel.Current, that turns
 * button, radio and checkbox events into writes on that model or on CalibrationMethods.Current.
 * The calibrate handlers set the CalibrateAll flag before starting calibration. The source radios
 * record whether EEPROM changes apply to the current source or to all sources, and Grid_Loaded
 * restores that choice on load. SetSourceVisibility is a static helper that decides
 * FineTuneObj.IsSourceEnabled from a model name.
 */
#region Directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorveTra.CommonControls;
using DorveTra.Calibration;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using System.Windows.Threading;


#endregion

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for Calibration.xaml
    /// </summary>
    public partial class Calibration : UserControl
    {
        /// <summary>
        /// Compared against DisplayMonitor.ModelNumber in SetSourceVisibility, as a way to match
        /// that does not depend on the name passed in.
        /// </summary>
        private const int UD55C_MODEL_NUM = 78;

        public Calibration()
        {
            this.InitializeComponent();
            this.RefreshDataContext();
        }


        /// <summary>
        /// An empty name takes bC4AllSourceVal as is. Any other name starts from false and is
        /// enabled only by a case-insensitive match on one of the listed names, or by ModelNumber
        /// equal to UD55C_MODEL_NUM. For example "ue46c" enables, while "UE40C" stays false unless
        /// the model number matches. A null name is not equal to string.Empty, so it takes the
        /// second path and matches no name.
        /// </summary>
        public static void SetSourceVisibility(String modelName, bool bC4AllSourceVal)
        {
            if(modelName == string.Empty)
            {
                LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.IsSourceEnabled = bC4AllSourceVal;
            }
            else
            {
                LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.IsSourceEnabled = false;
                if (String.Compare(modelName, "UD46C", StringComparison.OrdinalIgnoreCase) == 0 ||
                    String.Compare(modelName, "UD55C", StringComparison.OrdinalIgnoreCase) == 0 ||
                    String.Compare(modelName, "UE55C", StringComparison.OrdinalIgnoreCase) == 0 ||
                    String.Compare(modelName, "UE46C", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.IsSourceEnabled = true;
                }

                if (String.Compare(modelName, "UD55D", StringComparison.OrdinalIgnoreCase) == 0 ||
                    String.Compare(modelName, "PE40C", StringComparison.OrdinalIgnoreCase) == 0 ||
                    String.Compare(modelName, "PE55C", StringComparison.OrdinalIgnoreCase) == 0 ||
                    (LFDSettingsModel.Current.DisplayMonitor.ModelNumber == UD55C_MODEL_NUM))
                {
                    LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.IsSourceEnabled = true;
                }
            }
        }

        /// <summary>
        /// Rebinds the whole control to whatever LFDSettingsModel.Current holds at the time of the
        /// call.
        /// </summary>
        public void RefreshDataContext()
        {
            this.DataContext = LFDSettingsModel.Current;
        }


        private void MoreButtonClick(object sender, RoutedEventArgs e)
        {
            // The helper's result is cast straight to ACMCalibratorDeviceType and stored on the
            // shared calibration object.
            CalibrationMethods.Current.DeviceType = (ACMCalibratorDeviceType)CalibratorHelper.SelectCalibDevice();
        }

        private void radioCurrentSource_Checked(object sender, RoutedEventArgs e)
        {
            LFDSettingsModel.Current.EepromApply = EepromApplyCurrentAllSource.CurrentSource;
        }

        private void CalibrateSelected(object sender, RoutedEventArgs e)
        {
            // The flag is set before CalibrateMonitors runs, so that call sees selected-only mode;
            // CalibrateAll below does the same with true.
            CalibrationMethods.Current.CalibrateAll = false;
            CalibrationMethods.Current.CalibrateMonitors();
        }

        private void CalibrateAll(object sender, RoutedEventArgs e)
        {
            CalibrationMethods.Current.CalibrateAll = true;
            CalibrationMethods.Current.CalibrateMonitors();
        }

        private void radioAllSources_Click(object sender, RoutedEventArgs e)
        {
            // Click is raised only by user interaction, not when Grid_Loaded sets IsChecked in
            // code, so restoring this radio does not write the model again.
            LFDSettingsModel.Current.EepromApply = EepromApplyCurrentAllSource.AllSource;
        }

        /// <summary>
        /// Restores the radio from the model only if that button is enabled; otherwise neither is
        /// checked here. Checking radioCurrentSource raises its Checked handler, which writes back the
        /// same value.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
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
            }

            //Refresh calibrator device name
            CalibratorHelper.UpdateAttachedCalibratorValue();
        }

        private void HDMIBlackLevel_Selected(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            // IsChecked is a nullable bool, and only true sets the flag, so an indeterminate
            // (null) state counts as unchecked.
            if (checkbox.IsChecked == true)
            {
                LFDSettingsModel.Current.IsHDMIBlackLevelChecked = true;
            }
            else
            {
                LFDSettingsModel.Current.IsHDMIBlackLevelChecked = false;
            }
        }

        private void chkHDMIBlackLevel_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.IsEnabled == false)
            {
                // Disabled checkboxes are grayed out, and enabled ones are set back to black on
                // every IsEnabled change.
                cb.Foreground = Brushes.Gray;
            }
            else
            {
                cb.Foreground = Brushes.Black;
            }
        }
    }
}
