/*
 * Popup window for a monitor's settings tabs. The constructor starts a background worker and
 * blocks on an indeterminate progress dialog until the worker completes and closes it. If the
 * display monitor is connected, the worker reads its current settings through the MDC wrapper with
 * the monitor-settings callback installed. ShowDialog makes every monitor's text visible and
 * pushes its data to the video wall adapter before showing the window. PrevIndex tracks tab
 * changes, so a switch to the uniformity-reset tab on a display that is not an ACM monitor can be
 * reverted.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using MDCUtilityCLIWrapper;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for MonitorSettings.xaml
    /// </summary>
    public partial class MonitorSettings : BasePopupWindow
    {
        private const int FIVE = 5;
        public int PrevIndex = -1;
        /// <summary>
        /// Modal progress dialog that the constructor shows and RunWorkerCompleted closes.
        /// </summary>
        private readonly ProgressBarIndeterminate progress;
        public MonitorSettings()
        {
            this.InitializeComponent();
            progress = new ProgressBarIndeterminate();
            BackgroundWorker getComponentData = new BackgroundWorker();
            getComponentData.DoWork += this.GetComponentData_DoWork;
            getComponentData.RunWorkerCompleted += this.GetComponentData_RunWorkerCompleted;
            getComponentData.Disposed += (o, e) => getComponentData = null;
            // The worker must start before ShowDialog, because ShowDialog blocks the constructor
            // until the progress window closes.
            getComponentData.RunWorkerAsync();
            progress.ShowDialog();
        }

        private void GetComponentData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IDisposable disposable = sender as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            if (null != progress)
                progress.Close();
        }

        /// <summary>
        /// Hides the base ShowDialog rather than overriding it, so this preparation runs only when
        /// the call is made through a MonitorSettings reference.
        /// </summary>
        public bool? ShowDialog()
        {
            foreach (var monitor in LFDSettingsModel.Current.MonitorCollection)
            {
                monitor.MonitorTextVisible = Visibility.Visible;
                monitor.PushDataToVideoWallAdapter();
            }
            return base.ShowDialog();
        }

        #region Events

        public void SetTabcontrolIndex(int index)
        {
            // Also setting PrevIndex gives the selection handler a tab to fall back to.
            this.MoinitorSettingTab.SelectedIndex = PrevIndex = index;
        }

        private void TabControl_MonitorSelChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes while the window is hidden, such as those made before it
            // is shown.
            if (!this.IsVisible)return;
            var tabItem = sender as TabControl;
            if (tabItem != null)
            {
                // Tab index 5 is the one whose warning is titled Reset Uniformity; only a display
                // monitor of type ACM may stay on it.
                if (tabItem.SelectedIndex == 5)
                {
                    var monitor = LFDSettingsModel.Current.DisplayMonitor;
                    if (monitor == null || monitor.MonitorType != MonitorTypeEnum.ACM)
                    {
                        e.Handled = false;
                        // The revert and the message are deferred through the dispatcher, so the
                        // selection changes back after the current change finishes. For example,
                        // moving from tab 2 to tab 5 on a non-ACM display returns to tab 2.
                        // PrevIndex is not updated on this path.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            tabItem.SelectedIndex = PrevIndex;
                            ACMMessageBox.Show(this, "The connected display does not support this feature.", "Reset Uniformity", ACMMessageBoxType.OK, false, true);
                        }));
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                    // Only tabs other than 5 are remembered here, so this handler never stores 5
                    // in PrevIndex.
                    PrevIndex = tabItem.SelectedIndex;
                }

            }
            else
            {
                e.Handled = true;
            }
        }
        private void GetComponentData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (LFDSettingsModel.Current.DisplayMonitor != null && LFDSettingsModel.Current.DisplayMonitor.MonitorStatus != Status.NotConnected)
                {
                    MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mDCUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
                    LFDSettingsModel.Current.ConnectionObj.SetCallbackForMonitorSettings();
                    mDCUtilityCLIWrapper.GetCurrentLFDSettings(false);
                }
            }
            finally
            {
                // Runs whether the read throws, completes or is skipped, so the connection
                // callback is always reset.
                LFDSettingsModel.Current.ConnectionObj.ResetCallback();    
            }
        }

        #endregion 
    }
}
