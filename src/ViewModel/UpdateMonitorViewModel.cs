/*
 * Drives a firmware-update dialog for connected displays, from loading the list of target monitors
 * to reporting each result. LoadInitialLFDData fills the list on a background worker: network
 * monitors are queried for their firmware data, serial monitors are taken from the settings model,
 * and the list is then kept to monitors whose version shares the display monitor's version tag.
 * Browsing for a firmware file reads an info.txt two folders up, compares its name and number with
 * each monitor's version, and marks which monitors may be updated. The Update command then runs a
 * second worker: network monitors are updated in parallel, serial monitors in one batch call.
 * Per-monitor results come back through ProgressChanged, which drives the counters, the status
 * text and the final button state.
 */
#region Using namespace
using ACMApplicationUpdater.Model;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel.Monitors;
using VideoWallUtilityCLIWrapper;
using MACProtocolCLIWrapper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System.Xml.Linq;
using MDCUtilityCLIWrapper;


#endregion

namespace DorveTra.ViewModel
{

    class UpdateMonitorViewModel : ViewModelBase
    {
        /// <summary>
        /// Counters for one update run: set or zeroed when the run starts, advanced in the progress
        /// handler, and zeroed again when the run completes.
        /// </summary>
        private int noOfMonitorsToBeUpdated = 0;
        private int noOfSuccessfullyUpdatedMonitors = 0;
        private int noOfFailedToUpdateMonitors = 0;
        private const int UDE_B_MODEL_NUMBER = 86;
        private const int DEFAULT_DEGREE_OF_PARALLELISM = 5;
        private const int MINIMUM_DEGREE_OF_PARALLELISM = 1;
        private const int MAXIMUM_DEGREE_OF_PARALLELISM = 10;

        /// <summary>
        /// Starts at 5 and is replaced in the constructor by the configured value when that value
        /// is between 1 and 10.
        /// </summary>
        private int maxDegreeOfParallelism = DEFAULT_DEGREE_OF_PARALLELISM;

        string displayMonitorVersionTag = "";

        string fileInfoVersion = "";

        bool isSelectAllChecked = false;

        /// <summary>
        /// True only when the display monitor uses an RS232 cable and its firmware-update protocol
        /// is MAC_PROTOCOL_UDE_B. The protocol is fetched from the video-wall utility on each read.
        /// </summary>
        public bool IsSetIDVisible
        {
            get
            {
                bool isVisible = false;

                VideoWallUtilityCLIWrapper.CVideoWallUtility vwUtil = CVideoWallUtility.GetInstance();

                if (LFDSettingsModel.Current.DisplayMonitor.Cable == CableType.RS232 && vwUtil.GetFWUpdateProtocolVersion(LFDSettingsModel.Current.DisplayMonitor.VideoWallDataIndex) == (int)FWUpdateProtocol.MAC_PROTOCOL_UDE_B)
                {
                    isVisible = true;
                }

                return isVisible;
            }
        }

        public bool IsSelectAllChecked
        {
            set
            {
                isSelectAllChecked = value; ;
                OnPropertyChanged("IsSelectAllChecked");
            }
            get
            {
                return isSelectAllChecked;
            }
        }

        string firmwarePath = string.Empty;
        public string FirmwarePath
        {
            set
            {
                firmwarePath = value; ;
                OnPropertyChanged("FirmwarePath");
            }
            get
            {
                return firmwarePath;
            }
        }

        string transferStatus = string.Empty;
        public string TransferStatus
        {
            set
            {
                transferStatus = value; ;
                OnPropertyChanged("TransferStatus");
            }
            get
            {
                return transferStatus;
            }
        }

        bool enableUpdate = false;
        public bool EnableUpdate
        {
            set
            {
                enableUpdate = value;
                OnPropertyChanged("EnableUpdate");
            }
            get
            {
                return enableUpdate;
            }
        }

        private bool isLoadingData;
        public bool IsLoadingData
        {
            get { return isLoadingData; }
            set
            {
                isLoadingData = value;
                OnPropertyChanged("IsLoadingData");
            }
        }

        /// <summary>
        /// Null until the first run. It is set true when an update starts and false when the worker
        /// completes. While it is true, the cancel command does not close the window.
        /// </summary>
        private bool? isUpdateInProgress;
        public bool? IsUpdateInProgress
        {
            get { return isUpdateInProgress; }
            set
            {
                isUpdateInProgress = value;
                OnPropertyChanged("IsUpdateInProgress");
            }
        }

