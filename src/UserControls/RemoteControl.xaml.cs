/*
 * Hosts the remote-control view and binds it to a `RemoteCtrlViewModel` instance that this control
 * creates and keeps for its own lifetime.
 */
using System.Windows.Controls;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for RemoteControl.xaml
    /// </summary>
    public partial class RemoteControl : UserControl
    {
        private readonly RemoteCtrlViewModel remoteCtrlView = new RemoteCtrlViewModel();
        public RemoteControl()
        {
            this.InitializeComponent();
            this.DataContext = remoteCtrlView;
        }
    }
}
