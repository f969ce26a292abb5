/*
 * A popup that loads EULA.rtf from the executing assembly's folder into a rich text box. It closes
 * on cancel, can be dragged with the left mouse button and opens the user guide on F1.
 */
using DorveTra.Common;
using DorveTra.GUIHelpers;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for TermsAndConditions.xaml
    /// </summary>
    public partial class TermsAndConditions : BasePopupWindow
    {
        public TermsAndConditions()
        {
            InitializeComponent();

            string prefix = @"file:\";
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            if (!string.IsNullOrEmpty(path) && path.StartsWith(prefix))
            {
                path = path.Substring(prefix.Length, path.Length - prefix.Length) + "\\EULA.rtf";
            }

            // A missing file leaves the box empty and raises no error.
            if (File.Exists(path))
            {
                TextRange range = new TextRange(rtxtEULA.Document.ContentStart, rtxtEULA.Document.ContentEnd);
                using (FileStream fStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    range.Load(fStream, DataFormats.Rtf);
                }
            }
        }

        private void OnCancelDialog(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BasePopupWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void TermsConditons_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                UIHelpers.launch_UserGuide();
                // Marking F1 handled keeps the key from going on to other handlers.
                e.Handled = true;
            }
        }
    }
}