        private bool isNewSelectionAllowed = true;
        public bool IsNewSelectionAllowed
        {
            get { return isNewSelectionAllowed; }
            set
            {
                isNewSelectionAllowed = value;
                OnPropertyChanged("IsNewSelectionAllowed");
            }
        }

        private string updateButtonText = "Update";
        public string UpdateButtonText
        {
            get
            {
                return updateButtonText;
            }
            set
            {
                updateButtonText = value;
                OnPropertyChanged("UpdateButtonText");
            }
        }

        private string cancelButtonText = "Cancel";
        public string CancelButtonText
        {
            get
            {
                return cancelButtonText;
            }
            set
            {
                cancelButtonText = value;
                OnPropertyChanged("CancelButtonText");
            }
        }


        private bool isUpdateButtonVisible = true;
        public bool IsUpdateButtonVisible
        {
            get { return isUpdateButtonVisible; }
            set
            {
                isUpdateButtonVisible = value;
                OnPropertyChanged("IsUpdateButtonVisible");
            }
        }

        /// <summary>
        /// One worker is used for every update run. It is started from OnUpdateBtnClick and reports
        /// each monitor's result through ProgressChanged.
        /// </summary>
        readonly BackgroundWorker updateMonitors = new BackgroundWorker();

        private ObservableCollection<UpdateMonitorInfo> updateMonitorCollection;
        public ObservableCollection<UpdateMonitorInfo> UpdateMonitorCollection
        {
            get
            {
                return updateMonitorCollection;
            }
            private set
            {
                updateMonitorCollection = value;
                OnPropertyChanged("UpdateMonitorCollection");
            }
        }

        public ICommand OnCancelUpdateMonitorButton { get; set; }

        /// <summary>
        /// Sets up the update worker's handlers and the three commands. It then reads the
        /// parallelism limit from the config file, so the limit is fixed for the life of this view
        /// model.
        /// </summary>
        public UpdateMonitorViewModel()
        {
            updateMonitorCollection = new ObservableCollection<UpdateMonitorInfo>();
            updateMonitors.WorkerSupportsCancellation = true;
            updateMonitors.WorkerReportsProgress = true;
            updateMonitors.DoWork += new DoWorkEventHandler(UpdateMonitors_DoWork);
            updateMonitors.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdateMonitors_RunWorkerCompleted);
            updateMonitors.ProgressChanged += new ProgressChangedEventHandler(UpdateMonitors_ProgressChanged);
            OnCancelUpdateMonitorButton = new DelegateCommand<object>(OnCancelUpdateMonitorButtonClick);
            OnBrowseButtonClick = new RelayCommand(OnBrowseBtnClick);
            OnUpdateButtonClick = new RelayCommand(OnUpdateBtnClick);

            SetMaxDegreeOfParallelism();
        }

