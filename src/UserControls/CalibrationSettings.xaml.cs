/*
 * Popup window that binds its XAML to a private CalibrationSettingsView and registers itself
 * through that view type's static SetCalibrationDlgInst call.
 */
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using System.Windows;

namespace DorveTra.UserControls
{    
    public partial class CalibrationSettings : BasePopupWindow
    {
        private readonly CalibrationSettingsView calibSettingView = new CalibrationSettingsView();
        
        public CalibrationSettings()
        {
            InitializeComponent();
            DataContext = calibSettingView;
            CalibrationSettingsView.SetCalibrationDlgInst(this);
        }
    }
}
