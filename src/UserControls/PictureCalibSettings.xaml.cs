namespace DorveTra.UserControls
{
    using DorveTra.ViewModel;
    using System.Windows.Controls;
    using DorveTra.Common;
    using System.Windows;
    using DorveTra.GUIHelpers;

    /// <summary>
    /// Interaction logic for PictureCalibSettings.xaml
    /// </summary>
    public partial class PictureCalibSettings
    {
        #region Fields

        private readonly CalibrationSettingsView calibSettingView = new CalibrationSettingsView();

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor to initialize this member
        /// </summary>
        public PictureCalibSettings()
        {
            InitializeComponent();
            // One view model instance is created with this control and lives as long as it does.
            // The XAML bindings resolve against it.
            this.DataContext = calibSettingView;
        }
        #endregion

    }
}
