/*
 * Hosts the uniformity calibration settings and sets a new CalibrationSettingsView as DataContext
 * before InitializeComponent, so XAML bindings resolve against it from the start.
 */
using System.Windows.Controls;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for UniformityCalibSettings.xaml
    /// </summary>
    public partial class UniformityCalibSettings : UserControl
    {
        public UniformityCalibSettings()
        {
            CalibrationSettingsView calibrationSettingsView = new CalibrationSettingsView();
            DataContext = calibrationSettingsView;
            InitializeComponent();
        }
    }
}