        /// <summary>
        /// Each call creates its own loader worker and sets IsLoadingData until the completion
        /// handler clears it. The completion handler disposes the worker, and the Disposed handler
        /// then drops the local reference.
        /// </summary>
        public void LoadInitialLFDData()
        {
            BackgroundWorker fwUpdateLoadInitialDataBackgroundWorker = new BackgroundWorker();
            fwUpdateLoadInitialDataBackgroundWorker.DoWork += FwUpdateLoadInitialData_DoWork;
            fwUpdateLoadInitialDataBackgroundWorker.RunWorkerCompleted += FwUpdateLoadInitialData_RunWorkerCompleted;
            fwUpdateLoadInitialDataBackgroundWorker.Disposed += (o, e) =>
            {
                fwUpdateLoadInitialDataBackgroundWorker = null;
            };
            IsLoadingData = true;
            fwUpdateLoadInitialDataBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Enables Update if at least one monitor is both checked and marked updatable
        /// (CanUpdateBePerformed true). It stops at the first match, and an empty list leaves
        /// Update disabled.
        /// </summary>
        public void EnableDisableUpdateButton()
        {
            bool enable = false;
            foreach (var monitor in UpdateMonitorCollection)
            {
                if (monitor.CanUpdateBePerformed == true && monitor.IsMonitorChecked)
                {
                    enable = true;
                    break;
                }
            }
            EnableUpdate = enable;
        }
        #region Methods

        /// <summary>
        /// Reads the parallelism limit from the update-monitor element of the app config. A value
        /// outside 1 to 10 (for example 0 or 12) falls back to 5. Any exception while loading or
        /// parsing is swallowed, which leaves the current value of 5 in place.
        /// </summary>
        private void SetMaxDegreeOfParallelism()
        {
            try
            {
                XMLHelper xmlHelper = new XMLHelper();
                xmlHelper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
                XElement rootElement = XMLHelper.Parse(xmlHelper.XDoc.ToString());
                XElement updateMonitorElement = XMLHelper.SelectElement(rootElement, StringConstants.CONFIG_UPDATE_MONITOR);
                int degreeOfParallelism = Convert.ToInt32(XMLHelper.GetAttribute(updateMonitorElement, StringConstants.CONFIG_MAX_DEGREE_OF_PARALLELISM_ELEMENT));
                maxDegreeOfParallelism = (degreeOfParallelism >= MINIMUM_DEGREE_OF_PARALLELISM && degreeOfParallelism <= MAXIMUM_DEGREE_OF_PARALLELISM) ? degreeOfParallelism : DEFAULT_DEGREE_OF_PARALLELISM;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Load the monitors to be updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FwUpdateLoadInitialData_DoWork(object sender, DoWorkEventArgs e)
        {
            // The list is built as a local and handed back through e.Result. The bound property is
            // only replaced later, in the completion handler.
            ObservableCollection<UpdateMonitorInfo> UpdateMonitorCollection = new ObservableCollection<UpdateMonitorInfo>();
            CVideoWallUtility vwUtil = CVideoWallUtility.GetInstance();
            MACProtocolWrapper wrp = MACProtocolWrapper.GetInstance();
            // The display monitor's cable decides the whole path. RJ45 queries each network host
            // over the network. Any other cable takes serial monitors straight from the settings
            // model.
            if (LFDSettingsModel.Current.DisplayMonitor.Cable == CableType.RJ45)
            {
                // Takes connected RJ45 monitors that the video-wall utility reports as hosts. A
                // monitor whose FetchInitialData call fails is left out of the list.
                var RJ45Collection = from m in LFDSettingsModel.Current.MonitorCollection where (m.Cable == CableType.RJ45 && m.MonitorStatus != Status.NotConnected && vwUtil.GetIsHostLFD(m.VideoWallDataIndex)) select m;

                foreach (var item in RJ45Collection)
                {
                    string IP = item.IP;
                    int monitorID = item.MonitorID.Value;
                    int dataIndex = item.VideoWallDataIndex;
                    string firmwareCode = string.Empty;
                    string modelName = string.Empty;
                    string firmware = string.Empty;
                    string serial_number = string.Empty;
                    int iFWUpdateProtocolVersion = vwUtil.GetFWUpdateProtocolVersion(item.VideoWallDataIndex);
                    bool isInitSuccessful = wrp.FetchInitialData(IP, ref firmwareCode, ref modelName, ref firmware, ref serial_number);
                    if (isInitSuccessful)
                    {
                        string tempFirmwareCode = "";
                        bool isCannedCmd = false;
                        int group27 = 0;
                        int group29 = 0;
                        int command = 0;
                        vwUtil.GetC4CmdData(item.VideoWallDataIndex, ref isCannedCmd, ref group27, ref group29, ref command);
                        // For commands 16 and 17, the firmware code stored in the settings model
                        // is used. For any other command, the code fetched from the device is
                        // used.
                        if (command == 16 || command == 17)
                            tempFirmwareCode = item.FirmwareCode;
                        else
                            tempFirmwareCode = firmwareCode;

                        FWUpdateProtocol p = FWUpdateProtocol.NOT_SUPPORTED;
                        // Collapses the device's reported protocol into the value passed to
                        // UpdateLFDFirmware. The Tizen B1B2B3, plain MAC and UDE_B values all
                        // become MAC_PROTOCOL, Tizen RevB becomes TIZEN_MAC_PROTOCOL, and any
                        // other value becomes NOT_SUPPORTED.
                        switch (iFWUpdateProtocolVersion)
                        {
                            case ((int)FWUpdateProtocol.MAC_PROTOCOL_TIZEN_B1B2B3):
                            case ((int)FWUpdateProtocol.MAC_PROTOCOL):
                            case ((int)FWUpdateProtocol.MAC_PROTOCOL_UDE_B):
                                p = FWUpdateProtocol.MAC_PROTOCOL;
                                break;
                            case ((int)FWUpdateProtocol.MAC_PROTOCOL_TIZEN_REVB):
                                p = FWUpdateProtocol.TIZEN_MAC_PROTOCOL;
                                break;
                            default:
                                p = FWUpdateProtocol.NOT_SUPPORTED;
                                break;
                        }
                        UpdateMonitorCollection.Add(new UpdateMonitorInfo(IP, monitorID, dataIndex, item.IsMonitorSelected, tempFirmwareCode, p));
                    }

                }
            }
            else 
            {
                // Serial path: only connected RS232 monitors whose protocol is MAC_PROTOCOL_UDE_B.
                // Nothing is queried from the device, and each entry is tagged with
                // SERIAL_STM32_PROTOCOL.
                var RS232Collection = from m in LFDSettingsModel.Current.MonitorCollection where (m.Cable == CableType.RS232 && m.MonitorStatus != Status.NotConnected && vwUtil.GetFWUpdateProtocolVersion(m.VideoWallDataIndex) == (int)FWUpdateProtocol.MAC_PROTOCOL_UDE_B) select m;

                foreach (var item in RS232Collection)
                {
                    DorveTra.ViewModel.Monitors.MonitorInfoModel monitor = item;
                    UpdateMonitorCollection.Add(new UpdateMonitorInfo(monitor.Port, monitor.MonitorID.Value, monitor.VideoWallDataIndex, monitor.IsMonitorSelected, monitor.FirmwareCode, FWUpdateProtocol.SERIAL_STM32_PROTOCOL));
                }
            }
            e.Result = UpdateMonitorCollection;
        }

        private void FwUpdateLoadInitialData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var updateMonitorList = e.Result as ObservableCollection<UpdateMonitorInfo>;
            // The display monitor is found by its video-wall data index. If it is not in the list,
            // or its version is empty, UpdateMonitorCollection is left as it was.
            var displayMonitor = updateMonitorList.FirstOrDefault(m => m.VideoWallDataIndex == LFDSettingsModel.Current.DisplayMonitor.VideoWallDataIndex);
            if (displayMonitor != null)
            {
                string displayMonitorVersion = displayMonitor.CurrentVersion;
                if (!string.IsNullOrEmpty(displayMonitorVersion))
                {
                    // The tag is everything before the last '-' of the display monitor's version,
                    // e.g. "ABC-1010.5" gives "ABC". A version with no '-' is used whole as the tag.
                    int displayMonitorDashIndex = displayMonitorVersion.LastIndexOf('-');
                    displayMonitorVersionTag = displayMonitorDashIndex >= 0 ? displayMonitorVersion.Substring(0, displayMonitorDashIndex) : displayMonitorVersion;
                    // Only monitors whose version contains the tag are kept. Ordering by the
                    // negated check flag puts checked monitors first, because false sorts before
                    // true; ties are then ordered by port or IP, then by device ID.
                    UpdateMonitorCollection = new ObservableCollection<UpdateMonitorInfo>(updateMonitorList
                        .Where(m => m.CurrentVersion.Contains(displayMonitorVersionTag))
                        .OrderBy(m => !m.IsMonitorChecked)
                        .ThenBy(m => m.Device_Port_IP)
                        .ThenBy(m => m.DeviceID)
                    );
                }
            }
            (sender as IDisposable)?.Dispose();
            IsLoadingData = false;
        }

        #endregion
        #region Commands
        /// <summary>
        /// The command parameter is expected to be the dialog window. It is closed only when no
        /// update is running, that is when IsUpdateInProgress is null or false.
        /// </summary>
        private void OnCancelUpdateMonitorButtonClick(Object window)
        {
            var updateInProgress = this.IsUpdateInProgress;
            if(updateInProgress != true)
            {
                (window as Window).Close();
            }
        }

        public ICommand OnBrowseButtonClick { get; set; }

        private void OnBrowseBtnClick()
        {
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Title = "Read Firmware File",
                Filter = "msd/bem file|*.msd;*.bem"
            };

            CVideoWallUtility vwUtil = CVideoWallUtility.GetInstance();
            int fwUpdateProtocolVersion = vwUtil.GetFWUpdateProtocolVersion(LFDSettingsModel.Current.DisplayMonitor.VideoWallDataIndex);
            // When the display monitor uses Tizen RevB, the dialog offers only .bem files;
            // otherwise it offers both .msd and .bem.
            if (fwUpdateProtocolVersion == (int)FWUpdateProtocol.MAC_PROTOCOL_TIZEN_REVB) 
                fileDialog.Filter = "bem file|*.bem";

            bool? result = fileDialog.ShowDialog();

            // A cancelled dialog leaves the current FirmwarePath and the monitors' flags
            // unchanged.
            if (result == true && !string.IsNullOrEmpty(fileDialog.FileName))
            {
                FirmwarePath = fileDialog.FileName;
                ReadFirmwareFileVersion();
            }
        }

        /// <summary>
        /// Looks for info.txt two folder levels above the firmware file. For example,
        /// C:\fw\pkg\bin\a.bem leads to C:\fw\pkg\info.txt. A missing file empties fileInfoVersion
        /// before validation runs.
        /// </summary>
        private void ReadFirmwareFileVersion()
        {
            string folderPath = FirmwarePath.Substring(0, FirmwarePath.LastIndexOf("\\"));
            folderPath = folderPath.Substring(0, folderPath.LastIndexOf("\\"));
            folderPath = folderPath + "\\info.txt";
            if (File.Exists(folderPath))
            {
                string fileVersion = File.ReadAllText(folderPath);
                // Only trailing '\n' characters are removed. The text is later split at its last
                // space into a name and a number.
                fileInfoVersion = fileVersion.TrimEnd('\n');
            }
            else
            {
                fileInfoVersion = string.Empty;
            }
            CanUpdateBePerformed();
        }

        /// <summary>
        /// Sets each monitor's CanUpdateBePerformed: true when names match and the file's number is
        /// higher, false when names match but the number is not higher, and null for every monitor
        /// after a name mismatch. Monitors left false or null are unchecked, and then
        /// UpdateUIAfterFWFileChanged sets the select-all and Update states.
        /// </summary>
        private void CanUpdateBePerformed()
        {
            try
            {
                bool fileValidationPassed = true;
                string fwOnFileName = string.Empty;
                double fwOnFileVersion = 0;
                if (!string.IsNullOrEmpty(fileInfoVersion))
                {
                    // For example, "ABC 1010.6" gives the name "ABC" and the number 1010.6. The
                    // number is parsed with the current culture's decimal separator.
                    fwOnFileName = fileInfoVersion.Substring(0, fileInfoVersion.LastIndexOf(' ')).Trim();
                    fwOnFileVersion = Convert.ToDouble(fileInfoVersion.Substring(fileInfoVersion.LastIndexOf(' ') + 1).Trim(), CultureInfo.CurrentCulture);
                }
                foreach (var monitor in UpdateMonitorCollection)
                {
                    // A monitor version such as "ABC-1010.5" is split at its last '-' into the
                    // name "ABC" and the number 1010.5. A version with no '-' makes Substring
                    // throw, which lands in the catch block below.
                    string software_version_monitor = monitor.CurrentVersion.Substring(0, monitor.CurrentVersion.LastIndexOf('-')).Trim();
                    double version_monitor = Convert.ToDouble((monitor.CurrentVersion.Substring(monitor.CurrentVersion.LastIndexOf('-') + 1).Trim()), CultureInfo.CurrentCulture);

                    bool? canUpdate = null;
                    // Culture-sensitive, case-sensitive comparison of the monitor's software name
                    // with the file's name.
                    if (String.Compare(software_version_monitor, fwOnFileName) == 0)
                    {
                        if (fwOnFileVersion > version_monitor)
                        {
                            canUpdate = true;
                        }
                        else
                        {
                            canUpdate = false;
                        }

                        // A file number of 0 makes any monitor with a matching name updatable,
                        // even if its own number is higher.
                        if (fwOnFileVersion == 0)
                        {
                            canUpdate = true;
                        }
                    }
                    else
                    {
                        // On the first monitor whose name differs, a warning shows both names.
                        // Every monitor's flag is then reset to null, the path is cleared and the
                        // loop stops. Passing false afterwards keeps Update disabled.
                        string warningMessage_version = "The software version of current device and update file are different. Please, check the software version name of update file.\r"
                               + "\rSoftware version name of the device : <<" + software_version_monitor + ">>"
                               + "\rSoftware version name of the update file : <<" + fwOnFileName + ">>";

                        ACMMessageBox.Show(240, 400, warningMessage_version, "Update Monitor",
                            Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive));
                        foreach (var item in UpdateMonitorCollection)
                        {
                            item.CanUpdateBePerformed = null;
                        }
                        FirmwarePath = string.Empty;
                        fileValidationPassed = false;
                        break;
                    }

                    monitor.CanUpdateBePerformed = canUpdate;
                    if ((canUpdate == null) || (canUpdate == false))
                    {
                        monitor.IsMonitorChecked = false;
                    }
                }
                UpdateUIAfterFWFileChanged(fileValidationPassed);
            }
            catch (Exception)
            {
                // Any parse or lookup failure above, such as a missing space or dash or a
                // non-numeric number, resets all flags, clears the path and disables Update.
                foreach (var item in UpdateMonitorCollection)
                {
                    item.CanUpdateBePerformed = null;
                }
                FirmwarePath = string.Empty;
                EnableUpdate = false;
            }
        }

