/*
 * Progress window that ignores Alt+F4, so the user cannot close it from the keyboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for LicenseProgressDlg.xaml
    /// </summary>
    public partial class LicenseProgressDlg : Window
    {
        public LicenseProgressDlg()
        {
            InitializeComponent();
        }

        private void LicenseProgressDlg_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports F4 in SystemKey rather than in Key, so SystemKey is the
            // property tested.
            if (Keyboard.Modifiers == ModifierKeys.Alt && (e).SystemKey == Key.F4)
                e.Handled = true;
        }
    }
}
