/*
 * Dialog that lists monitors for firmware update, keeps the "select all" box in step with each
 * monitor's check box, and shows update progress. Progress arrives from one of two protocol
 * wrappers, chosen by the cable type of the current display monitor, and is moved onto the UI
 * thread before it touches the view model items. The window also refuses to close while an update
 * is running.
 */
using DorveTra.ViewModel;
using MACProtocolCLIWrapper;
using MDCUtilityCLIWrapper;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for UpdateMonitor.xaml
    /// </summary>
    public partial class UpdateMonitor
    {
        private readonly UpdateMonitorViewModel updateMonitorViewModel = new UpdateMonitorViewModel();

        public UpdateMonitor()
        {
            // Only one progress source is subscribed: the MAC protocol wrapper for RJ45 cables,
            // the MDC utility wrapper for every other cable type.
            if (LFDSettingsModel.Current.DisplayMonitor.Cable == Common.CableType.RJ45)
            {
                MACProtocolWrapper macProtocolWrapper = MACProtocolWrapper.GetInstance();
                macProtocolWrapper.OnShowFwUpdateProgress += MACProtocolCallback_OnShowFwUpdateProgress;
            }
            else
            {
                MDCUtilityCLIWrapper.MDCUtilityCLIWrapper MDCUtilityPortal = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
                MDCUtilityPortal.OnShowFwUpdateProgress += SerialSTM32ProtocolCallback_OnShowFwUpdateProgress;
            }
            DataContext = updateMonitorViewModel;
            InitializeComponent();
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Select-all becomes true only when every monitor whose CanUpdateBePerformed is
            // anything other than false is checked; monitors that cannot be updated are ignored.
            bool isAllMonitorsChecked = true;

            foreach (UpdateMonitorInfo monitor in updateMonitorViewModel.UpdateMonitorCollection)
            {
                if ((monitor.CanUpdateBePerformed != false) && !monitor.IsMonitorChecked)
                {
                    isAllMonitorsChecked = false;
                    break;
                }
            }

            updateMonitorViewModel.EnableDisableUpdateButton();
            updateMonitorViewModel.IsSelectAllChecked = isAllMonitorsChecked;
        }

        /// <summary>
        /// One unchecked monitor is enough to clear select-all, so no scan is needed here.
        /// </summary>
        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            updateMonitorViewModel.EnableDisableUpdateButton();
            updateMonitorViewModel.IsSelectAllChecked = false;
        }

        private void SelectAllMonitorsChkBx_Click(object sender, RoutedEventArgs e)
        {
            var chkbx = sender as CheckBox;
            var IsChecked = chkbx.IsChecked.Value;

            foreach (UpdateMonitorInfo monitor in updateMonitorViewModel.UpdateMonitorCollection)
            {
                if (IsChecked)
                {
                    // Select-all checks only monitors that can be updated and clears the rest, so
                    // a monitor that cannot be updated never stays checked.
                    if (monitor.CanUpdateBePerformed != false)
                        monitor.IsMonitorChecked = true;
                    else
                        monitor.IsMonitorChecked = false;
                }
                else
                    monitor.IsMonitorChecked = false;
            }
        }

        private void MACProtocolCallback_OnShowFwUpdateProgress(string sIP, int percentage)
        {
            // The wrapper calls this callback directly; Dispatcher.Invoke runs the update on the
            // window's UI thread before it touches bound items.
            this.Dispatcher.Invoke(() =>
            {
                // The progress is matched to a monitor by IP address; a report for an IP not in
                // the list is dropped.
                var monitorDetails = (DataContext as UpdateMonitorViewModel).UpdateMonitorCollection.FirstOrDefault(m => m.Device_Port_IP == sIP);
                if (monitorDetails != null)
                {
                    monitorDetails.Percentage = percentage;
                }
            });
        }

        /// <summary>
        /// The serial callback carries no device identity, so the same percentage is applied to
        /// every checked monitor.
        /// </summary>
        private void SerialSTM32ProtocolCallback_OnShowFwUpdateProgress(int percentage)
        {
            this.Dispatcher.Invoke(() =>
            {
                foreach (UpdateMonitorInfo m in (DataContext as UpdateMonitorViewModel).UpdateMonitorCollection.Where(m => m.IsMonitorChecked))
                {
                    m.Percentage = percentage;
                }
            });
        }

        private void UpdateMonitorWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is widened by 55 pixels when the Set ID column is visible; the height
            // stays 509 in both layouts.
            if (updateMonitorViewModel.IsSetIDVisible)
            {
                Width = 537;
                Height = 509;
                gridUpdateMonitor.Height = 467;
                gridUpdateMonitor.Width = 517;
            }
            else
            {
                Width = 482;
                Height = 509;
                gridUpdateMonitor.Height = 467;
                gridUpdateMonitor.Width = 462;
            }

            // Monitor data is loaded on Loaded, after the layout has been sized.
            updateMonitorViewModel.LoadInitialLFDData();
        }

        private void UpdateMonitorWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Supressed the popup to close if update in progress
            if (updateMonitorViewModel.IsUpdateInProgress == true)
            {
                e.Cancel = true;
            }
        }
    }
}
