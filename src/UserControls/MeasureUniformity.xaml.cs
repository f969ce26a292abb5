/*
 * Drives the uniformity measurement page, whose DataContext is a MeasureUniformityViewModel.
 * Refresh, called on load and from outside with a monitor, switches texts, layout and the Measure
 * button between three states. Those are a connected NonACM monitor (measuring disabled), another
 * connected monitor, and no connection, which shows step-by-step instructions. Text box handlers
 * filter keystrokes and pass each edit to the view model's validation. On losing focus they
 * rewrite the text from the view model. Clicking the background moves focus to the grid, so an
 * edited box loses focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for MeasureUniformity.xaml
    /// </summary>
    public partial class MeasureUniformity : UserControl
    {
        /// <summary>
        /// One view model per control, created with the field and set as DataContext in the
        /// constructor; the handlers below call it directly.
        /// </summary>
        private readonly DorveTra.ViewModel.MeasureUniformityViewModel measureView = new DorveTra.ViewModel.MeasureUniformityViewModel();

        public MeasureUniformity()
        {
            InitializeComponent();
            DataContext = measureView;
        }

        private void MeasureUniformity_Loaded(object sender, RoutedEventArgs e)
        {
            // On load the page is laid out for the current display monitor, and any existing
            // results are kept.
            Refresh(false,ViewModel.LFDSettingsModel.Current.DisplayMonitor);
        }

        /// <summary>
        /// displayMonitor must not be null, since its MonitorStatus is read first; passing
        /// clearMeasurement as true also resets the measurement grid after the layout is set.
        /// </summary>
        public void Refresh(bool clearMeasurement, ViewModel.Monitors.MonitorInfoModel displayMonitor)
        {
            if (displayMonitor.MonitorStatus != Common.Status.NotConnected)
            {
                tbMessageLine2.Style = FindResource("AppFont12PtC4C4b49") as Style;
                tbMessageLine1.Margin = new Thickness(0, 117, 0, 0);
                tbSelectedDeviceID.HorizontalAlignment = HorizontalAlignment.Center;
                tbMessageLine1.HorizontalAlignment = HorizontalAlignment.Center;
                tbMessageLine2.HorizontalAlignment = HorizontalAlignment.Center;
                string _tbSelectedDeviceIDText = string.Format("Selected Device ID : {0}", displayMonitor.MonitorID);
                tbSelectedDeviceID.Text = _tbSelectedDeviceIDText;
                // For a connected NonACM monitor the Measure button is disabled and only the first
                // message line carries text.
                if (displayMonitor.MonitorType == Common.MonitorTypeEnum.NonACM)
                {
                    tbMessageLine2.Visibility = Visibility.Visible;
                    btnMeasure.IsEnabled = false;
                    tbMessageLine1.Text = "Uniformity cannot be measured for the currently connected model.";
                    tbMessageLine2.Text = "";
                    moveGrid.Margin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    tbMessageLine2.Visibility = Visibility.Hidden;
                    btnMeasure.IsEnabled = true;
                    tbMessageLine1.Text = "Select Start Measurement to measure uniformity in the order below.";
                    tbMessageLine2.Text = "";
                    moveGrid.Margin = new Thickness(0, 0, 0, 0);
                }
            }
            else
            {
                // With no connection the Measure button stays enabled, and the three text blocks
                // are left-aligned with fixed margins to show numbered instructions.
                tbMessageLine2.Visibility = Visibility.Visible;
                tbMessageLine2.Style = FindResource("AppFont12PtC939393") as Style;
                btnMeasure.IsEnabled = true;
                tbSelectedDeviceID.HorizontalAlignment = HorizontalAlignment.Left;
                tbMessageLine1.HorizontalAlignment = HorizontalAlignment.Left;
                tbMessageLine2.HorizontalAlignment = HorizontalAlignment.Left;
                tbSelectedDeviceID.Margin = new Thickness(38, 69, 0, 0);
                tbMessageLine1.Margin = new Thickness(38, 88, 0, 0);
                tbMessageLine2.Margin = new Thickness(39, 117, 0, 0);
                tbSelectedDeviceID.Text = "1. Go to the Settings menu and display the white pattern to measure uniformity of your display.";
                tbMessageLine1.Text = "2. Select Start Measurement to measure uniformity in the order below.";
                tbMessageLine2.Text = "* Uniformity cannot be measured if a display device does not support uniformity pattern.\n* Press the Select button on the remote control to display the white pattern on the fixed areas in order.";                
                // The grid is shifted down 15 in this state and reset to 0 in the others, so
                // switching states never leaves an old offset.
                moveGrid.Margin = new Thickness(0, 15, 0, 0);
            }

            if (clearMeasurement)
            {
                measureView.ResetMeasurementGrid();
            }
        }

        private void Double_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the newly typed text is checked, and it is blocked if it holds anything other
            // than digits and dots; for example "5" and "." pass, while "-" or "a" are dropped.
            Regex regex = new Regex("[^0-9.]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void Integer_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same check without the dot, so only digits can be typed.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void DeltaENoticeLevel_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validation runs on every change, not only when the box loses focus.
            measureView.ValidateDeltaE();
        }

        private void LuminanceNoticeLevel_TextChanged(object sender, TextChangedEventArgs e)
        {
            measureView.ValidateLuminance();
        }

        public void UpdateProgress()
        {
            measureView.UpdateUniformityMeasureProgress();
        }

        /// <summary>
        /// Rewrites the box from the view model so the shown text matches the stored value; the
        /// delta E level is shown with one decimal, so 2 becomes "2.0".
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string controlName = tb.Name;
            switch (controlName)
            {
                case "tbDeltaENoticeLevel":
                    tb.Text = string.Format("{0:0.0}", Convert.ToDouble(measureView.DeltaENoticeLevel));
                    break;
                case "tbLuminanceNoticeLevel":
                    tb.Text = measureView.LuminanceNoticeLevel;
                    break;
                default:
                    break;
            }
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Tries to move focus to the grid, so a text box being edited loses focus and
            // TextBox_LostFocus rewrites its text.
            uniformityGrid.Focus();
        }
    }
}
