/*
 * Popup window that loads its XAML layout, then binds to an AboutViewModel built with the window
 * itself.
 */
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : BasePopupWindow
    {
        public AboutView()
        {
            InitializeComponent();
            this.DataContext = new AboutViewModel(this);
        }
    }
}
