/*
 * Fills a window with one uniform gray taken from a slider, starting at and resettable to 128.
 * When the main window is minimized, the window records its own state and restores that state on
 * its next state change. Escape or Alt+F4 closes it.
 */
using DorveTra.Common;
using DorveTra.CommonControls;

using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for GrayLevelWindow.xaml
    /// Gray Level Window Enable user to change the gray level and show a full screen window with the calibrate gray level
    /// </summary>
    public partial class GrayLevelWindow : Window
    {
        private const int OneTwentyEight = 128;
        /// <summary>
        /// False between a main-window minimize and this window's next state change; read together
        /// with lastState.
        /// </summary>
        private bool stateRestored = true;
        private WindowState lastState;
        public GrayLevelWindow()
        {
            InitializeComponent();

            lastState = WindowState;
            StateChanged += GrayLevelWindow_StateChanged;
            PreviewKeyDown += OnKeyPressed;

            sldrGrayLvlAdjust.ControlValue = OneTwentyEight;
            SetBackGround();
        }
        public void Show()
        {
            if (Owner != null)
            {
                // The owner's state changes reach the first branch only when the owner is the
                // application's main window.
                Owner.StateChanged += GrayLevelWindow_StateChanged;
            }

            base.Show();
        }

        private void GrayLevelWindow_StateChanged(object sender, EventArgs e)
        {
            Window mainWindow = sender as Window;

            // Detect change in Main Window state
            if (mainWindow == Application.Current.MainWindow)
            {
                if (mainWindow.WindowState == WindowState.Minimized)
                {
                    this.lastState = this.WindowState;
                    this.stateRestored = false;
                }
            }

            // Detect change in Gray Level window state
            else if (mainWindow == this)
            {
                if (!this.stateRestored)
                {
                    // Returns to the state recorded at minimize time; clearing the flag lets later
                    // state changes pass through untouched.
                    this.WindowState = this.lastState;
                    this.stateRestored = true;
                }
            }
            // Others not used.
            else
            {
                // Do nothing
            }
        }

        private void RemoveAdjustment_Button_Click(object sender, RoutedEventArgs e)
        {
            sldrGrayLvlAdjust.ControlValue = OneTwentyEight;
            // Calls the change handler directly so the button disables and the background repaints
            // at 128.
            GrayLevelChanged(sender, null);
        }

        private void GrayLevelChanged(object sender, EventArgs e)
        {
            removeAdjBtn.IsEnabled = sldrGrayLvlAdjust.ControlValue != OneTwentyEight;
            SetBackGround();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnKeyPressed(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives as a system key, with F4 in SystemKey rather than Key, so it needs
            // its own check.
            if (e.Key == Key.Escape || (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4))
                Close();
        }

        private void SetBackGround()
        {
            // One byte for red, green and blue gives a neutral gray; for example, 200 yields
            // RGB(200,200,200).
            byte color = (byte)sldrGrayLvlAdjust.ControlValue;
            this.Background = new SolidColorBrush(Color.FromRgb(color, color, color));
        }
    }
}