        /// <summary>
        /// Counts checked monitors against monitors whose flag is true or null. For example, with 3
        /// monitors of which 2 are valid and both of those are checked, select-all is set. With 0
        /// valid and 0 checked, it stays clear.
        /// </summary>
        private void UpdateUIAfterFWFileChanged(bool fileValidationPassed)
        {
            int totalChecked = UpdateMonitorCollection.Count(m => m.IsMonitorChecked);
            // check whether all valid elements are checked
            int validElements = UpdateMonitorCollection.Count(m => (m.CanUpdateBePerformed == true || m.CanUpdateBePerformed == null));
            if (validElements == totalChecked)
            {
                // set the Select-All-CheckBox state
                if (validElements == 0)
                {
                    IsSelectAllChecked = false;
                }
                else
                {
                    IsSelectAllChecked = true;
                }
            }
            else
            {
                IsSelectAllChecked = false;
            }

            // Update is enabled only if validation passed and at least one monitor is still
            // checked.
            if (fileValidationPassed && totalChecked > 0)
            {
                EnableUpdate = true;
            }
            else
            {
                EnableUpdate = false;
            }
        }

        public ICommand OnUpdateButtonClick { get; set; }

        /// <summary>
        /// Checked monitors that have not yet succeeded are reset to 0 percent and marked
        /// successful. Only checked monitors at 0 percent are counted and sent, so on Retry a
        /// monitor that already reached 100 percent with success is skipped.
        /// </summary>
        private void OnUpdateBtnClick()
        {
            foreach (var m in updateMonitorCollection.Where(m => m.IsMonitorChecked))
            {
                if (!m.IsUpdateSuccessful)
                {
                    m.Percentage = 0;
                    m.IsUpdateSuccessful = true;
                }
            }
            noOfMonitorsToBeUpdated = updateMonitorCollection.Where(m => m.IsMonitorChecked && m.Percentage == 0).Count();
            noOfSuccessfullyUpdatedMonitors = 0;
            noOfFailedToUpdateMonitors = 0;

            IsUpdateInProgress = true;
            IsNewSelectionAllowed = false;
            EnableUpdate = false;
            UpdateTransferStatus();
            // The worker gets a new collection that holds just the selected monitors. Its DoWork
            // then reads that list instead of the bound collection.
            updateMonitors.RunWorkerAsync(new ObservableCollection<UpdateMonitorInfo>(updateMonitorCollection.Where(m => m.IsMonitorChecked && m.Percentage == 0)));
        }
        #endregion

