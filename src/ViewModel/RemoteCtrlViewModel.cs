/*
 * Turns clicks on an on-screen remote control into key codes sent through the MDCUtilityCLIWrapper
 * instance. The constructor wires each of the nine key commands, plus Apply, to a private handler
 * through RelayCommand. Each key handler fetches the wrapper with GetInstance and calls
 * RemoteKeyPressed with a fixed code from 0 to 8 and the isMonitorAllSel flag. That flag is the
 * only state the key handlers share. The RemoteButtonMonSel setter keeps it in step with the bound
 * selection, and the Apply handler sets it again after checking the monitor list.
 */
using ACMApplicationUpdater.Model;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using System.Linq;
using System.Windows.Input;

namespace DorveTra.ViewModel
{
    public class RemoteCtrlViewModel : ViewModelBase
    {
        /// <summary>
        /// Bound command properties. Each one is assigned once in the constructor and runs the
        /// matching private handler with no parameter.
        /// </summary>
        public ICommand OnHomeKeyButtonClick { get; set; }
        public ICommand OnUpKeyButtonClick { get; set; }
        public ICommand OnMenuKeyButtonClick { get; set; }
        public ICommand OnLeftKeyButtonClick { get; set; }
        public ICommand OnOkKeyButtonClick { get; set; }
        public ICommand OnRightKeyButtonClick { get; set; }
        public ICommand OnReturnKeyButtonClick { get; set; }
        public ICommand OnDownKeyButtonClick { get; set; }
        public ICommand OnInfoKeyButtonClick { get; set; }
        public ICommand OnApplyClick { get; set; }

        /// <summary>
        /// True only when RemoteButtonMonSel is All. It is passed unchanged as the first argument
        /// of every RemoteKeyPressed call.
        /// </summary>
        private bool isMonitorAllSel = false;

        /// <summary>
        /// Defaults to Selected, so isMonitorAllSel starting as false matches it.
        /// </summary>
        private MonitorsSelection _remoteButtonMonSel = MonitorsSelection.Selected;
        public MonitorsSelection RemoteButtonMonSel
        {
            set
            {
                // Any value other than All, including Selected, clears the flag. The notification
                // fires on every set, even when the value is unchanged.
                _remoteButtonMonSel = value;
                if (_remoteButtonMonSel == MonitorsSelection.All)
                {
                    isMonitorAllSel = true;
                }
                else
                {
                    isMonitorAllSel = false;
                }
                OnPropertyChanged("RemoteButtonMonSel");
            }

            get
            {
                return _remoteButtonMonSel;
            }

        }


        public RemoteCtrlViewModel()
        {
            OnHomeKeyButtonClick = new RelayCommand(OnHomeKeyRemoteBtnClick);
            OnUpKeyButtonClick = new RelayCommand(OnUpKeyRemoteBtnClick);
            OnMenuKeyButtonClick = new RelayCommand(OnMenuKeyRemoteBtnClick);
            OnLeftKeyButtonClick = new RelayCommand(OnLeftKeyRemoteBtnClick);
            OnOkKeyButtonClick = new RelayCommand(OnOkKeyRemoteBtnClick);
            OnRightKeyButtonClick = new RelayCommand(OnRightKeyRemoteBtnClick);
            OnReturnKeyButtonClick = new RelayCommand(OnReturnKeyRemoteBtnClick);
            OnDownKeyButtonClick = new RelayCommand(OnDownKeyRemoteBtnClick);
            OnInfoKeyButtonClick = new RelayCommand(OnInfoKeyRemoteBtnClick);
            OnApplyClick = new RelayCommand(OnApplyBtnClick);
        }

        private void OnApplyBtnClick()
        {
            // Counts monitors whose status is anything but NotConnected. With none, or with an
            // empty collection, a message is shown and the flag is left as it was.
            if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.MonitorStatus != Status.NotConnected) < 1)
            {
                ACMMessageBox.Show("Please connect a monitor first.", "Monitor Settings");
                return;
            }
            else if (RemoteButtonMonSel == MonitorsSelection.Selected && LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
            {
                // This check applies only in Selected mode; in All mode no monitor needs to be
                // ticked for Apply to pass.
                ACMMessageBox.Show("Please select a monitor.", "Monitor Settings");
                return;
            }
            else
            {
                // Reached only after both checks pass. It applies the same rule as the property
                // setter, so later key presses use the current selection.
                isMonitorAllSel = RemoteButtonMonSel == MonitorsSelection.All ? true : false;
            }
        }

        private void OnHomeKeyRemoteBtnClick()
        {
            // Home sends code 0. The other handlers follow the same two steps with Up 1, Menu 2,
            // Left 3, Ok 4, Right 5, Return 6, Down 7 and Info 8.
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            // Sends with whatever isMonitorAllSel holds at click time. The key handlers themselves
            // do not check connection or selection.
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 0);
        }

        private void OnUpKeyRemoteBtnClick()
        {
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 1);
        }

        private void OnMenuKeyRemoteBtnClick()
        {
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 2);
        }

        private void OnLeftKeyRemoteBtnClick()
        {
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 3);
        }

        private void OnOkKeyRemoteBtnClick()
        {
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 4);
        }

        private void OnRightKeyRemoteBtnClick()
        {
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 5);
        }

        private void OnReturnKeyRemoteBtnClick()
        {
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 6);
        }

        private void OnDownKeyRemoteBtnClick()
        {
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 7);
        }

        private void OnInfoKeyRemoteBtnClick()
        {
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
            mdcUtilityCLIWrapper.RemoteKeyPressed(isMonitorAllSel, 8);
        }
    }
}
