using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;

using System.Windows.Controls;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for GammaVerification.xaml
    /// </summary>
    public partial class GammaVerification : UserControl
    {
        // Source of values
        private readonly CalibrationSettingsView calibSettingView = new CalibrationSettingsView();

        // ctor
        public GammaVerification()
        {
            // The view model is created as a field initialiser, so it exists before
            // InitializeComponent and the DataContext assignment.
            InitializeComponent();

            // Setting the data context for display ability
            this.DataContext = calibSettingView;
        }
    }
}