        private void UpdateMonitors_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker currentThread = sender as BackgroundWorker;
            ObservableCollection<UpdateMonitorInfo> cocSharedMonitorInfo = e.Argument as ObservableCollection<UpdateMonitorInfo>;
            #region RJ45 Firmware update
            if (LFDSettingsModel.Current.DisplayMonitor.Cable == CableType.RJ45)
            {
                // Each monitor is updated on its own parallel task, with at most
                // maxDegreeOfParallelism tasks running at once. Every monitor is reported exactly
                // once through ReportProgress, with its success flag and data index.
                Parallel.ForEach(cocSharedMonitorInfo, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, value =>
                {
                    MACProtocolWrapper wrp = MACProtocolWrapper.GetInstance();
                    // perform FW update
                    var isUpdateSuccessful = wrp.UpdateLFDFirmware((int)value.UpdateProtocol, value.Device_Port_IP, FirmwarePath, value.CurrentVersion);
                    currentThread.ReportProgress(0, new UpdateProgress(isUpdateSuccessful, value.VideoWallDataIndex));
                });
            }
            #endregion RJ45 Firmware update
            else
            {
                // Serial path: every checked monitor is wrapped in an UpdateMonitor by data index
                // and passed in a single STM32FWUpdate call. The per-monitor results are read back
                // from those same objects after the call.
                MDCUtilityCLIWrapper.MDCUtilityCLIWrapper wrp = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
                List<UpdateMonitor> monitorList = new List<UpdateMonitor>();
                foreach (var monitor in cocSharedMonitorInfo.Where(m => m.IsMonitorChecked))
                {
                    monitorList.Add(new UpdateMonitor(monitor.VideoWallDataIndex));
                }

                wrp.STM32FWUpdate(FirmwarePath, monitorList);

                foreach (var option in monitorList)
                {
                    // A monitor counts as successful only when uploadFWSuccessful is 1 and
                    // updateSuccessful is true.
                    currentThread.ReportProgress(0, new UpdateProgress(option.uploadFWSuccessful == 1 && option.updateSuccessful ? true : false, option.videoWallIndex));
                }
            }
        }

        /// <summary>
        /// Shows the progress of an update
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UpdateMonitors_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var progress = e.UserState as UpdateProgress;
            // The result is matched back to the bound collection by data index, and a report with
            // an unknown index is ignored. Whatever the outcome, the monitor is set to 100
            // percent. On Retry, that value keeps a successful monitor from being sent again.
            var updatedMonitor = UpdateMonitorCollection.FirstOrDefault(m => m.VideoWallDataIndex == progress.VideoWallDataIdx);
            if (updatedMonitor != null)
            {
                updatedMonitor.Percentage = 100;
                if (progress.UpdateStatus)
                {
                    updatedMonitor.IsUpdateSuccessful = true;
                    ++noOfSuccessfullyUpdatedMonitors;
                }
                else
                {
                    updatedMonitor.IsUpdateSuccessful = false;
                    ++noOfFailedToUpdateMonitors;
                }
                UpdateTransferStatus();
            }
        }

        /// <summary>
        /// Shows "Transferring..." until successes plus failures reach the target count. For
        /// example, after 2 successes and 1 failure out of 3, it shows "File transfer complete.
        /// (2/3 Succeeded)".
        /// </summary>
        private void UpdateTransferStatus()
        {
            if (!(noOfSuccessfullyUpdatedMonitors + noOfFailedToUpdateMonitors == noOfMonitorsToBeUpdated))
            {
                TransferStatus = String.Format("Transferring...");
            }
            else
            {
                TransferStatus = String.Format("File transfer complete. ({0}/{1} Succeeded)", noOfSuccessfullyUpdatedMonitors, noOfMonitorsToBeUpdated);
            }
        }

        void UpdateMonitors_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When every monitor succeeded, or when the cable is RS232 whatever the outcome, the
            // Update button is hidden. Otherwise Update becomes Retry, and only the monitors that
            // failed are resent.
            if (noOfSuccessfullyUpdatedMonitors == noOfMonitorsToBeUpdated || LFDSettingsModel.Current.DisplayMonitor.Cable == CableType.RS232)
            {
                IsUpdateButtonVisible = false;
                CancelButtonText = "Close";
            }
            else // partial success or all monitors failed to update
            {
                UpdateButtonText = "Retry";
                CancelButtonText = "Close";
            }
            // The counters are zeroed here, so after a run the status text is not recomputed until
            // the next click resets them.
            noOfMonitorsToBeUpdated = 0;
            noOfSuccessfullyUpdatedMonitors = 0;
            noOfFailedToUpdateMonitors = 0;

            IsUpdateInProgress = false;
            EnableUpdate = true;
        }

        /// <summary>
        /// Payload passed through ReportProgress: whether one monitor's update succeeded, and the
        /// data index used to find that monitor in the bound collection.
        /// </summary>
        private class UpdateProgress
        {
            public bool UpdateStatus;
            public int VideoWallDataIdx;

            public UpdateProgress(bool updateStatus, int videoWallDataIndex)
            {
                UpdateStatus = updateStatus;
                VideoWallDataIdx = videoWallDataIndex;
            }
        }
    }
}
