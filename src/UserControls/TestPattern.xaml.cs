/*
 * A control window for a gray test pattern drawn as its Owner's background. A slider sets an
 * offset from mid-gray and a button resets it. The close button, Alt+F4, Escape or any key
 * released on the image closes the Owner rather than this window.
 */
using DorveTra.Common;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for TestPattern.xaml
    /// </summary>
    public partial class TestPattern : Window
    {
        public TestPattern()
        {
            InitializeComponent();
        }

        private void GrayLevelChanged(object sender, EventArgs e)
        {
            // The reset button is enabled only while the offset is non-zero.
            removeAdjBtn.IsEnabled = sldrGrayLvlAdjust.ControlValue != 0;

            var parentWindow = this.Owner;
            if (parentWindow != null)
            {
                // The slider value is an offset from 127: 0 gives RGB(127,127,127) and 20 gives
                // RGB(147,147,147).
                var colVal = (byte)(sldrGrayLvlAdjust.ControlValue + 127);

                parentWindow.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(colVal, colVal, colVal));
            }
        }

        private void RemoveAdjustment_Button_Click(object sender, RoutedEventArgs e)
        {
            this.sldrGrayLvlAdjust.ControlValue = 0;
            // The handler is run again so the reset button and the Owner's color follow the reset.
            // It ignores its arguments, so null is passed.
            GrayLevelChanged(sender, null);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Block Close, it Breaks Execution.
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Owner.Close();
        }

        private void BasePopupWindow_KeyDown(object sender, KeyEventArgs e)
        {

            // Alt+F4 arrives as a system key, so its key is read from SystemKey rather than Key.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
                this.Owner.Close();
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.Owner.Close();
        }

        private void Image_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            this.Owner.Close();
        }

    }
}
