/*
 * Resets uniformity on ACM monitors from a dialog. The work runs on a BackgroundWorker while a
 * modal indeterminate progress window blocks input. The Apply handler checks the monitor list,
 * starts the worker and then shows the progress window. The worker's DoWork calls
 * WorkflowCLIWrapper.UniformityResetOperation for each monitor that qualifies. RunWorkerCompleted
 * then disposes the worker and closes the window. The progressWindow field is the state shared
 * between Apply and the completion handler.
 */
using ACMApplicationUpdater.Model;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.UserControls;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace DorveTra.ViewModel
{
    public class ResetUniformityView : ViewModelBase
    {
        private ProgressBarIndeterminate progressWindow;
        /// <summary>
        /// Optional owning dialog. When it is null, the progress window is shown without an owner.
        /// </summary>
        private readonly ResetUniformity parentDialog = null;

        public ICommand OnApplyClick { get; set; }

        private MonitorsSelection _resetUnifBtnMonSel = MonitorsSelection.Selected;
        public MonitorsSelection ResetUnifBtnMonSel
        {
            set
            {
                _resetUnifBtnMonSel = value;
                OnPropertyChanged("ResetUnifBtnMonSel");
            }

            get
            {
                return _resetUnifBtnMonSel;
            }
        }

        private bool enableBtn = true;
        public bool EnableBtn
        {
            set
            {
                enableBtn = value;
                OnPropertyChanged("EnableBtn");
            }

            get
            {
                return enableBtn;
            }
        }

        public ResetUniformityView(ResetUniformity parentDialog = null)
        {
            this.parentDialog = parentDialog;
            OnApplyClick = new RelayCommand(OnApplyBtnClick);
        }

        private void OnApplyBtnClick()
        {
            if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.MonitorStatus != Status.NotConnected) < 1)
            {
                ACMMessageBox.Show("Please connect a monitor first.", "Monitor Settings");
                return;
            }
            else if (ResetUnifBtnMonSel == MonitorsSelection.Selected && LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
            {
                ACMMessageBox.Show("Please select a monitor.", "Monitor Settings");
                return;
            }
            else
            {
                // Each click creates a new progress window and overwrites the field. The
                // completion handler closes whichever window the field holds at that moment.
                progressWindow = new ProgressBarIndeterminate();
                if(parentDialog != null)
                    progressWindow.Owner = UIHelpers.FindAncestor<DorveTra.GUIHelpers.BasePopupWindow>(parentDialog);

                BackgroundWorker resetUniformityBackgroundWorker = new BackgroundWorker();
                resetUniformityBackgroundWorker.DoWork += ResetUniformityBackgroundWorker_DoWork;
                resetUniformityBackgroundWorker.RunWorkerCompleted += ResetUniformityBkgWorker_RunWorkerCompleted;
                // Only clears the local variable captured by the lambda; the worker object itself
                // is not changed.
                resetUniformityBackgroundWorker.Disposed += (o, e) => { resetUniformityBackgroundWorker = null; };
                // The worker must start before ShowDialog, because ShowDialog blocks this handler
                // until the window closes. RunWorkerCompleted is raised back on this UI thread,
                // where the dialog's message loop lets it run and close the window.
                resetUniformityBackgroundWorker.RunWorkerAsync();
                progressWindow.ShowDialog();
            }
        }

        private void ResetUniformityBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and reads both the selection and the shared
            // MonitorCollection from there.
            bool monitorSelectionAll = ResetUnifBtnMonSel == MonitorsSelection.All ? true : false;
            WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();

            if (monitorSelectionAll)
            {
                foreach (MonitorInfoModel mon in LFDSettingsModel.Current.MonitorCollection)
                {
                    // Example: with one disconnected monitor, one connected non-ACM monitor and
                    // one connected ACM monitor, All mode makes exactly one reset call. The Apply
                    // check passes on any connected monitor, so if none of them is ACM, no call is
                    // made.
                    if (mon.MonitorStatus != Status.NotConnected && mon.MonitorType == MonitorTypeEnum.ACM)
                    {
                        workflowCLIWrapper.UniformityResetOperation(mon.VideoWallDataIndex);
                    }
                }
            }
            else
            {
                foreach (MonitorInfoModel mon in LFDSettingsModel.Current.MonitorCollection)
                {
                    // Selected mode adds IsMonitorSelected to the same connected-and-ACM filter.
                    if (mon.IsMonitorSelected && mon.MonitorStatus != Status.NotConnected
                        && mon.MonitorType == MonitorTypeEnum.ACM)
                    {
                        workflowCLIWrapper.UniformityResetOperation(mon.VideoWallDataIndex);
                    }
                }
            }
        }

        private void ResetUniformityBkgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The sender is the worker that raised the event, and it is disposed here once its
            // work has ended.
            System.IDisposable disposable = sender as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            if (progressWindow != null) progressWindow.Close();
        }
    }
}
