/*
 * Drives the white balance measurement page, whose DataContext is a MeasureWhiteBalanceViewModel.
 * Refresh shows the monitor ID and fills the reference colour temperature and luminance from the
 * monitor's target picture settings. It does so when they are empty or when changeReference is
 * set, and changeReference also resets the measurement grid. Keystroke filters, change handlers
 * that validate or recompute delta E, and LostFocus rewriting keep the text boxes in line with the
 * view model.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for MeasureWhiteBalance.xaml
    /// </summary>
    public partial class MeasureWhiteBalance : UserControl
    {
        private readonly MeasureWhiteBalanceViewModel measureView = new MeasureWhiteBalanceViewModel();

        public MeasureWhiteBalance()
        {
            InitializeComponent();
            DataContext = measureView;
        }

        private void Double_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void Integer_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        private void DeltaENoticeLevel_TextChanged(object sender, TextChangedEventArgs e)
        {
            measureView.ValidateDeltaE();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text change wired to this handler recomputes delta E at once.
            measureView.UpdateDeltaE();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {           
            Refresh(false,LFDSettingsModel.Current.DisplayMonitor);
        }
        public void Refresh(bool changeReference, ViewModel.Monitors.MonitorInfoModel displayMonitor)
        {
            string _tbSelectedDeviceIDText = string.Format("Selected Device ID : {0}", displayMonitor.MonitorID);
            tbSelectedDeviceID.Text = _tbSelectedDeviceIDText;
            // A plain refresh keeps references already entered: the first load copies the
            // monitor's targets into empty fields, later Refresh(false, …) leaves them, and
            // Refresh(true, …) overwrites both.
            if (string.IsNullOrEmpty(measureView.ReferenceColorTemp) || changeReference)
            {
                measureView.ReferenceColorTemp = displayMonitor.PictureSettingsObj.TargetColorTemperature.ToString();
            }
            if (string.IsNullOrEmpty(measureView.ReferenceLuminance) || changeReference)
            {
                measureView.ReferenceLuminance = displayMonitor.PictureSettingsObj.TargetLuminance.ToString();
            }
            

            if (changeReference)
            {
                measureView.ResetMeasurementGrid();
            }
        }

        /// <summary>
        /// Each named box is rewritten from its view model value on losing focus; the delta E level
        /// is shown with one decimal, so 3 becomes "3.0".
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string controlName = tb.Name;
            switch (controlName)
            {
                case "tbRefColorTemperature":
                    tb.Text = measureView.ReferenceColorTemp;
                    break;
                case "tbRefLuminance":
                    tb.Text = measureView.ReferenceLuminance;
                    break;
                case "tbDeltaENoticeLevel":
                    tb.Text = string.Format("{0:0.0}", Convert.ToDouble(measureView.DeltaENoticeLevel));
                    break;               
                default:
                    break;
            }
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Tries to move focus to the grid so that an edited text box loses focus and gets
            // rewritten.
            wbGrid.Focus();
        }
    }
}
