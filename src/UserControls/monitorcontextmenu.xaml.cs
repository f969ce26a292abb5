/*
 * Hosts the monitor context menu defined in its XAML; the code only loads that markup.
 */
using System.Windows.Controls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for MonitorContextMenu.xaml
    /// </summary>
    public partial class MonitorContextMenu : UserControl
    {
        public MonitorContextMenu()
        {
            this.InitializeComponent();
        }
    }
}
