/*
 * Holds the video-wall connection settings (matrix size, first-monitor corner, cable type, COM
 * port, IP address and ID numbering). It also drives the connect-and-verify run and the
 * calibration popups raised by the workflow wrapper. Unless
 * LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked is set, property setters copy new
 * values into every monitor of LFDSettingsModel.Current.MonitorCollection, renumber monitors and
 * mark the application data changed. RefreshMonitorInfoCollection grows or shrinks that collection
 * to rows × columns, and CreateSequence numbers it. A verify command runs CanVerify and then
 * connect, which starts a BackgroundWorker that pushes monitor data and calls the workflow's
 * verify methods while a modal progress dialog is open; the completion handler then sets monitor
 * types and reports the result. Callbacks registered in CreateVideoWall and AddWindowShowHandlers
 * reach WPF windows through Dispatcher calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System.Xaml;
using System.Xml.Serialization;
using System.Xml;
using VideoWallUtilityCLIWrapper;
using System.Windows.Media;
using MDCUtilityCLIWrapper;
using System.Globalization;
using DorveTra.Common;
using ACMApplicationUpdater;
using System.Threading;
using ACMWorkflowCLIWrapper;
using DorveTra.GUIHelpers;
using DorveTra.UserControls;
using DorveTra.MonitorTraversal;
using DorveTra.ViewModel.Monitors;

namespace DorveTra.ViewModel
{
    /// <summary>
    /// The public read-write properties are the connection settings; both commands are marked
    /// XmlIgnore, so XmlSerializer leaves them out.
    /// </summary>
    [Serializable]
    public class ConnectionModel : ViewModelBase
    {
        #region Private Members
        /// <summary>
        /// TWO_FIFTY_FIVE is the alpha used when painting the measure window, and THREE_THOUSAND is
        /// the delay in milliseconds before most calibration messages.
        /// </summary>
        private const int ZERO = 0;
        private const int ONE = 1;
        private const int TWO = 2;
        private const int THREE = 3;
        private const int TWO_FIFTY_FIVE = 255;
        private const int TRIPLE_NINE = 999;
        private const int THREE_THOUSAND = 3000;
        /// <summary>
        /// Message type codes compared with nMessageType in _mdcSystemBase_OnShowCalibrationDialog;
        /// a code with no case there only updates LastMessageType.
        /// </summary>
        private const int MESSAGE_TYPE_DEVICE_MISPLACED = 1;
        private const int MESSAGE_TYPE_DEVICE_DISCONNECTED = 2;
        private const int MESSAGE_TYPE_DEVICE_CALIBRATION_CANCELLED = 3;
        private const int MESSAGE_TYPE_AUTOMATIC_CALIBRATION_STARTING = 4;
        private const int MESSAGE_TYPE_LFD_CALIBRATOR_DEVICE_NOT_PLACED_CORRECT = 5;
        private const int MESSAGE_TYPE_LFD_TARGET_LUM_MORE_THAN_SUPPORTED = 6;
        private const int MESSAGE_TYPE_AUTOMATIC_CALIBRATION_COMPLETED = 7;
        private const int MESSAGE_TYPE_AUTOMATIC_CALIBRATION_FAILED = 8;
        private const int MESSAGE_TYPE_LFD_NOT_SUPPORTED = 9;
        private const int MESSAGE_TYPE_COMMUNICATION_FAILED = 10;
        private const int TARGET_MORE_THAN_MAX_LUMINANCE = 11;
        private const int MESSAGE_TYPE_COM_PORT_BLOCKED = 100;
        private const int MESSAGE_TYPE_FAILED_TO_CONNECTTO_LFD = 201;
        /// <summary>
        /// Type of the last calibration message handled; static, so one value is shared by every
        /// instance, and 0 means nothing is suppressed.
        /// </summary>
        private static int lastMessageType = 0;

        private int _matrixRows;
        private int _matrixColumns;
        /// <summary>
        /// Limits for the row and column selectors; each matrix setter recomputes the other
        /// dimension's limit from NumericConstants.MAX_POSSIBLE_MONITORS.
        /// </summary>
        private int _maxrows = NumericConstants.MAX_POSSIBLE_ROWS;
        private int _maxColumns = NumericConstants.MAX_POSSIBLE_COLUMNS;
        private string _comPort = string.Empty;
        /// <summary>
        /// Backing store for the four octets of IPAddress; Octet1 to Octet4 read and write its
        /// elements 0 to 3.
        /// </summary>
        private readonly byte[] m_iPAddress = new byte[4];
        /// <summary>
        /// First ID for Auto numbering; CreateSequence adds it, minus 1, to each traversal value.
        /// </summary>
        private int _startingID = 1;
        private bool _isIDFieldEnabled = true;
        private MonitorStartPosition _firstMonitorPosition;
        private CableType _cableConnection;
        private IDSettings _idSetting = IDSettings.Manual;
        private bool _isEnableAutoBtn = true;
        private bool _rj45AllDaisyChainEnable = false;
        private bool _rj45AllDaisyChainSelection = true;
        private bool _rj45RS232DaisyChainSelection = false;
        /// <summary>
        /// Thread running ShowProgress; a new one is created for every
        /// ShowProgressBarCallback(true).
        /// </summary>
        private Thread showProgressThread = null;
        /// <summary>
        /// Stop flag for the ShowProgress loop; volatile so the loop on the progress thread sees
        /// the write made by ShowProgressBarCallback(false) on another thread.
        /// </summary>
        private volatile bool _abortThread = false;

        /// <summary>
        /// Modal dialog shown while the worker connects; FillMonitorProperties hides and closes it,
        /// and _mdcSystemBase_OnUpdateCalibrationDlg advances its bar while it is visible.
        /// </summary>
        private ConnectingMonitorsDialog connectingDialog;
        /// <summary>
        /// True from the moment connect starts the worker until the worker completes; while set,
        /// UpdateCallbackHandler takes each monitor's status straight from the verification result.
        /// </summary>
        private bool updateFromConnection = false;


        /// <summary>
        /// Guards AddWindowShowHandlers so the workflow events are subscribed once per instance.
        /// </summary>
        private bool bWindowShowHandlersAdded = false;
        /// <summary>
        /// Result of the last ValidateAutoSetID read, that is, whether the config file turns Auto
        /// Set ID on.
        /// </summary>
        private bool bValidateForAutoSetId;


        #endregion


        /// <summary>
        /// Fields are assigned directly here, so none of the setters' side effects on
        /// LFDSettingsModel.Current run during construction.
        /// </summary>
        public ConnectionModel()
        {
            // The first reported COM port becomes the default; with no ports the port stays an
            // empty string, which CanVerify later rejects for RS232 monitors.
            List<string> ports = ApplicationHelper.GetCOMPorts();
            _comPort = ports.Count == 0 ? string.Empty : ports[0];
            _matrixRows = 1;
            _matrixColumns = 1;
            VerifyCommand = new DelegateCommand<object>(OnVerify);
            VerifySelectedCommand = new DelegateCommand<object>(OnVerifySelected); 
        }

        #region Public Properties

        /// <summary>
        /// Setting this to 0 lets the next calibration message of any type through, because the
        /// duplicate check in _mdcSystemBase_OnShowCalibrationDialog requires a positive value.
        /// </summary>
        public static int LastMessageType
        {
            get { return lastMessageType; }
            set { lastMessageType = value; }
        }

        public int MatrixRows
        {
            get { return _matrixRows; }
            set
            {
                // Only a real change that does not exceed MaxRows is applied; a larger value is
                // dropped with no notification.
                if (_matrixRows != value && value <= MaxRows)
                {
                    _matrixRows = value;
                    // MaxColumns becomes the smaller of MAX_POSSIBLE_COLUMNS and
                    // MAX_POSSIBLE_MONITORS / rows with integer division. With the monitor limit
                    // written as M, 4 rows allow M / 4 columns, rounded down. Zero rows leave the
                    // full column limit, and the value == 0 test comes first so the division is
                    // never reached.
                    MaxColumns=value==0 || (NumericConstants.MAX_POSSIBLE_MONITORS / value)>NumericConstants.MAX_POSSIBLE_COLUMNS?NumericConstants.MAX_POSSIBLE_COLUMNS:NumericConstants.MAX_POSSIBLE_MONITORS / value;
                    // The dirty flag is left untouched while IsUpdateFromConnectionTabBlocked is
                    // set.
                    if(!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked) LFDSettingsModel.Current.IsAppDataChanged = true;
                    // The wall size changed, so StartingID may now leave too few IDs below the
                    // limit; it is pulled back before the change is announced.
                    validateStartingID();
                    OnPropertyChanged("MatrixRows");
                }
            }

        }

        /// <summary>
        /// Keeps StartingID + rows × columns within MAX_POSSIBLE_MONITORS and forces 1 when the
        /// wall already reaches the limit. With the limit written as M and a 3 × 4 wall, a starting
        /// ID above M − 12 becomes M − 12. It assigns through the StartingID setter, so a real
        /// change also renumbers monitors and marks them NotConnected unless updates are blocked.
        /// </summary>
        private void validateStartingID()
        {
            if (MatrixColumns * MatrixRows == NumericConstants.MAX_POSSIBLE_MONITORS)
            {
                StartingID = 1;
            }
            else if (MatrixColumns * MatrixRows + StartingID>(int)NumericConstants.MAX_POSSIBLE_MONITORS)
            {
                StartingID = (int)NumericConstants.MAX_POSSIBLE_MONITORS-MatrixColumns * MatrixRows;
            }
            else
            {
            }
        }
        /// <summary>
        /// Mirror of MatrixRows: the guard uses MaxColumns, and the stored value recomputes MaxRows
        /// with the same formula against MAX_POSSIBLE_ROWS.
        /// </summary>
        public int MatrixColumns
        {
            get { return _matrixColumns; }
            set
            {
                if (_matrixColumns != value && value <= MaxColumns)
                {
                    _matrixColumns = value;
                    MaxRows= value==0 || (NumericConstants.MAX_POSSIBLE_MONITORS / value)>NumericConstants.MAX_POSSIBLE_ROWS?NumericConstants.MAX_POSSIBLE_ROWS:NumericConstants.MAX_POSSIBLE_MONITORS / value;
                    if(!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked) LFDSettingsModel.Current.IsAppDataChanged = true;
                    validateStartingID();
                    OnPropertyChanged("MatrixColumns");
                }
            }
        }

        /// <summary>
        /// Upper bound for MatrixRows, recomputed by the MatrixColumns setter; it notifies only on
        /// a change.
        /// </summary>
        public int MaxRows
        {
            get { return _maxrows; }
            set
            {
                if (_maxrows != value)
                {
                    _maxrows = value;
                    OnPropertyChanged("MaxRows");
                }
            }
        }

        /// <summary>
        /// Upper bound for MatrixColumns, recomputed by the MatrixRows setter; it notifies only on
        /// a change.
        /// </summary>
        public int MaxColumns
        {
            get { return _maxColumns; }
            set
            {
                if (_maxColumns != value)
                {
                    _maxColumns = value;
                    OnPropertyChanged("MaxColumns");
                }
            }
        }

        public MonitorStartPosition FirstMonitorPosition
        {
            get { return _firstMonitorPosition; }
            set
            {
                // Unlike the other setters, this one stores, notifies and marks data changed even
                // when the value is unchanged; only a real change renumbers.
                bool positionChanged = _firstMonitorPosition != value;
                _firstMonitorPosition = value;
                OnPropertyChanged("FirstMonitorPosition");
                if(!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked) LFDSettingsModel.Current.IsAppDataChanged = true;
                // A new first-monitor corner renumbers the wall from that corner.
                if (positionChanged && !LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked) ResetStartingID();
            }
        }

        public CableType CableConnection
        {
            get
            {
                return _cableConnection;
            }
            set
            {
                if (_cableConnection != value)
                {
                    _cableConnection = value;
                    OnPropertyChanged("CableConnection");
                    // RJ45 turns on and selects the all-daisy-chain option; through the
                    // RJ45AllDaisyChainSelection setter this disables the Auto button and falls
                    // back from Auto to Manual IDs. Any other cable turns the option off and
                    // clears it, which re-enables the Auto button.
                    if (_cableConnection == CableType.RJ45)
                    {
                        RJ45AllDaisyChainEnable = true;
                        RJ45AllDaisyChainSelection = true;
                    }
                    else
                    {
                        RJ45AllDaisyChainEnable = false;
                        RJ45AllDaisyChainSelection = false;
                    }

                    if (!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked)
                    {
                        // The cable type has changed, so the connections made over the old one go.
                        MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mdcUtility = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
                        mdcUtility.DeleteAllConnections();
                        // Every monitor takes the new cable plus the matching port or IP, and each
                        // is then pushed through PushDataToVideoWallAdapter so the adapter holds
                        // the same values.
                        ResetMonitorCableType();
                        UpdateVideoWallData();
                        LFDSettingsModel.Current.IsAppDataChanged = true;
                    }
                }
            }
        }

        public string ComPort
        {
            get { return _comPort; }
            set
            {
                if (_comPort != value)
                {
                    _comPort = value;
                    OnPropertyChanged("ComPort");
                    // Unless updates are blocked, every monitor gets the new port whatever its
                    // cable, and the adapter data is refreshed.
                    if (!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked)
                    {
                        ResetMonitorCOM();
                        UpdateVideoWallData();
                        LFDSettingsModel.Current.IsAppDataChanged = true;
                    }
                }
            }
        }

        public string IPAddress
        {
            get
            {
                // Built from the four octets with current-culture formatting, for example
                // 192.168.0.10.
                return Octet1.ToString(CultureInfo.CurrentCulture) + "." +
                       Octet2.ToString(CultureInfo.CurrentCulture) + "." +
                       Octet3.ToString(CultureInfo.CurrentCulture) + "." +
                       Octet4.ToString(CultureInfo.CurrentCulture);
            }

            set
            {
                // Expects four dot-separated decimal numbers from 0 to 255. Fewer parts throw
                // IndexOutOfRangeException, text that Convert.ToByte cannot parse throws
                // FormatException, and 256 or more throws OverflowException. Parts beyond the
                // fourth are ignored. Each octet setter runs in turn, so monitors are reset and
                // notifications raised four times.
                string[] ips = value.Split('.');
                Octet1 = Convert.ToByte(ips[0], CultureInfo.CurrentCulture);
                Octet2 = Convert.ToByte(ips[1], CultureInfo.CurrentCulture);
                Octet3 = Convert.ToByte(ips[2], CultureInfo.CurrentCulture);
                Octet4 = Convert.ToByte(ips[3], CultureInfo.CurrentCulture);
            }
        }

        public int Octet1
        {
            get
            {
                return m_iPAddress[0];
            }
            set
            {
                // The cast keeps only the low 8 bits, so 256 stores 0 and 300 stores 44; IPAddress
                // is notified as well because it is derived from the octets.
                m_iPAddress[0] = (byte)value;
                OnPropertyChanged("Octet1");
                OnPropertyChanged("IPAddress");
                // Unless updates are blocked, every monitor's IP is overwritten, including
                // monitors on RS232 cables.
                if (!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked)
                {
                    ResetMonitorIP();
                    LFDSettingsModel.Current.IsAppDataChanged = true;
                }
            }
        }

        public int Octet2
        {
            get
            {
                return m_iPAddress[1];
            }
            set
            {
                // Same as Octet1, for the second octet.
                m_iPAddress[1] = (byte)value;
                OnPropertyChanged("Octet2");
                OnPropertyChanged("IPAddress");
                if (!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked)
                {
                    ResetMonitorIP();
                    LFDSettingsModel.Current.IsAppDataChanged = true;
                }
            }
        }

        public int Octet3
        {
            get
            {
                return m_iPAddress[2];
            }
            set
            {
                // Same as Octet1, for the third octet.
                m_iPAddress[2] = (byte)value;
                OnPropertyChanged("IPAddress");
                OnPropertyChanged("Octet3");
                if (!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked)
                {
                    ResetMonitorIP();
                    LFDSettingsModel.Current.IsAppDataChanged = true;
                }
            }
        }

        public int Octet4
        {
            get
            {
                return m_iPAddress[3];
            }
            set
            {
                // Same as Octet1, for the fourth octet.
                m_iPAddress[3] = (byte)value;
                OnPropertyChanged("Octet4");
                OnPropertyChanged("IPAddress");
                if (!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked)
                {
                    ResetMonitorIP();
                    LFDSettingsModel.Current.IsAppDataChanged = true;
                }
            }
        }

        public int StartingID
        {
            get { return _startingID; }
            set
            {
                if (_startingID != value)
                {
                    // Same clamp as validateStartingID, applied to the incoming value: with the
                    // limit written as M and 10 monitors, a request for M − 5 stores M − 10. The
                    // clamp runs after the inequality test, so a request that clamps to the
                    // current value still notifies and renumbers.
                    if (MatrixColumns * MatrixRows == NumericConstants.MAX_POSSIBLE_MONITORS)
                        _startingID = 1;
                    else if (MatrixColumns * MatrixRows + value>(int)NumericConstants.MAX_POSSIBLE_MONITORS)
                        _startingID = (int)NumericConstants.MAX_POSSIBLE_MONITORS-MatrixColumns * MatrixRows;
                    else
                        _startingID = value;
                    OnPropertyChanged("StartingID");
                    // Unless updates are blocked, IDs are rebuilt from the new start and every
                    // monitor is marked NotConnected until a verify updates it.
                    if (!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked)
                    {
                        ResetStartingID();
                        foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                        {
                            monitor.MonitorStatus = Status.NotConnected;
                        }

                        LFDSettingsModel.Current.IsAppDataChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Kept out of XmlSerializer output; the constructor creates it again.
        /// </summary>
        [XmlIgnore]
        public ICommand VerifyCommand { get; set; }

        [XmlIgnore]
        public ICommand VerifySelectedCommand { get; set; }

        /// <summary>
        /// Always notifies, even when unchanged; IDSetting keeps it true in Manual and false in
        /// Auto.
        /// </summary>
        public bool IsIDFieldEnabled
        {
            get { return _isIDFieldEnabled; }
            set
            {
                _isIDFieldEnabled = value;
                OnPropertyChanged("IsIDFieldEnabled");
            }
        }

        public IDSettings IDSetting
        {
            get { return _idSetting; }
            set
            {
                if (_idSetting != value)
                {
                    _idSetting = value;
                    // Only a switch to Auto renumbers, since CreateSequence then adds StartingID −
                    // 1 to each traversal value, and all monitors are marked NotConnected. A
                    // switch to Manual leaves the current IDs in place.
                    if (!LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked && _idSetting == IDSettings.Auto)
                    {
                        ResetStartingID();
                        foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                        {
                            monitor.MonitorStatus = Status.NotConnected;
                        }
                        LFDSettingsModel.Current.IsAppDataChanged = true;
                    }
                    
                    OnPropertyChanged("IDSetting");
                    // The ID field is editable only in Manual mode.
                    IsIDFieldEnabled = value == IDSettings.Manual ? true : false;
                }
            }
        }

        /// <summary>
        /// Whether Auto ID can be chosen; set by RJ45AllDaisyChainSelection.
        /// </summary>
        public bool IsEnableAutoBtn
        {
            get { return _isEnableAutoBtn; }
            set
            {
                _isEnableAutoBtn = value;
                OnPropertyChanged("IsEnableAutoBtn");
            }
        }
        /// <summary>
        /// Set by CableConnection: true for RJ45, false for any other cable.
        /// </summary>
        public bool RJ45AllDaisyChainEnable
        {
            get { return _rj45AllDaisyChainEnable; }
            set
            {
                _rj45AllDaisyChainEnable = value;
                OnPropertyChanged("RJ45AllDaisyChainEnable");
            }
        }

        public bool RJ45AllDaisyChainSelection
        {
            get { return _rj45AllDaisyChainSelection; }
            set
            {
                _rj45AllDaisyChainSelection = value;
                // When selected with an RJ45 cable, this disables Auto and forces Manual if Auto
                // was active. When selected with another cable, or when cleared, it enables Auto.
                // The field is stored before these checks, and the notification comes last.
                if (_rj45AllDaisyChainSelection)
                {
                    if (_cableConnection == CableType.RJ45)
                    {
                        IsEnableAutoBtn = false;
                        if (IDSetting == IDSettings.Auto)
                        {
                            IDSetting = IDSettings.Manual;
                        }
                    }
                    else
                    {
                        IsEnableAutoBtn = true;
                    }
                }
                else
                {
                    IsEnableAutoBtn = true;
                }
                OnPropertyChanged("RJ45AllDaisyChainSelection");
            }
        }
        public bool RJ45RS232DaisyChainSelection
        {
            get { return _rj45RS232DaisyChainSelection; }
            set
            {
                _rj45RS232DaisyChainSelection = value;
                // Selecting it clears the all-daisy-chain selection, which re-enables Auto;
                // clearing it leaves that selection alone.
                if (_rj45RS232DaisyChainSelection)
                {
                    RJ45AllDaisyChainSelection = false;
                }
                OnPropertyChanged("RJ45RS232DaisyChainSelection");
                // Selected: every monitor is switched to RJ45 with its RS232 option disabled.
                // Cleared: the option is enabled again and the global cable, port and IP are
                // copied back.
                resetRS232PortSelection(value);
            }
        }
        #endregion
        /// <summary>
        /// Static form of ResetStartingID: it clears all IDs, renumbers from
        /// LFDSettingsModel.Current.ConnectionObj and refreshes the monitor grid.
        /// </summary>
        private static void setStartingIDAuto()
        {
            MonitorInfoModel.NullifyAllMonitorIds();
            CreateSequence();
            refreshMonitorsList();
        }
        #region Public Methods
        /// <summary>
        /// Asks the video-wall singleton for a rows × columns wall, then registers
        /// UpdateCallbackHandler for monitor updates and ShowProgressBarCallback for progress. The
        /// callbacks are registered whatever the create result is, and that result is returned.
        /// </summary>
        public bool CreateVideoWall(int nRows, int nColumns)
        {
            CVideoWallUtility objVW = CVideoWallUtility.GetInstance();
            bool bCreateResult = objVW.CreateVideoWall(nRows, nColumns);
            objVW.SetUpdateCallback(UpdateCallbackHandler, ShowProgressBarCallback);
            return bCreateResult;
        }

        /// <summary>
        /// Swaps the update callback to MonitorSettingsCallback, which copies settings without
        /// touching connection status; ResetCallback puts back the handler CreateVideoWall
        /// installs.
        /// </summary>
        public void SetCallbackForMonitorSettings()
        {
            CVideoWallUtility objVW = CVideoWallUtility.GetInstance();
            objVW.SetUpdateCallback(MonitorSettingsCallback, ShowProgressBarCallback);
        }

        public void ResetCallback()
        {
            CVideoWallUtility objVW = CVideoWallUtility.GetInstance();
            objVW.SetUpdateCallback(UpdateCallbackHandler, ShowProgressBarCallback);
        }

        /// <summary>
        /// Copies volume, input, power, IR state and mute from the callback record into the monitor
        /// at m_VWIndex, and mirrors MonitorID into MonID. It runs on the calling thread without
        /// the dispatcher and always returns true.
        /// </summary>
        public bool MonitorSettingsCallback(MonitorData monitorData)
        {
            MonitorInfoModel monitor;
            monitor = MonitorFactory.GetMonitorFromVWIndex(monitorData.m_VWIndex);

            monitor.Volume = monitorData.m_Volume;
            monitor.Source = (VideoInputs)monitorData.m_InputSource;
            monitor.PowerMode = monitorData.m_PowerOn == true ? PowerMode.On : PowerMode.Off;
            monitor.IRControl = (IRControlState)monitorData.m_RemoteCtrlState;
            monitor.IsMute = monitorData.m_MuteOn;
            if (monitor.MonitorID != null)
            {
                monitor.MonID = monitor.MonitorID.Value;
            }
            else
            {
                // this monitor is probably disconnected.
                monitor.MonID = 0;
            }
            return true;
        }

        public bool UpdateCallbackHandler(MonitorData monitorData)
        {

            // IsReplicationInProgress is raised before DetermineModel and lowered only when a
            // monitor is returned, so a null result leaves it true.
            LFDSettingsModel.Current.IsReplicationInProgress = true;
            MonitorInfoModel monitor = null;
            monitor = MonitorFactory.DetermineModel(monitorData.m_IsACM, monitorData.m_VWIndex, monitorData.m_IsVerified, monitorData.m_ModelName, monitorData.m_ModelCode);


            if (monitor != null)
            {

                LFDSettingsModel.Current.IsReplicationInProgress = false;
                monitor.Volume = monitorData.m_Volume;
                monitor.Source = (VideoInputs)monitorData.m_InputSource;
                monitor.PowerMode = monitorData.m_PowerOn == true ? PowerMode.On : PowerMode.Off;
                monitor.IRControl = (IRControlState)monitorData.m_RemoteCtrlState;
                monitor.IsMute = monitorData.m_MuteOn;
                monitor.MonitorSettingsText = string.Empty;
                if (monitor.MonitorID != null)
                {
                    monitor.MonID = monitor.MonitorID.Value;
                }
                else
                {
                    // this monitor is probably disconnected.
                    monitor.MonID = 0;
                }

                // Invoke blocks the caller until the UI thread has applied the selection and
                // status.
                Application.Current.Dispatcher.Invoke(delegate
                {
               
                    monitor.IsMonitorSelected = monitorData.m_IsSelected;
                    // During a connect run the status follows m_IsVerified exactly. Otherwise a
                    // verified NotConnected monitor becomes Connected, an unverified one becomes
                    // NotConnected, and a verified monitor with any other status keeps it.
                    if (this.updateFromConnection)
                    {
                        monitor.MonitorStatus = monitorData.m_IsVerified ? Status.Connected : Status.NotConnected;
                    }
                    else if (monitor.MonitorStatus == Status.NotConnected && monitorData.m_IsVerified)
                    {
                        // Update from Screen Setup page.
                        monitor.MonitorStatus = Status.Connected;
                    }
                    else if (!monitorData.m_IsVerified)
                    {
                        // Validation failed on settings page
                        monitor.MonitorStatus = Status.NotConnected;
                    }
                    else
                    {
                        // Ignore. Update from settings page.
                    }

                    refreshMonitorsList();
                   
                }
                    );

            }
            // Returns true even when no monitor matched.
            return true;
        }

        /// <summary>
        /// Runs on the STA thread started by ShowProgressBarCallback. It shows the dialog, spins
        /// until _abortThread becomes true, and then hides the dialog on the same thread that
        /// created it.
        /// </summary>
        public void ShowProgress(object rect)
        {
            ProgressBarIndeterminate objProgressBar = new ProgressBarIndeterminate();

            objProgressBar.ShowProgressDialog();
            do
            {

            } while (!_abortThread);
            objProgressBar.HideDialog();
            objProgressBar = null;
        }

        public bool ShowProgressBarCallback(bool bShow)
        {
            if (bShow == true)
            {
                // The flag is cleared before the thread starts, so a stop left over from an
                // earlier run cannot end the new loop at once.
                _abortThread = false;
                this.showProgressThread = new Thread(new ParameterizedThreadStart(ShowProgress));
                // WPF windows need an STA thread, so the apartment is set before Start.
                this.showProgressThread.SetApartmentState(ApartmentState.STA);
                Window parent = Application.Current.MainWindow;
                // The main window's position and size are passed to ShowProgress as its start
                // parameter.
                Rect rect = new Rect();
                rect.Width = parent.Width;
                rect.Height = parent.Height;
                rect.X = parent.Left;
                rect.Y = parent.Top;
                this.showProgressThread.Start(rect);
            }
            else
            {
                // Stopping only sets the flag; the progress thread closes its own dialog when its
                // loop next reads it.
                _abortThread = true;
            }


            return true;
        }

        public void RefreshMonitorInfoCollection(bool bCalledForSavedFile)
        {
            ObservableCollection<MonitorInfoModel> monitors = LFDSettingsModel.Current.MonitorCollection;
            // A zero dimension empties the collection and resets the display monitor instead of
            // building a wall.
            if (this.MatrixColumns == 0 || this.MatrixRows == 0)
            {
                OnMonitorCollectionCleared();
                return;
            }


            int count = monitors.Count;
            int maxValue = this.MatrixRows * this.MatrixColumns;
            // Positive means monitors to add and negative means monitors to remove: a 2 × 3 wall
            // with 4 monitors gives 2, and a 2 × 2 wall with 6 gives −2.
            int extraMonitors = maxValue - count;
            try
            {
                // The native wall is recreated only when the count differs, and CreateVideoWall
                // re-registers the update callbacks each time.
                if (extraMonitors != 0)
                {
                    CreateVideoWall(this.MatrixRows, this.MatrixColumns);
                    MainWindow mainWindowInstance = Application.Current.MainWindow as MainWindow;
                    if (mainWindowInstance != null) mainWindowInstance.MatrixControl.RefreshDataContext();
                }
                if (extraMonitors > 0)
                {

                    // New monitors continue the index sequence: with 4 existing, they get
                    // VideoWallDataIndex 4 and 5 and one-based GridPosition 5 and 6.
                    for (int i = 0; i < extraMonitors; i++)
                    {
                        using (MonitorInfoModel monitor = new NonACMMonitorInfoModel(count + i))
                        {
                            monitor.VideoWallDataIndex = count + i;
                            monitor.GridPosition = (count + i) + 1;
                            // With RS232 daisy chaining every new monitor is RJ45 with RS232
                            // disabled; otherwise it takes the global cable. RS232 monitors get
                            // the COM port, and all others get the IP.
                            if (RJ45RS232DaisyChainSelection)
                            {
                                monitor.IsRS232SelectionEnabled = false;
                                monitor.Cable = CableType.RJ45;
                            }
                            else
                            {
                                monitor.Cable = CableConnection;
                            }
                            if (monitor.Cable == CableType.RS232)
                            {
                                monitor.Port = ComPort;
                            }
                            else
                            {
                                monitor.IP = IPAddress;
                            }
                            monitors.Add(monitor);
                        }
                    }
                    GC.Collect();
                }
                else if (extraMonitors < 0)
                {
                    // Walks backwards so RemoveAt does not shift items not yet visited; every
                    // monitor whose index falls outside the new wall is removed.
                    for (int i = monitors.Count - 1; i >= 0; i--)
                    {
                        if (monitors[i].VideoWallDataIndex >= maxValue)
                            monitors.RemoveAt(i);
                    }


                }
                else
                {
                }

                // Runs on kept and new monitors alike, before any renumbering.
                foreach (MonitorInfoModel monitorData in monitors)
                {
                    MonitorInfoModel monitor = monitorData;
                    // Reset monitor number
                    monitor.ResetMonitor();
                }
                // For a saved file CreateSequence is skipped, so no traversal IDs are assigned
                // here.
                if (bCalledForSavedFile == false) CreateSequence();
                //Reset Canvas
                if (Application.Current.MainWindow is MainWindow)
                {
                    ((MainWindow)Application.Current.MainWindow).MatrixControl.lstContainer.SelectedIndex = -1;
                    ((MainWindow)Application.Current.MainWindow).GridMonitors.RefreshDataContext();
                }
                //Select single monitor in Main Window
                if (maxValue == 1)
                {
                    monitors.ElementAt(0).IsMonitorSelected = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Assigns monitor IDs in horizontal Z order from the corner FirstMonitorPosition holds.
        /// The collection must not hold more monitors than rows × columns, or the sequence index
        /// runs past the end.
        /// </summary>
        public static void CreateSequence()
        {
            IMonitorTraverser monitorTraverser = null;
            IList<int> monitorSequence = null;



            // Rows, columns and corner come from LFDSettingsModel.Current.ConnectionObj, not from
            // an instance, so the method is static and numbers the shared collection.
            monitorTraverser = new HorizontalZTraverser(LFDSettingsModel.Current.ConnectionObj.MatrixRows, LFDSettingsModel.Current.ConnectionObj.MatrixColumns, LFDSettingsModel.Current.ConnectionObj.FirstMonitorPosition);
            monitorSequence = monitorTraverser.GenerateTraversingSequence();

            int i = 0;
            try
            {
                MonitorInfoModel.NullifyAllMonitorIds();
                foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                {
                    // Monitors take sequence values in collection order. Auto adds StartingID − 1,
                    // so with StartingID 10 a traversal value of 3 becomes ID 12; Manual uses the
                    // value as it is.
                    monitor.MonitorID = LFDSettingsModel.Current.ConnectionObj.IDSetting == IDSettings.Auto ? (int?)(monitorSequence[i++] + LFDSettingsModel.Current.ConnectionObj.StartingID - 1) : monitorSequence[i++];
                }
                // MonID mirrors MonitorID as a plain int, 0 when the ID is null.
                foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                {
                    if (monitor.MonitorID != null)
                    {
                        monitor.MonID = monitor.MonitorID.Value;
                    }
                    else
                    {
                        // this monitor is probably disconnected.
                        monitor.MonID = 0;
                    }
                }
                
            }
            finally { }

        }

        /// <summary>
        /// Overwrites each monitor's cable with the global one. RS232 monitors get the COM port and
        /// RJ45 monitors get the IP, each leaving its other field as it was; any other cable value
        /// changes only the cable.
        /// </summary>
        private void ResetMonitorCableType()
        {
            foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
            {
                monitor.Cable = CableConnection;
                switch (monitor.Cable)
                {
                    case CableType.RS232:
                        monitor.Port = ComPort;
                        break;
                    case CableType.RJ45:
                        monitor.IP = IPAddress;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Every monitor gets the global IP, whatever its cable.
        /// </summary>
        private void ResetMonitorIP()
        {
            foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
            {
                monitor.IP = IPAddress;
            }
        }

        /// <summary>
        /// Every monitor gets the global COM port, whatever its cable.
        /// </summary>
        private void ResetMonitorCOM()
        {
            foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
            {
                monitor.Port = ComPort;
            }
        }

        /// <summary>
        /// Refreshes the grid only when the main window is a MainWindow that has a GridMonitors
        /// control.
        /// </summary>
        private static void refreshMonitorsList()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null && mainWindow.GridMonitors != null)mainWindow.GridMonitors.RefreshDataContext();
        }

        /// <summary>
        /// Clears all IDs, renumbers from the current settings and refreshes the grid; the setters
        /// call it only when updates are not blocked.
        /// </summary>
        private void ResetStartingID()
        {
            MonitorInfoModel.NullifyAllMonitorIds();
            CreateSequence();
            refreshMonitorsList();
        }

        /// <summary>
        /// Used when a dimension is zero: the shared monitor list is emptied and the display
        /// monitor is reset.
        /// </summary>
        private static void OnMonitorCollectionCleared()
        {
            LFDSettingsModel.Current.MonitorCollection.Clear();
            LFDSettingsModel.Current.ResetDisplayMonitor();
        }

        private void resetRS232PortSelection(bool selected)
        {
            MonitorInfoModel monitor;
            if (selected)
            {
                foreach (MonitorInfoModel monitorData in LFDSettingsModel.Current.MonitorCollection)
                {
                    monitor = monitorData;
                    monitor.IsRS232SelectionEnabled = false;
                    monitor.Cable = CableType.RJ45;
                }
            }
            else
            {
                foreach (MonitorInfoModel monitorData in LFDSettingsModel.Current.MonitorCollection)
                {
                    monitor = monitorData;
                    monitor.IsRS232SelectionEnabled = true;
                }
                // Monitors that were forced to RJ45 go back to the global cable with its port or
                // IP.
                ResetMonitorCableType();
            }
        }

        /// <summary>
        /// Loads the application's config XML on every call and returns true only when the
        /// auto-set-ID attribute is exactly "1"; any other text gives false.
        /// </summary>
        private static bool ValidateAutoSetID()
        {

            bool validateAutoID = false;
            XMLHelper xml = new XMLHelper();
            xml.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
            {
                // The loaded document is parsed again from its string form into an XElement for
                // SelectElement.
                System.Xml.Linq.XElement doc = XMLHelper.Parse(xml.XDoc.ToString());
                string output;
                System.Xml.Linq.XElement node = XMLHelper.SelectElement(doc, StringConstants.CONFIG_AUTOSETID_ELEMENT);
                {
                    output = XMLHelper.GetAttribute(node, StringConstants.CONFIG_SHOULD_RUN_AUTOSET_ID_ELEMENT);
                    if (output == "1") validateAutoID = true;
                }
            }

            return validateAutoID;
        }

        private void connect(bool verifySelectedOnly)
        {
            string prevPort;
            string currentPort;

            // The config is read again on every connect, so a change to it applies to the next
            // run.
            bValidateForAutoSetId = ValidateAutoSetID();
            
            // The Auto Set ID checks run only for a full verify; verifying selected monitors skips
            // them.
            if (bValidateForAutoSetId && LFDSettingsModel.Current.ConnectionObj.IDSetting == IDSettings.Auto && !verifySelectedOnly)
            {
                // Zero is rejected as a starting ID.
                if (LFDSettingsModel.Current.ConnectionObj.StartingID == 0)
                {
                    ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Auto Set ID can not be 0"));
                    return;
                }

                // The last ID, StartingID + count − 1, may not exceed MAX_POSSIBLE_MONITORS. With
                // the limit written as M and 6 monitors, StartingID M − 5 passes and M − 4 fails,
                // and the message names M − 5 as the largest allowed.
                if (LFDSettingsModel.Current.ConnectionObj.StartingID + LFDSettingsModel.Current.MonitorCollection.Count > (int)(NumericConstants.MAX_POSSIBLE_MONITORS) + 1)
                {
                    ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Starting SetID can not exceed {0}", (int)NumericConstants.MAX_POSSIBLE_MONITORS + 1 - LFDSettingsModel.Current.MonitorCollection.Count));
                    return;
                }

                // CanVerify has already required at least one monitor, so ElementAt(0) exists. The
                // first monitor's IP (for RJ45) or port is the reference every monitor must match.
                prevPort = LFDSettingsModel.Current.MonitorCollection.ElementAt(0).Port;
                if (LFDSettingsModel.Current.MonitorCollection.ElementAt(0).Cable == CableType.RJ45)
                {
                    prevPort = LFDSettingsModel.Current.MonitorCollection.ElementAt(0).IP;
                }

                foreach (var monitor in LFDSettingsModel.Current.MonitorCollection)
                {
                    if (monitor.Cable == CableType.RJ45)
                    {
                        currentPort = monitor.IP;
                    }
                    else
                    {
                        currentPort = monitor.Port;
                    }

                    // A single mismatch shows a message and returns before any worker starts.
                    if (currentPort != prevPort)
                    {
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "All Port/IP should be same in case of Auto Set ID"));
                        return;
                    }
                }
            }


            

            // The worker does the native connect; RunWorkerCompleted is raised on the UI thread,
            // which ShowDialog below keeps pumping.
            BackgroundWorker bwConnectMonitors = new BackgroundWorker();
            bwConnectMonitors.DoWork += new DoWorkEventHandler(bwConnectMonitors_DoWork);
            bwConnectMonitors.WorkerReportsProgress = true;
            bwConnectMonitors.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwConnectMonitors_RunWorkerCompleted);
            // The cancel flag is cleared before the run, so a cancel from an earlier run is not
            // read as this one's.
            WorkflowCLIWrapper.GetInstance().SetCancelPressed(false);
            // Set before the worker starts, so UpdateCallbackHandler applies the strict status
            // rule to every callback of this run.
            this.updateFromConnection = true;
            bwConnectMonitors.Disposed +=
                delegate(object o, EventArgs e)
                {
                    bwConnectMonitors = null;
                };
            // The worker starts before the dialog is created; the modal ShowDialog then blocks
            // here until FillMonitorProperties closes it.
            bwConnectMonitors.RunWorkerAsync(verifySelectedOnly);
            connectingDialog = new ConnectingMonitorsDialog();
            connectingDialog.OnCancelled += new ConnectingMonitorsDialog.Cancelled(_Connection_OnCancelPressed);
            // The bar has NEW_CONNECTION_PROGRESS_BASESTEPS steps per monitor taking part: the
            // selected ones, or the whole collection.
            connectingDialog.SetTotalProgressBarSteps(NumericConstants.NEW_CONNECTION_PROGRESS_BASESTEPS * (verifySelectedOnly ? LFDSettingsModel.Current.MonitorCollection.Count(x => x.IsMonitorSelected) : LFDSettingsModel.Current.MonitorCollection.Count));
            connectingDialog.ShowDialog();
            // Runs only after the progress dialog has closed.
            Calibration.CalibrationModel.ResetMaxLuminance();
        }

        /// <summary>
        /// Raised by the connecting dialog's cancel; it only sets the workflow's cancel flag, which
        /// FillMonitorProperties reads to decide whether to report a failure.
        /// </summary>
        private void _Connection_OnCancelPressed()
        {
            WorkflowCLIWrapper objWorkflow = WorkflowCLIWrapper.GetInstance();
            objWorkflow.SetCancelPressed(true);
        }
        private void bwConnectMonitors_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // Disposing the worker also fires its Disposed handler set in connect.
            var d = sender as IDisposable;
            if (d != null)
            {
                d.Dispose();
            }

            // Cleared before the results are read, so later callbacks use the lenient status
            // rules.
            updateFromConnection = false;
            // The result is the verifySelectedOnly flag that DoWork echoed back.
            FillMonitorProperties((bool)e.Result);
        }

        private void FillMonitorProperties(bool isverifySelected)
        {
            LFDSettingsModel LFDObj = LFDSettingsModel.Current;
            WorkflowCLIWrapper m_objWorkflow = WorkflowCLIWrapper.GetInstance();

            bool bAnyConnected = false;
            bool isAllConnectFailed = false;
            foreach (MonitorInfoModel monitor in LFDObj.MonitorCollection)
            {
                // bAnyConnected looks at every monitor, selected or not.
                if (monitor.MonitorStatus != Status.NotConnected)
                    bAnyConnected = true;

                // Only monitors that took part are examined: all of them for a full verify, the
                // selected ones otherwise.
                if (!isverifySelected || ((isverifySelected) && monitor.IsMonitorSelected))
                {
                    if (monitor.MonitorStatus != Status.NotConnected)
                    {
                        bAnyConnected = true;
                        // A connected monitor's type comes from the workflow: ACM when
                        // GetIsMonitorCM5 is true for its index, NonACM otherwise.
                        monitor.MonitorType = m_objWorkflow.GetIsMonitorCM5(monitor.VideoWallDataIndex) == true ? MonitorTypeEnum.ACM : MonitorTypeEnum.NonACM;
                    }
                    else
                    {
                        monitor.LFDPropertyText = "Check Connection";
                        // One failed participant is enough to set isAllConnectFailed and take the
                        // failure branch below.
                        isAllConnectFailed = true;
                    }
                }
            }
            if (bAnyConnected) LFDSettingsModel.Current.ResetDisplayMonitor();
            // The progress dialog is closed before any result dialog appears.
            if (connectingDialog != null)
            {
                connectingDialog.Hide();
                connectingDialog.CloseWindow();
            }

            if (isAllConnectFailed == false)
            {
                // While the modal completion dialog is open, the timer calls IDTimer on a
                // thread-pool thread after 2 s and then every 2 s. Once the dialog closes, the
                // timer is disposed and the popup call is made with false.
                Timer m_timer = new Timer(IDTimer, null, 2000, 2000);
                ConnectionCompletedDialog objDialog = new ConnectionCompletedDialog();
                objDialog.ShowDialog();
                m_timer.Dispose();
                DisplayIdPopup(false);

                // A single monitor is selected automatically; otherwise ResetWBOption runs on the
                // main window's PictureSettingsControl, which requires the main window to be a
                // MainWindow.
                if (LFDObj.MonitorCollection.Count == 1)
                {
                    LFDSettingsModel.Current.MonitorCollection.ElementAt(0).IsMonitorSelected = true;
                }
                else
                {
                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.ResetWBOption();
                }
                
            }
            else
            {
                // After a user cancel no failure message is shown.
                if (!m_objWorkflow.GetCancelPressed())
                {
                    ACMMessageBox.Show("One or more monitors failed to connect.", "Connection");
                }
                else
                {
                    // ignored. Required for revision scenario.
                }
            }
        }

        /// <summary>
        /// Called by the timer in FillMonitorProperties; it shows the ID popup with true.
        /// </summary>
        private void IDTimer(object stateInfo)
        {
            DisplayIdPopup(true);
        }

        /// <summary>
        /// Always passes true as the first argument and the caller's flag as the second.
        /// </summary>
        private static void DisplayIdPopup(bool bShowDisplay)
        {
            WorkflowCLIWrapper m_objWorkflow = WorkflowCLIWrapper.GetInstance();
            m_objWorkflow.ShowIDPopup(true, bShowDisplay);
        }

        /// <summary>
        /// Runs on the worker thread; the argument is echoed as the result for RunWorkerCompleted.
        /// </summary>
        private void bwConnectMonitors_DoWork(object sender, DoWorkEventArgs e)
        {
            connectMonitors((bool)e.Argument);
            e.Result = (bool)e.Argument;
        }

        private void connectMonitors(bool verifySelectedOnly)
        {
            // Every monitor's current settings are pushed first, so the verify works with them.
            foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection) monitor.PushDataToVideoWallAdapter();

            WorkflowCLIWrapper m_objWorkflow = WorkflowCLIWrapper.GetInstance();
            // The calibration and measure events are subscribed once, before the verify calls.
            AddWindowShowHandlers();

            LFDSettingsModel.Current.SetVirtualScreenRects();

            // A selected-only verify skips Auto Set ID entirely.
            if (verifySelectedOnly)
            {
                m_objWorkflow.VerifySelected();
            }
            else
            {
                bool bResult = false;
                // In Auto mode VerifyAll runs only when SetAutoID returns true.
                if (LFDSettingsModel.Current.ConnectionObj.IDSetting == IDSettings.Auto)
                {
                    bResult = SetAutoID();
                }
                else
                {
                    bResult = true;
                }

                if (bResult)
                {
                    m_objWorkflow.VerifyAll();
                }
            }
        }

        private bool SetAutoID()
        {
            bValidateForAutoSetId = ValidateAutoSetID();

            bValidateForAutoSetId = ValidateAutoSetID();
            // With Auto Set ID off in the config, it reports success so VerifyAll still runs
            // without assigning IDs.
            if (bValidateForAutoSetId == false)
                return true;

            string strport="";
            // Uses the first monitor's IP for RJ45 or its port otherwise; connect checks that all
            // monitors share it when the config is on.
            if (LFDSettingsModel.Current.MonitorCollection.ElementAt(0).Cable == CableType.RJ45)
            {
                strport = LFDSettingsModel.Current.MonitorCollection.ElementAt(0).IP;
            }
            else
            {
                strport = LFDSettingsModel.Current.MonitorCollection.ElementAt(0).Port;
            }
            int nFirstId = LFDSettingsModel.Current.ConnectionObj.StartingID;
            int nMaxCount = LFDSettingsModel.Current.MonitorCollection.Count;

            // A null address returns false, which skips VerifyAll.
            if (null == strport) return false;

            WorkflowCLIWrapper m_objWorkflow = WorkflowCLIWrapper.GetInstance();
            // Passes the starting ID, the monitor count, the address, and 1 for RJ45 or 0
            // otherwise.
            m_objWorkflow.AutoSetID(nFirstId, nMaxCount, strport, LFDSettingsModel.Current.MonitorCollection.ElementAt(0).Cable == CableType.RJ45?1:0);
            return true;
        }

        /// <summary>
        /// Subscribes this instance's handlers to the workflow singleton's events; later calls do
        /// nothing because of bWindowShowHandlersAdded.
        /// </summary>
        public void AddWindowShowHandlers()
        {
            if (bWindowShowHandlersAdded == false)
            {
                WorkflowCLIWrapper objWorkflow = WorkflowCLIWrapper.GetInstance();
                objWorkflow.OnCloseMeasureWindow += new WorkflowCLIWrapper.CloseMeasureWindow(_mdcSystemBase_OnCloseMeasureWindow);
                objWorkflow.OnMeasureWindowWithColor += new WorkflowCLIWrapper.MeasureWindowWithColor(_mdcSystemBase_OnMeasureWindowWithColor);
                objWorkflow.OnShowCalibrationMessage += new WorkflowCLIWrapper.ShowCalibrationMessage(_mdcSystemBase_OnShowCalibrationDialog);
                objWorkflow.OnUpdateCalibrationProgress += new WorkflowCLIWrapper.UpdateCalibrationProgress(_mdcSystemBase_OnUpdateCalibrationDlg);
                objWorkflow.OnShowLocalUniformityDialog += new WorkflowCLIWrapper.ShowLocalUniformityStatus(_mdcSystemBase_OnShowLocalUniformityDialog);
                objWorkflow.OnChangeColor += new WorkflowCLIWrapper.ChangeColor(_mdcSystemBase_OnChangeColor);
                objWorkflow.OnPlaceCalibrator += new WorkflowCLIWrapper.PlaceCalibrator(_mdcSystemBase_OnPlaceCalibrator);
                objWorkflow.OnCloseUniformityDialog += new WorkflowCLIWrapper.EndLocalUniformityProgressStatus(_mdcSystemBase_OnCloseUniformityDialog);
                bWindowShowHandlersAdded = true;
            }
        }
      

        /// <summary>
        /// Closes whichever uniformity dialogs exist, each on its own Dispatcher.
        /// IsCalibrationCompleted is set first so it is already true when Close runs. BeginInvoke
        /// returns at once, so the caller does not wait for the close.
        /// </summary>
        private void _mdcSystemBase_OnCloseUniformityDialog()
        {
            if (DorveTra.Calibration.LocalUniformity.UniformityDialog != null)
            {
                DorveTra.Calibration.LocalUniformity.UniformityDialog.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
              new Action(() =>
              {
                  DorveTra.Calibration.LocalUniformity.UniformityDialog.IsCalibrationCompleted = true;
                  DorveTra.Calibration.LocalUniformity.UniformityDialog.Close();
              }
                  ));
            }
            if (MeasureUniformityViewModel.UniformityDialog != null)
            {
                MeasureUniformityViewModel.UniformityDialog.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
              new Action(() =>
              {
                  MeasureUniformityViewModel.UniformityDialog.IsCalibrationCompleted = true;
                  MeasureUniformityViewModel.UniformityDialog.Close();
              }
                  ));
            }
        }

        /// <summary>
        /// Asks each open uniformity dialog to prompt for calibrator placement. Send is the highest
        /// dispatcher priority, so this runs ahead of queued Normal work such as progress updates.
        /// </summary>
        private void _mdcSystemBase_OnPlaceCalibrator(int row, int column)
        {
            if (DorveTra.Calibration.LocalUniformity.UniformityDialog != null)
            {
                DorveTra.Calibration.LocalUniformity.UniformityDialog.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
              new Action(() =>
              {
                  DorveTra.Calibration.LocalUniformity.UniformityDialog.PlaceCalibrator();
              }
                  ));
            }
            if (MeasureUniformityViewModel.UniformityDialog != null)
            {
                MeasureUniformityViewModel.UniformityDialog.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
              new Action(() =>
              {
                  // For the measure-uniformity dialog, the measure window's progress is updated
                  // first when that window exists.
                  if (((MainWindow)Application.Current.MainWindow).MeasureWnd!= null)
                  {
                      ((MainWindow)Application.Current.MainWindow).MeasureWnd.measureUniformity.UpdateProgress();
                  }                      
                  MeasureUniformityViewModel.UniformityDialog.PlaceCalibrator();
              }
                  ));
            }
        }

        private void _mdcSystemBase_OnChangeColor(int row, int column, byte r, byte g, byte b)
        {

        }

        private void _mdcSystemBase_OnShowLocalUniformityDialog(int rows, int columns, int nvideowallindex)
        {
  
        }
        /// <summary>
        /// Sends progress to the first visible window in this order: NUC progress dialog (time,
        /// percentage, step), measure window (percentage), local uniformity dialog (step), measure
        /// uniformity dialog (step), connecting dialog (step). Only one window is updated per call.
        /// </summary>
        private void _mdcSystemBase_OnUpdateCalibrationDlg(int nTime, int nPercentage, int nStep)
        {
            if (DorveTra.Calibration.CalibrationBase.NucProgressDialog != null && DorveTra.Calibration.CalibrationBase.NucProgressDialog.IsVisible)
            {
                DorveTra.Calibration.CalibrationBase.NucProgressDialog.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        DorveTra.Calibration.CalibrationBase.NucProgressDialog.SetProgress(nTime, nPercentage, nStep);
                    }
                    ));
            }
            else if (MeasureWindowInstance != null && MeasureWindowInstance.IsVisible)
            {
                MeasureWindowInstance.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        MeasureWindowInstance.UpdateProgressBar(nPercentage);
                    }
                    ));
            }
            else if (DorveTra.Calibration.LocalUniformity.UniformityDialog != null && DorveTra.Calibration.LocalUniformity.UniformityDialog.IsVisible)
            {
                DorveTra.Calibration.LocalUniformity.UniformityDialog.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        DorveTra.Calibration.LocalUniformity.UniformityDialog.SetProgress(nStep);
                    }
                    ));
            }
            else if (MeasureUniformityViewModel.UniformityDialog != null && MeasureUniformityViewModel.UniformityDialog.IsVisible)
            {
                MeasureUniformityViewModel.UniformityDialog.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        MeasureUniformityViewModel.UniformityDialog.SetProgress(nStep);
                    }
                    ));
            }
            else if (connectingDialog != null && connectingDialog.IsVisible)
            {
                connectingDialog.IncrementProgressBar(nStep);
            }
            else
            {
                // do nothing. Only upgrade will be allowed at this point.
            }
            // Each call ends with a 1 ms sleep of the calling thread.
            Thread.Sleep(1);
        }

        private void _mdcSystemBase_OnShowCalibrationDialog(int nVideoWallIndex, int nDlgType, int nMessageType, ref bool bResult)
        {
            if (nMessageType == TARGET_MORE_THAN_MAX_LUMINANCE)
            {
                //Popup will be shown immediately 
            }
            else
                Thread.Sleep(THREE_THOUSAND);   // For avoiding race condition this sleep has been provided so that blinking should not be shown

            // This type cancels the monitor's calibration at once, before the duplicate check, so
            // it takes effect even when its popup is suppressed. First throws
            // InvalidOperationException if no monitor has this index.
            if (nMessageType == MESSAGE_TYPE_LFD_CALIBRATOR_DEVICE_NOT_PLACED_CORRECT)
            {
                LFDSettingsModel.Current.MonitorCollection.First(m => m.VideoWallDataIndex == nVideoWallIndex).CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
            }
            // A message equal to the previous one is dropped: 10 then 10 shows once, while 10, 2,
            // 10 shows all three. The stored type is the one received, before the override below.
            if (LastMessageType > 0 && LastMessageType == nMessageType)
            {
                return;
            }
            else
            {
                LastMessageType = nMessageType;
            }

            // While IsSelectCalibRemoved is true, every message that gets this far is shown as a
            // disconnect.
            if (CalibratorHelper.IsSelectCalibRemoved == true)
            {
                nMessageType = MESSAGE_TYPE_DEVICE_DISCONNECTED;
            }

            // This group is queued with BeginInvoke, so the caller does not wait for these message
            // boxes or for the Yes/No answer.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                MonitorInfoModel monitor = LFDSettingsModel.Current.MonitorCollection.First(m => m.VideoWallDataIndex == nVideoWallIndex);
                WorkflowCLIWrapper m_objWorkflow;
                int nTargetLuminance, nPanelMaxLuminance, nColorTemperature;
                switch (nMessageType)
                {
                        /* Calibration Failures : Show Message Box & Cancel=Failure */
                    case MESSAGE_TYPE_DEVICE_CALIBRATION_CANCELLED:
                        monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Calibration operation has been cancelled !"), StringConstants.ERROR_TEXT);
                        break;

                        /* Calibration Complete */
                    case MESSAGE_TYPE_AUTOMATIC_CALIBRATION_COMPLETED:
                        monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Success;
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Auto Calibration of the monitor {0} is complete.", nVideoWallIndex + 1), string.Format(CultureInfo.CurrentCulture, "Calibration"), ACMMessageBoxType.OK);
                        break;

                        /* Calibration Failure */
                    case MESSAGE_TYPE_AUTOMATIC_CALIBRATION_FAILED:
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Calibration operation is Failed!"), StringConstants.ERROR_TEXT);
                        break;

                        /* Calibration LFD Not Supported : Message Box --- Cancel */
                    case MESSAGE_TYPE_LFD_NOT_SUPPORTED:
                        monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "This feature is not supported on monitor {0}", nVideoWallIndex + 1), StringConstants.ERROR_TEXT);
                        break;

                        /* LFD-Target-Luminance needs Yes/No question: Message Box --- Yes|No*/
                    case TARGET_MORE_THAN_MAX_LUMINANCE:
                        m_objWorkflow = WorkflowCLIWrapper.GetInstance();
                        nTargetLuminance = 0;
                        nPanelMaxLuminance=0;
                        nColorTemperature = 0;
                        // The question is parented to an open PostCalibrationScreen, else to an
                        // NUCProgressDlg, else to nothing.
                        Window parentWindow = Application.Current.Windows.OfType<PostCalibrationScreen>().FirstOrDefault();
                        if (parentWindow == null)
                        {
                            parentWindow = Application.Current.Windows.OfType<NUCProgressDlg>().FirstOrDefault();
                        }
                        // Fills the target luminance, panel maximum and colour temperature shown
                        // in the question.
                        m_objWorkflow.GetTargetMoreThanPanelMaxValue(ref nTargetLuminance, ref nPanelMaxLuminance, ref nColorTemperature);
                        ACMMessageBoxResult yesOrNo = ACMMessageBox.Show(parentWindow, string.Format(CultureInfo.CurrentCulture, "Target Luminance({0} cd/m2) is more than a maximum luminance ({1} cd/m2) on target color temperature({2} K). Do you wish to Continue?", nTargetLuminance, nPanelMaxLuminance, nColorTemperature), "Cancel Operation", ACMMessageBoxType.YesNo, true, true);
                        // The answer goes back through SetIsTargetLumMoreThanPannelLumYesPressed;
                        // No also marks the calibration cancelled.
                        if (yesOrNo == ACMMessageBoxResult.Yes)
                        {
                            m_objWorkflow.SetIsTargetLumMoreThanPannelLumYesPressed(2);
                        }
                        else
                        {
                            monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
                           m_objWorkflow.SetIsTargetLumMoreThanPannelLumYesPressed(3);
                        }
                        break;
                }
            }
               ));

            // This group uses Invoke, so the caller blocks until the message box is closed. The
            // cancelled type appears in both groups but acts only in the first.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
           new Action(() =>
           {
               MonitorInfoModel monitor = LFDSettingsModel.Current.MonitorCollection.First(m => m.VideoWallDataIndex == nVideoWallIndex);
               
               switch (nMessageType)
               {
                   case MESSAGE_TYPE_DEVICE_MISPLACED:
                       monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
                       ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Calibrator Device Misplaced !"), StringConstants.ERROR_TEXT);
                       break;
                   case MESSAGE_TYPE_LFD_CALIBRATOR_DEVICE_NOT_PLACED_CORRECT:
                       monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
                       ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Calibrator device misplaced, or Target range not supported. Please Try Again."), StringConstants.ERROR_TEXT);
                       break;

                   case MESSAGE_TYPE_DEVICE_DISCONNECTED:
                       monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
                       ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Calibrator Device Disconnected !"), StringConstants.ERROR_TEXT);
                       break;
                   case MESSAGE_TYPE_COMMUNICATION_FAILED:
                       monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
                       ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Communication Failed."), StringConstants.ERROR_TEXT);
                       break;

                   case MESSAGE_TYPE_DEVICE_CALIBRATION_CANCELLED:
                       break;

                   case MESSAGE_TYPE_AUTOMATIC_CALIBRATION_STARTING:
                       break;


                   default:
                       break;
               }
           }));
        }
        /// <summary>
        /// Static so the handlers can reach the measure window; each handler checks it for null
        /// before use.
        /// </summary>
        public static PostCalibrationScreen MeasureWindowInstance
        {
            get { return measureWindowInstance; }
            set { measureWindowInstance = value; }
        }
        private static PostCalibrationScreen measureWindowInstance = null;
        /// <summary>
        /// Paints the measure window's background in the requested colour, fully opaque. Each
        /// component keeps only its low 8 bits, so (255, 0, 0) gives opaque red and 256 becomes 0.
        /// </summary>
        private void _mdcSystemBase_OnMeasureWindowWithColor(int r, int g, int b)
        {
            if (MeasureWindowInstance != null)
            {
                MeasureWindowInstance.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
             new Action(() =>
             {
                 System.Windows.Media.SolidColorBrush myBrush = new System.Windows.Media.SolidColorBrush();
                 myBrush.Color = System.Windows.Media.Color.FromArgb(TWO_FIFTY_FIVE,(byte)r, (byte)g,(byte)b);
                 MeasureWindowInstance.Background = myBrush;
             }
             ));
            }
        }

        /// <summary>
        /// Marks the measure window completed and then closes it through its own Dispatcher.
        /// </summary>
        private void _mdcSystemBase_OnCloseMeasureWindow()
        {
            if (MeasureWindowInstance != null)
            {
                MeasureWindowInstance.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
             new Action(() =>
             {
                 MeasureWindowInstance.IsCalibrationCompleted = true;
                 MeasureWindowInstance.Close();
             }
             ));
            }
        }

        /// <summary>
        /// True only when there is at least one monitor, ConnectionObj exists with at least one row
        /// and one column, and no participating RS232 monitor has an empty port. For a
        /// selected-only verify, an unselected RS232 monitor with no port does not block. The
        /// empty-port message is shown even when the count or matrix check has already failed.
        /// </summary>
        private static bool CanVerify(bool verifySelectedMonitors)
        {
            bool canVerify = false;
            ConnectionModel c = LFDSettingsModel.Current.ConnectionObj;

            if (LFDSettingsModel.Current.MonitorCollection.Count > 0)
                canVerify = true;
            if (c == null || c.MatrixRows < 1 || c.MatrixColumns < 1)
                canVerify = false;

            bool isValid = true;
            foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
            {
                if (monitor.Cable == CableType.RS232 && string.IsNullOrEmpty(monitor.Port))
                    if (!verifySelectedMonitors || (verifySelectedMonitors && monitor.IsMonitorSelected))
                    {
                        isValid = false;
                        break;
                    }
            }
            if (!isValid)
            {
                ACMMessageBox.Show("Port cannot be empty. Please select Port and Verify again.", "Error", ACMMessageBoxType.OK);
                canVerify = false;
            }

            return canVerify;
        }

        /// <summary>
        /// Full verify: connect runs only if CanVerify passes.
        /// </summary>
        private void OnVerify(object p)
        {
            if (CanVerify(false))
            {
                this.connect(false);
            }
        }

        /// <summary>
        /// After CanVerify passes, at least one monitor must be selected; otherwise a prompt is
        /// shown and nothing starts.
        /// </summary>
        private void OnVerifySelected(object p)
        {
            if (CanVerify(true))
            {
                if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
                {
                    ACMMessageBox.Show("Please select the monitors to verify.");
                }
                else
                    this.connect(true);
            }
        }

        /// <summary>
        /// Pushes every monitor's data to the adapter; the cable and COM port setters call it after
        /// copying their value into the monitors.
        /// </summary>
        private static void UpdateVideoWallData()
        {
            foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
            {
                monitor.PushDataToVideoWallAdapter();
            }
        }

        /// <summary>
        /// Places wnd on the monitor with this index using its VirtualScreenRect; First throws
        /// InvalidOperationException if no monitor has that index.
        /// </summary>
        public static void SetWindowPosToMonitor(int nVideoWallIndex, Window wnd, bool bFullScreen)
        {
            MonitorInfoModel monitor = LFDSettingsModel.Current.MonitorCollection.First(m => m.VideoWallDataIndex == nVideoWallIndex);
            wnd.WindowStartupLocation = WindowStartupLocation.Manual;
            // Full screen copies the rect. Otherwise the window is centred: a 400 × 300 window on
            // a rect at (1920, 0) sized 1920 × 1080 gets Left 1920 + 960 − 200 = 2680 and Top 0 +
            // 540 − 150 = 390. wnd.Width and Height must be numbers, because the WPF default NaN
            // makes the position NaN.
            if (bFullScreen)
            {
                wnd.Left = monitor.VirtualScreenRect.Left;
                wnd.Top = monitor.VirtualScreenRect.Top;
                wnd.Width = monitor.VirtualScreenRect.Width;
                wnd.Height = monitor.VirtualScreenRect.Height;
            }
            else
            {
                // Centred on the monitor's rect in the virtual screen.
                wnd.Left = monitor.VirtualScreenRect.Left + (monitor.VirtualScreenRect.Width / 2) - (wnd.Width / 2);
                wnd.Top = monitor.VirtualScreenRect.Top + (monitor.VirtualScreenRect.Height / 2) - (wnd.Height / 2);
            }
        }
        #endregion

    }
}
