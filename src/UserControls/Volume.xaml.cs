/*
 * Code-behind for the volume panel. It snapshots the mute state, volume and apply-to scope when
 * loaded. On Apply it sends volume and mute commands through the MDC wrapper, based on how the
 * values differ from that snapshot. Apply first validates the selection, then runs HandleFormData
 * on a BackgroundWorker while a modal wait window is shown, and the completion handler closes that
 * window. Afterwards the snapshot is updated and each affected monitor's MonitorSettingsText shows
 * the result. Two converters turn a bool into icon visibility.
 */
#region Directives
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DorveTra.CommonControls;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using System.Threading;
using System.Linq;
using DorveTra.ViewModel.Monitors;
#endregion

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for Volume.xaml
    /// </summary>
    public partial class Volume : UserControl
    {
        #region Members
        private BindingExpression be;
        /// <summary>
        /// Snapshot taken on load and refreshed after each apply; HandleFormData compares against
        /// these values to decide which commands to send.
        /// </summary>
        private bool oldMuteState;
        private int oldVolume;
        private DorveTra.Common.MonitorsSelection oldVolumeApplyTo;
        /// <summary>
        /// Modal wait window, created on each apply and closed by worker_RunWorkerCompleted.
        /// </summary>
        private ProgressBarIndeterminate pleaseWaitWindow;
        #endregion

        #region Constructor
        public Volume()
        {
            this.InitializeComponent();
            this.DataContext = LFDSettingsModel.Current;
            Loaded += OnWindowLoaded;
        }

        #endregion



        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            this.oldMuteState = LFDSettingsModel.Current.DisplayMonitor.IsMute;
            this.oldVolume = LFDSettingsModel.Current.DisplayMonitor.Volume;
            this.oldVolumeApplyTo = LFDSettingsModel.Current.VolumeApplyTo;
            this.radioSelected.Focus();
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            //Applying settings to LFD
            if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.MonitorStatus != Status.NotConnected) < 1)
            {
                // Nothing is sent when every monitor is NotConnected, or when the scope is
                // Selected but no monitor is selected.
                ACMMessageBox.Show("Please connect a monitor first.", "Monitor Settings");
            }
            else if (LFDSettingsModel.Current.VolumeApplyTo == MonitorsSelection.Selected && 
                LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
            {
                ACMMessageBox.Show("Please select a monitor.", "Monitor Settings");
            }
            else
            {
                //Wait Window
                //Show pleasewaitWindow for the arranging monitors
                pleaseWaitWindow = new ProgressBarIndeterminate();
                // The owner is the nearest ancestor window of this control, so the wait dialog is
                // modal to it.
                pleaseWaitWindow.Owner = UIHelpers.FindAncestor<Window>(this);
                //Run the backgroundworker to activate the please wait window
                BackgroundWorker worker = new BackgroundWorker();
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                worker.DoWork += worker_DoWork;
                worker.Disposed += new EventHandler(delegate(object o, EventArgs ex) { worker = null; });
                // RunWorkerAsync comes before ShowDialog. The completion handler is marshalled
                // back to this UI thread, so it can run only once ShowDialog's modal loop is
                // pumping, and Close never comes before the dialog opens. The same loop lets the
                // worker's Dispatcher.Invoke run while this handler is blocked.
                worker.RunWorkerAsync();
                pleaseWaitWindow.ShowDialog();
            }
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IDisposable BackGroupWkr = sender as IDisposable;
            // Disposing raises Disposed, which clears the local worker reference in Apply_Click.
            if (BackGroupWkr != null) { BackGroupWkr.Dispose(); }
            if (e.Error != null)
            {
                Logger.Log(e.Error);
                // On an exception, HandleFormData never reaches its own ResetCallback, so it is
                // called here instead.
                LFDSettingsModel.Current.ConnectionObj.ResetCallback();
            }
            // Closed on success and on error alike, which ends ShowDialog in Apply_Click.
            this.pleaseWaitWindow.Close();
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            HandleFormData();
        }

        private void HandleFormData()
        {
            // This runs on the worker thread, so the binding expression is reached through the
            // dispatcher. Invoke waits, so the slider value is in DisplayMonitor.Volume before it
            // is read below.
            this.Dispatcher.Invoke(new Action(() =>
            {
                be = sldrVolume.GetBindingExpression(SpinnerWithSlider.ControlValueProperty);
                be.UpdateSource();
            }));
            LFDSettingsModel lfdSetting = LFDSettingsModel.Current;
            // Paired with ResetCallback at the end of this method, or with the one in the
            // completion handler on error.
            lfdSetting.ConnectionObj.SetCallbackForMonitorSettings();
            if (lfdSetting.MonitorCollection.Count > 0)
            {
                MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcWrapObj = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
                int volume = lfdSetting.DisplayMonitor.Volume;
                bool isMuteOn = lfdSetting.DisplayMonitor.IsMute;
                bool bShowVolumeMsg = false;
                bool bShowMuteMsg = false;


                // A volume command goes out when the value changed, or when the scope just
                // switched to All while mute is off. For example, a volume of 20 both before and
                // after, with the scope changed from Selected to All and mute off, sends
                // ChangeVolume(true, 20). The first argument is true exactly when the scope is
                // All.
                if ((this.oldVolume != volume) ||
                    ((this.oldVolumeApplyTo != lfdSetting.VolumeApplyTo) && (lfdSetting.VolumeApplyTo == MonitorsSelection.All) && (isMuteOn == false)))
                {
                    if (lfdSetting.VolumeApplyTo == MonitorsSelection.All)
                    {
                        mdcWrapObj.ChangeVolume(true, volume);
                    }
                    else
                    {
                        mdcWrapObj.ChangeVolume(false, volume);
                    }
                    bShowVolumeMsg = true;
                }

                this.oldVolume = lfdSetting.DisplayMonitor.Volume;
                // At first a mute message is wanted whenever the mute flag differs from the load
                // or last-apply snapshot.
                if (this.oldMuteState != isMuteOn)
                {
                    bShowMuteMsg = true;
                }

                // After a volume command this is decided again. isMuteOn was read before
                // ChangeVolume, so bShowMuteMsg becomes true only if DisplayMonitor.IsMute no
                // longer equals that earlier value; this replaces the snapshot comparison.
                if (bShowVolumeMsg)
                {
                    if (isMuteOn == lfdSetting.DisplayMonitor.IsMute)
                        bShowMuteMsg = false;
                    else
                        bShowMuteMsg = true;
                }

                // When both a volume and a mute command are sent, this worker thread waits 1.5
                // seconds between them.
                if (bShowVolumeMsg && bShowMuteMsg)
                    Thread.Sleep(1500);

                // A mute command carrying the current mute state is also sent whenever the scope
                // just switched to All, even with no mute change.
                if (bShowMuteMsg || ((this.oldVolumeApplyTo != lfdSetting.VolumeApplyTo) && (lfdSetting.VolumeApplyTo == MonitorsSelection.All)))
                {
                    if (lfdSetting.VolumeApplyTo == MonitorsSelection.All)
                    {
                        mdcWrapObj.MuteVolume(true, isMuteOn);
                    }
                    else
                    {
                        mdcWrapObj.MuteVolume(false, isMuteOn);
                    }
                }


                // The snapshots now match what was applied, so the next Apply compares against
                // these values.
                this.oldMuteState = lfdSetting.DisplayMonitor.IsMute;
                this.oldVolumeApplyTo = lfdSetting.VolumeApplyTo;

                foreach (MonitorInfoModel lfd in lfdSetting.MonitorCollection)
                {
                    // Only connected monitors in the current scope get text: the selected ones for
                    // Selected, every connected one for All.
                    if (lfd.MonitorStatus != Status.NotConnected && ((lfdSetting.VolumeApplyTo == MonitorsSelection.Selected && lfd.IsMonitorSelected == true) ||
                        lfdSetting.VolumeApplyTo == MonitorsSelection.All))
                    {
                        // Precedence is volume, then mute on, then mute off, and the volume text
                        // uses each monitor's own Volume. If no case applies, the previous text is
                        // kept.
                        if (bShowVolumeMsg)
                        {
                            lfd.MonitorSettingsText = "Volume: " + lfd.Volume;
                            continue;
                        }
                        else if (isMuteOn)
                        {
                            lfd.MonitorSettingsText = "Mute: ON";
                            continue;
                        }
                        else if (bShowMuteMsg)
                        {
                            lfd.MonitorSettingsText = "Mute: OFF";
                            continue;
                        }
                    }
                }
            }

            //Setting back the callback_seq to PMPCallback, this is required for faster response.
            lfdSetting.ConnectionObj.ResetCallback();
            }

            private void imgMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // Moves focus to gridVolume and clears IsMute; imgVolume_MouseLeftButtonDown below
                // does the same but sets IsMute.
                gridVolume.Focus();
                LFDSettingsModel.Current.DisplayMonitor.IsMute = false;
            }

            private void imgVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                gridVolume.Focus();
                LFDSettingsModel.Current.DisplayMonitor.IsMute = true;
            }

        private void imgMaxVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.sldrVolume.ControlValue = this.sldrVolume.Maximum;
        }

            /// <summary>
            /// UnMute the display, when user is manually changing the volume
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void volumeChanged(object sender, EventArgs e)
            {
                try
                {
                    SliderValueChangedEventArgs args = e as SliderValueChangedEventArgs;
                    // Only SliderValueChangedEventArgs with Valuechange set cause an unmute; other
                    // event args are ignored, and any exception is logged, not rethrown.
                    if (args != null && args.Valuechange == true)
                    {
                        LFDSettingsModel.Current.DisplayMonitor.IsMute = false;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

            }
    }


    /// <summary>
    /// Class to get the converted value for Volume icon visible or collapsed state
    /// </summary>
    public class VolumeIconConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True collapses the volume icon and false shows it; the value must be a bool or the
            // cast throws.
            return ((bool)value == true) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Visibility)value == Visibility.Visible) ? true : false;
        }

        #endregion
    }


    /// <summary>
    /// Class to get the converted value for Mute icon visible or collapsed state
    /// </summary>
    public class MuteIconConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The reverse of VolumeIconConverter's Convert: true shows the mute icon and false
            // collapses it, so for the same input the two converters give opposite visibilities.
            return ((bool)value == true) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Visibility)value == Visibility.Visible) ? false : true;
        }

        #endregion
    }
}
