/*
 * Popup dialog for choosing an internal test pattern. Clicking a pattern image maps that image's
 * Uid to a pattern value on the dialog's own view model, then asks the model to update its pattern
 * image. The same view model is the DataContext, so bound controls reflect the selection.
 * EnableControls lets the caller switch the monitor scope radios and the apply and remove buttons
 * on or off together.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorveTra.ViewModel;
using DorveTra.Common;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for InternalPatterndialog.xaml
    /// </summary>
    public partial class InternalPatterndialog : DorveTra.GUIHelpers.BasePopupWindow
    {
        public InternalPatterndialog()
        {
            InitializeComponent();
            this.DataContext = IntPatternView;      
        }

        /// <summary>
        /// Toggles all four action controls as a group. The pattern images are not among them, so a
        /// pattern can still be picked while these are disabled.
        /// </summary>
        public void EnableControls(bool enable)
        {
            if(enable == true) {
                SelectedMonitorsRadio.IsEnabled = true;
                AllMonitorsRadio.IsEnabled = true;
                ApplyButton.IsEnabled = true;
                RemoveButton.IsEnabled = true;
            }
            else {
                SelectedMonitorsRadio.IsEnabled = false;
                AllMonitorsRadio.IsEnabled = false;
                ApplyButton.IsEnabled = false;
                RemoveButton.IsEnabled = false;
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each clickable image is told apart by its Uid. Any Uid not listed here falls to
            // NONE_PATTERN.
            UIElement iElem = (sender as UIElement);
            switch (iElem.Uid)
            {
                case "WhiteImage":
                    IntPatternView.patternSelection = INTERNALPATTERNS.WHITE_PATTERN;
                    break;
                case "BlackImage":
                    IntPatternView.patternSelection = INTERNALPATTERNS.BLACK_PATTERN;
                    break;
                case "RedImage":
                    IntPatternView.patternSelection = INTERNALPATTERNS.RED_PATTERN;
                    break;
                case "GreenImage":
                    IntPatternView.patternSelection = INTERNALPATTERNS.GREEN_PATTERN;
                    break;
                case "BlueImage":
                    IntPatternView.patternSelection = INTERNALPATTERNS.BLUE_PATTERN;
                    break;
                case "Gray64Image":
                    IntPatternView.patternSelection = INTERNALPATTERNS.GRAY64_PATTERN;
                    break;
                case "Gray128Image":
                    IntPatternView.patternSelection = INTERNALPATTERNS.GRAY128_PATTERN;
                    break;
                case "Gray192Image":
                    IntPatternView.patternSelection = INTERNALPATTERNS.GRAY192_PATTERN;
                    break;
                default:
                    IntPatternView.patternSelection = INTERNALPATTERNS.NONE_PATTERN;
                    break;
            }
            // Runs after every click, including one with an unknown Uid, so the model refreshes
            // its image for the selection just stored.
            IntPatternView.UpdatePatternImage();
        }

        private readonly InternalPatternView IntPatternView = new InternalPatternView();
    }
}
