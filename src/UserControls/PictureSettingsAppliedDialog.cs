/*
 * Shown after picture settings are applied; its next-step button switches the main window to the
 * calibration tab and closes.
 */
namespace DorveTra.UserControls
{
    using DorveTra.GUIHelpers;
    using System.Windows;

    public partial class PictureSettingsAppliedDialog : BasePopupWindow
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PictureSettingsAppliedDialog()
        {
            InitializeComponent();
        }
        #endregion

        private void NextStepClick(object sender, RoutedEventArgs e)
        {
            // Assumes the application's main window is a MainWindow.
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
            mainWindow.tabHeaderCalibration.IsSelected = true;
            this.Close();
        }
    }
}
