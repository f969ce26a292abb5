namespace DorveTra.GUIHelpers
{
    using QuavilorVD.CommonMiddleware.CommonUtility.Net;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Base for popups: applies the shared style, belongs to the main window, is centred on its
    /// owner, and closes on Esc or Alt+F4.
    /// </summary>
    public abstract class BasePopupWindow : Window
    {
        private const int TWO = 2;

        private readonly MainWindow mainWindow;

        protected BasePopupWindow()
        {
            // The lookup needs the PopupWindowStyle resource to exist; if it is missing,
            // FindResource throws when the popup is built.
            this.Style = this.FindResource("PopupWindowStyle") as Style;

            ShowInTaskbar = false;

            // mainWindow will be NULL if used by DorveTra builds
            this.mainWindow = Application.Current.MainWindow as MainWindow;

            // Set the Owner to be the main window if the owner was not set explicitly
            if (this.mainWindow != null && this.Owner == null)
            {
                this.Owner = this.mainWindow;
            }

            // Add the "DPiAware" Handler.
            ApplicationHelper.SetDpiSafeResolution(this);

            // Center in screen.
            this.PreviewKeyDown += new KeyEventHandler(this.HandleEsc);
            // Centring waits for Loaded because ActualWidth and ActualHeight are zero before
            // layout.
            this.Loaded += (s, e) =>
            {
                if (this.Owner != null)
                {
                    // A maximised owner's Left and Top are not its on-screen position, so the
                    // popup is centred in its actual size from the origin; for example 1920 wide
                    // minus 400 gives Left 760.
                    if(this.Owner.WindowState == WindowState.Maximized)
                    {
                        this.Left = (this.Owner.ActualWidth - this.ActualWidth) / 2;
                        this.Top = (this.Owner.ActualHeight - this.ActualHeight) / 2;
                    }
                    else
                    {
                        this.Left = this.Owner.Left + (this.Owner.Width - this.ActualWidth) / 2;
                        this.Top = this.Owner.Top + (this.Owner.Height - this.ActualHeight) / 2;
                    }
                }
            };
        }

        /// <summary>
        /// Titles and sizes the popup. The derived popups lay out their own buttons, so the
        /// caption, the two flags, the button flags and the button captions are not used.
        /// </summary>
        protected BasePopupWindow(string caption, string title, double width, double height, bool flag1, bool flag2, Helpers buttons, ResizeMode resizeMode, string okText = "OK", string cancelText = "Cancel")
            : this()
        {
            this.Title = title;
            this.Width = width;
            this.Height = height;
            this.ResizeMode = resizeMode;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            // The built-in MS MessageBox responds to Escape and AltF4
            if (e.Key == Key.Escape || 
                    (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4))
                this.Close();

            // F1 opens the user guide only when the main window exists.
            if (e.Key == Key.F1 && this.mainWindow != null)
            {
                this.mainWindow.UserGuide_Click(sender, e);
                e.Handled = true;
            }
        }
    }
}
