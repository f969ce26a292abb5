/*
 * Drives a draggable popup where a free license key is typed into four boxes, with online and
 * offline panels switched by radio buttons. A FreeLicenseModel serves as the data context and
 * holds the key parts. Each box's text handler caps its length, writes the capped text to the
 * matching model part, and moves focus on. Typing therefore flows from box to box, and from the
 * last box back to the first.
 */
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for FreeLicense.xaml
    /// </summary>
    public partial class FreeLicense : BasePopupWindow
    {
        private readonly FreeLicenseModel license = new FreeLicenseModel();

        /// <summary>
        /// Limit for each of the first three boxes; with KEY_LAST_BOX_LENGTH the full key is
        /// 6+6+6+4 = 22 characters.
        /// </summary>
        private const int KEY_MAX_LENGTH = 6;
        private const int KEY_LAST_BOX_LENGTH = 4;

        public FreeLicense()
        {
            InitializeComponent();
            this.DataContext = license;

            license.SetActiveView(this);

            // X placeholders match each box's length: six for the first three parts and four for
            // the last.
            license.FreeLicenseKeyPart1 = "XXXXXX";
            license.FreeLicenseKeyPart2 = "XXXXXX";
            license.FreeLicenseKeyPart3 = "XXXXXX";
            license.FreeLicenseKeyPart4 = "XXXX";

            txtGridFreeLicenseKeyEdit1.Focus();
        }

        private void OnConnectRadioBtnselect(object sender, RoutedEventArgs e)
        {
            FreeLicenseOnline.Visibility = Visibility.Visible;
            // Hidden keeps the panel's layout space, unlike Collapsed, so only the visible panel
            // changes.
            FreeLicenseOffine.Visibility = Visibility.Hidden;
        }

        private void OnRadioDisconnectSelect(object sender, RoutedEventArgs e)
        {
            FreeLicenseOnline.Visibility = Visibility.Hidden;
            FreeLicenseOffine.Visibility = Visibility.Visible;
        }

        private void OnCancelDialog(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnTermsAndConditionsButton(object sender, RoutedEventArgs e)
        {
            var termsAndConditions = new TermsAndConditions { Owner = this };
            termsAndConditions.ShowDialog();
        }

        private void FreeLicense_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves the popup with the mouse; DragMove must run while the left button is down.
            DragMove();
        }

        private void txtGridFreeLicenseKeyEdit1_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            var text = textBox.Text;
            // This acts only past six characters. For example, "ABCDEFG" is stored as "ABCDEF" in
            // FreeLicenseKeyPart1, and the seventh character is dropped rather than carried into
            // box 2 before focus moves there.
            if (text.Length > KEY_MAX_LENGTH)
            {
                text = text.Remove(KEY_MAX_LENGTH);
                license.FreeLicenseKeyPart1 = text;
                txtGridFreeLicenseKeyEdit2.Focus();
            }
        }

        private void txtGridFreeLicenseKeyEdit2_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            var text = textBox.Text;
            if (text.Length > KEY_MAX_LENGTH)
            {
                text = text.Remove(KEY_MAX_LENGTH);
                license.FreeLicenseKeyPart2 = text;
                txtGridFreeLicenseKeyEdit3.Focus();
            }
        }

        private void txtGridFreeLicenseKeyEdit3_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            var text = textBox.Text;
            if (text.Length > KEY_MAX_LENGTH)
            {
                text = text.Remove(KEY_MAX_LENGTH);
                license.FreeLicenseKeyPart3 = text;
                txtGridFreeLicenseKeyEdit4.Focus();
            }
        }

        private void txtGridFreeLicenseKeyEdit4_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            var text = textBox.Text;
            // The last box caps at four characters and sends focus back to box 1.
            if (text.Length > KEY_LAST_BOX_LENGTH)
            {
                text = text.Remove(KEY_LAST_BOX_LENGTH);
                license.FreeLicenseKeyPart4 = text;
                txtGridFreeLicenseKeyEdit1.Focus();
            }
        }

        private void FreeLicenseWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                UIHelpers.launch_UserGuide();
                // Marking F1 handled in the preview pass keeps it from reaching other key
                // handlers.
                e.Handled = true;
            }
        }
    }
}
