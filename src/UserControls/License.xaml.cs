/*
 * License window where the free-license button opens a modal dialog and closes this window once a
 * valid license is reported. Dragging the caption area moves the window, and F1 opens the user
 * guide.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DorveTra.Common;

namespace DorveTra.UserControls
{
    public partial class License : Window
    {
        public License()
        {
            InitializeComponent();
            // Gives the free-license button initial keyboard focus, so Enter activates it.
            buttonFreeLciense.Focus();
        }

        private void OnFreeLicense(object sender, RoutedEventArgs e)
        {
            FreeLicense dlg = new FreeLicense();
            dlg.Owner = this;
            dlg.ShowDialog();
            // ShowDialog blocks until the dialog closes, so the license state is checked only
            // afterwards. If the license is still invalid, this window stays open for another try.
            if(UIHelpers.IsLicenseValid == true)
                this.Close();
        }

        private void OnCloseForm(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Lets the application be moved around by the caption bar.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void LicenseWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                UIHelpers.launch_UserGuide();
                e.Handled = true;
            }
        }
    }
}
