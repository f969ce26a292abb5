/*
 * Popup dialog that uses its own ICC profile view model as DataContext and passes profile loading
 * straight to it, returning that model's result.
 */
using System.Windows;
using System.Windows.Controls;
using DorveTra.ViewModel;


namespace DorveTra.UserControls
{
    public partial class ImportICCDialog : DorveTra.GUIHelpers.BasePopupWindow
    {
        public ImportICCDialog()
        {
            InitializeComponent();
            this.DataContext = iccProfileView;            
        }

        public bool LoadICCData(string iccProfileName)
        {
            return iccProfileView.LoadICCProfile(iccProfileName);
        }

        private readonly ICCProfileViewModel iccProfileView = new ICCProfileViewModel();
    }
}
