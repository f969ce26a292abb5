/*
 * Holds the per-monitor state of a video wall and keeps it in step with the video-wall adapter
 * singleton, which every monitor addresses by its VideoWallDataIndex. Setters for the ID, IP
 * octets, cable and port mark the shared static IsMonitorPropertyChanged flag and reset the
 * monitor to NotConnected. The ID setter then pushes every monitor's ID, connection type and
 * address back to the adapter. Calibration follows one sequence: a subclass's Calibrate calls
 * ValidateHardware, which checks the connection before looking for a calibrator, and then runs a
 * strategy. Emulation measures the monitor once and reuses that result through the abstract
 * EmulateMe. The model, connection and status values are read live from the adapter and are not
 * serialized.
 */
using DorveTra.Calibration;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel.Calibration;
using DorveTra.ViewModel.FineTune;
using DorveTra.ViewModel.PictureSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using VideoWallUtilityCLIWrapper;
using System.Drawing;
using System.Windows;
using System.Linq;
using System.Xml.Serialization;
using System.Net;
using System.Windows.Controls;
using ACMWorkflowCLIWrapper;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
namespace DorveTra.ViewModel.Monitors
{
[Serializable]
[XmlInclude(typeof(ACMMonitorInfoModel))]
[XmlInclude(typeof(NonACMMonitorInfoModel))]
public abstract class MonitorInfoModel : ViewModelBase
    {
        #region Private Variables
        /// <summary>
        /// The calibration-methods object is taken from CalibrationMethods.Current when the model
        /// is created; its MeasureTheMonitorDone status drives the Emulate state machine.
        /// </summary>
        private CalibrationMethods calibrator = CalibrationMethods.Current;
        private ICalibration calibration;
        private IMaxLuminance maxLuminanceCal;
        private CalibrationBase calibratorObj;
        /// <summary>
        /// The ROW_COL values are exclusive upper limits on the squared grid size, and each
        /// BORDER_SIZE value is the border used below the matching limit (see UpdateBorderSize).
        /// </summary>
        private const int TWO = 2;
        private const int THREE = 3;
        private const double ROW_COL_TEN = 10;
        private const int BORDER_SIZE_TEN = 10;
        private const double ROW_COL_THIRTYSEVEN = 37;
        private const int BORDER_SIZE_TWENTY = 20;
        private const double ROW_COL_HUNDREDONE = 101;
        private const int BORDER_SIZE_THIRTY = 30;
        private const double ROW_COL_TWO_TWENTY_SIX = 226;
        private const int BORDER_SIZE_FIFTY = 50;
        private Rectangle _virtualScreenRect;
        private int _videoWallDataIndex;
        private Nullable<int> _monitorID;
        private Nullable<int> virtualMonitorID;
        private bool isVirtualIDUpdated;
        private Status _monitorStatus;
        private string _port;
        private bool isMonitorSelected;
        private int _volume;
        private int _powerOnDelay;
        private int gridPosition;
        private PictureSettingsModel _pictureSettings;
        private string connectedMonitorToolTip;
        private readonly CVideoWallUtility _vwUtility = CVideoWallUtility.GetInstance();
        private bool validateMonitorID = true;
        /// <summary>
        /// The four IPv4 bytes in dotted order; the Octet properties and the IP property read and
        /// write this array directly.
        /// </summary>
        private readonly byte[] m_ipAddress = new byte[4];
        private CableType _cable = CableType.RJ45;
        private bool _isRS232SelectionEnabled = true;
        private string lfdPropertyText = string.Empty;
        private PowerMode _powerMode = PowerMode.Off;
        private IRControlState _irControl = IRControlState.Active;
        private VideoInputs _source = VideoInputs.DVI;
        private bool isMute = false;
        private string monitorSettingsText = string.Empty;
        private CalibrationModel _calibrationModel = new CalibrationModel();
        private FineTuneModel _fineTune = new FineTuneModel();
        private MonitorTypeEnum _monitorType = MonitorTypeEnum.NonACM;
        private Visibility _monitorTextVisible = Visibility.Hidden;
        /// <summary>
        /// The starting border size of 10 matches the smallest band in UpdateBorderSize.
        /// </summary>
        private double borderSize = 10;
        private double rows = 1;
        private double cols = 1;
        #endregion Private Variables

        #region Constructor
        protected MonitorInfoModel()
        {

        }
        #endregion Constructor

        #region Public Properties

        [XmlIgnore]
        public CalibrationMethods Calibrator
        {
            get { return calibrator; }
            set { calibrator = value; }
        }

        [XmlIgnore]
        public ICalibration Calibration
        {
            get { return calibration; }
            set { calibration = value; }
        }

        [XmlIgnore]
        public IMaxLuminance MaxLuminanceCal
        {
            get { return maxLuminanceCal; }
            set { maxLuminanceCal = value; }
        }

        [XmlIgnore]
        public CalibrationBase CalibratorObj
        {
            get { return calibratorObj; }
            set { calibratorObj = value; }
        }

        /// <summary>
        /// Static, so one flag is shared by all monitors; the setters below set it to true on any
        /// connection-related change, and nothing in this class clears it.
        /// </summary>
        public static bool IsMonitorPropertyChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Measures the monitor at most once per measurement status. NotMeasured runs the Emulation
        /// calibration, records success or failure on Calibrator, and on success goes on to
        /// EmulateMe. MeasureSuccessful skips straight to EmulateMe. MeasureFailed, or a failed
        /// first measurement, returns false, and every later call keeps returning false while the
        /// status stays MeasureFailed.
        /// </summary>
        protected bool Emulate(int calibratorID)
        {
            Calibration = new Emulation();
            if (Calibrator.MeasureTheMonitorDone != EmulationMeasureStatus.MeasureFailed)
            {
                switch (Calibrator.MeasureTheMonitorDone)
                {
                    case EmulationMeasureStatus.NotMeasured:
                        if (Calibration.RunCalibration(this, calibratorID))
                        {
                            Calibrator.MeasureTheMonitorDone = EmulationMeasureStatus.MeasureSuccessful;
                            return EmulateMe(calibratorID);
                        }
                        else
                        {
                            Calibrator.MeasureTheMonitorDone = EmulationMeasureStatus.MeasureFailed;
                            break;
                        }
                    case EmulationMeasureStatus.MeasureSuccessful:
                        return EmulateMe(calibratorID);
                }
            }
            return false;
        }

        protected abstract bool EmulateMe(int calibratorID);
        public abstract bool Measure(int deviceNum);

        /// <summary>
        /// The &amp;&amp; short-circuits, so no calibrator is selected for a disconnected monitor
        /// and calibratorID is left at 0.
        /// </summary>
        protected bool ValidateHardware(out int calibratorID)
        {
            calibratorID = 0;
            return CheckMonitorConnection() && CheckCalibratorAvailability(out calibratorID);
        }

        /// <summary>
        /// Chooses the calibrator ID in one of three ways: auto-detection when the sensor setting
        /// is AutoDetect; the current or a newly selected device when no device type is set;
        /// otherwise the device type's numeric value. An ID of 0 or -1 is rejected in every branch.
        /// </summary>
        private bool CheckCalibratorAvailability(out int calibratorID)
        {
            if (LFDSettingsModel.Current.CalibrationSensor == CalibrationSensorType.AutoDetect)
            {
                calibratorID = CalibratorHelper.AutoSelectCalibDevice();
            }
            else if (Calibrator.DeviceType == ACMCalibratorDeviceType.eNoDevice)
            {
                // A current calibrator of 0 means none has been chosen yet, so a device is
                // selected here; a result of 0 or below fails at once.
                if (CalibratorHelper.CurrentCalibrator == 0)
                {
                    calibratorID = CalibratorHelper.SelectCalibDevice();
                }
                else
                    calibratorID = CalibratorHelper.CurrentCalibrator;

                if (calibratorID <= 0)
                {
                    return false;
                }
            }
            else
                calibratorID = (int)Calibrator.DeviceType;
            if (calibratorID == 0 || calibratorID == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the workflow wrapper about the monitor at this wall index. When it is not
        /// connected, the user sees a warning naming the monitor ID and the status becomes
        /// NotConnected, which also updates the adapter.
        /// </summary>
        private bool CheckMonitorConnection()
        {
            if (!WorkflowCLIWrapper.GetInstance().GetStatusMonitorConnected(VideoWallDataIndex))
            {
                ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, " Please verify the LFD {0} again", this.MonitorID), StringConstants.MSGBOX_WARNING_TXT);
                this.MonitorStatus = Status.NotConnected;
                return false;
            }
            return true;
        }

        public virtual bool Calibrate()
        {
            return false;
        }

        public virtual String SeriesName
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Sends this monitor's ID (only if it has one), connection type and address to the adapter
        /// slot at its wall index. RJ45 sends the IP and any other cable sends the COM port name.
        /// </summary>
        public void PushDataToVideoWallAdapter()
        {
            if (_monitorID.HasValue)
            {
                _vwUtility.UpdateMonitorID(_videoWallDataIndex, _monitorID.Value);
            }

            ConnectionType conType;
            if (_cable == CableType.RJ45)
            {
                conType = ConnectionType.Ethernet;
            }
            else
            {
                conType = ConnectionType.RS232;
            }
            _vwUtility.UpdateConnectionType(_videoWallDataIndex, conType);

            if (_cable == CableType.RJ45)
            {
                // The four bytes are joined into a dotted string and parsed, so the address is
                // always a valid IPv4 value such as 192.168.0.10.
                string ipAddr = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}.{3}", m_ipAddress[0], m_ipAddress[1], m_ipAddress[2], m_ipAddress[3]);
                IPAddress tempAddr = IPAddress.Parse(ipAddr);

                _vwUtility.UpdateMonitorIPAddress(_videoWallDataIndex, tempAddr);
            }
            else
            {
                _vwUtility.UpdateMonitorPort(_videoWallDataIndex, _port);
            }
        }

        [XmlIgnore]
        public System.Drawing.Rectangle VirtualScreenRect
        {
            get
            {
                return _virtualScreenRect;
            }
            set
            {
                _virtualScreenRect = value;
            }
        }

        public int VideoWallDataIndex
        {
            get
            {
                return _videoWallDataIndex;
            }
            set
            {
                _videoWallDataIndex = value;
            }
        }

        /// <summary>
        /// The ID getter returns the stored value, and the setter validates it only for monitors
        /// already in the shared collection.
        /// </summary>
        public Nullable<int> MonitorID
        {
            get { return _monitorID; }

            set
            {
                // A monitor not yet in the collection takes any value, null included, without
                // range or duplicate checks.
                if (!LFDSettingsModel.Current.MonitorCollection.Contains(this))
                {
                    _monitorID = value;
                    ResetMonitor();
                    IsMonitorPropertyChanged = true;
                    OnPropertyChanged("MonitorID");
                    // Every monitor, not only this one, re-sends its data, so the adapter stays
                    // consistent after an ID change.
                    foreach (MonitorInfoModel m in LFDSettingsModel.Current.MonitorCollection)
                    {
                        m.PushDataToVideoWallAdapter();
                    }
                }
                else
                {
                    bool isValidValue = false;

                    // A null value fails this comparison, so setting null on a monitor in the
                    // collection is silently ignored.
                    if (value >= 0 && 
                        value < Common.NumericConstants.MAX_POSSIBLE_MONITORS)
                    {
                        isValidValue = true;
                    }

                    if (isValidValue)
                    {
                        // The count includes this monitor. With IDs 1 and 2 in use, setting this
                        // monitor from 1 to 2 gives a count of 1 and a different old ID, so the
                        // error is shown; setting it to 1 again is accepted because the value
                        // equals its own ID.
                        int count = LFDSettingsModel.Current.MonitorCollection.Count(item => item.MonitorID == value);
                        if (value != null && (count <= 0 || (value == _monitorID)))
                        {
                            _monitorID = value;
                            // Under automatic ID assignment an accepted ID keeps the current
                            // connection status; any other ID setting resets the monitor.
                            if (LFDSettingsModel.Current.ConnectionObj.IDSetting != IDSettings.Auto)
                            {
                                ResetMonitor();
                            }
                            IsMonitorPropertyChanged = true;
                            OnPropertyChanged("MonitorID");
                            foreach (MonitorInfoModel m in LFDSettingsModel.Current.MonitorCollection)
                            {
                                m.PushDataToVideoWallAdapter();
                            }
                        }
                        else if (value != null)
                        {
                            ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "ID: {0} already exists, please choose another ID", value), StringConstants.ERROR_TEXT);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the backing field directly, so no reset, change notification or adapter update
        /// takes place.
        /// </summary>
        public static void NullifyAllMonitorIds()
        {
            foreach (MonitorInfoModel m in LFDSettingsModel.Current.MonitorCollection)
                m._monitorID = null;
        }

        public Nullable<int> VirtualMonitorID
        {
            get { return virtualMonitorID; }
            // Clearing the virtual ID also clears IsVirtualIDUpdated.
            set
            {
                virtualMonitorID = value;
                if (!this.VirtualMonitorID.HasValue)
                    this.IsVirtualIDUpdated = false;
                OnPropertyChanged("VirtualMonitorID");
            }
        }

        public int MonID { get; set; }

        public bool IsVirtualIDUpdated
        {
            get { return isVirtualIDUpdated; }
            set
            {
                if (isVirtualIDUpdated != value)
                {
                    isVirtualIDUpdated = value;
                    OnPropertyChanged("IsVirtualIDUpdated");
                }
            }
        }

        public String IP
        {
            get
            {
                return Octet1.ToString(CultureInfo.CurrentCulture) + "." + Octet2.ToString(CultureInfo.CurrentCulture)
                     + "." + Octet3.ToString(CultureInfo.CurrentCulture) + "." + Octet4.ToString(CultureInfo.CurrentCulture);
            }
            // Applied only when the cable is RJ45 and ignored otherwise. The value must have at
            // least four dot-separated parts; fewer parts throw IndexOutOfRangeException, and a
            // part that is not a number from 0 to 255 makes Convert.ToByte throw. Any parts after
            // the fourth are ignored.
            set
            {
                if (Cable == CableType.RJ45)
                {
                    // The monitor is reset before parsing, so it is already NotConnected even if a
                    // later conversion throws.
                    ResetMonitor();
                    string[] ipAddr = value.Split('.');

                    m_ipAddress[0] = Convert.ToByte(ipAddr[0], CultureInfo.CurrentCulture);
                    m_ipAddress[1] = Convert.ToByte(ipAddr[1], CultureInfo.CurrentCulture);
                    m_ipAddress[2] = Convert.ToByte(ipAddr[2], CultureInfo.CurrentCulture);
                    m_ipAddress[3] = Convert.ToByte(ipAddr[3], CultureInfo.CurrentCulture);

                    IsMonitorPropertyChanged = true;
                    OnPropertyChanged("IP");
                    OnPropertyChanged("Octet1");
                    OnPropertyChanged("Octet2");
                    OnPropertyChanged("Octet3");
                    OnPropertyChanged("Octet4");
                }
            }
        }

        public int Octet1
        {
            get
            {
                return m_ipAddress[0];
            }
            set
            {
                // The int is cast to a byte, so only the low eight bits are compared and stored;
                // in an unchecked context, setting 300 stores 44. The same applies to the other
                // octets.
                if (m_ipAddress[0] != (Byte)value)
                {
                    m_ipAddress[0] = (Byte)value;
                    IsMonitorPropertyChanged = true;
                    OnPropertyChanged("Octet1");
                    ResetMonitor();
                }
            }
        }

        public int Octet2
        {
            get
            {
                return m_ipAddress[1];
            }
            set
            {
                if (m_ipAddress[1] != (Byte)value)
                {
                    m_ipAddress[1] = (Byte)value;
                    ResetMonitor();
                    IsMonitorPropertyChanged = true;
                    OnPropertyChanged("Octet2");
                }
            }
        }

        public int Octet3
        {
            get
            {
                return m_ipAddress[2];
            }
            set
            {
                if (m_ipAddress[2] != (Byte)value)
                {
                    m_ipAddress[2] = (Byte)value;
                    ResetMonitor();
                    IsMonitorPropertyChanged = true;
                    OnPropertyChanged("Octet3");
                }
            }
        }

        public int Octet4
        {
            get
            {
                return m_ipAddress[3];
            }

            set
            {
                if (m_ipAddress[3] != (Byte)value)
                {
                    m_ipAddress[3] = (Byte)value;
                    OnPropertyChanged("Octet4");
                    ResetMonitor();
                    IsMonitorPropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Assumes FineTuneObj is set, because it is dereferenced without a check.
        /// </summary>
        public void ResetMonitor()
        {
            this.MonitorStatus = Status.NotConnected;
            this.MonitorSettingsText = string.Empty;
            this.FineTuneObj.EnableFineTuneTab = false;
        }

        public CableType Cable
        {
            get
            {
                return _cable;
            }
            set
            {
                // When the cable changes and no port has been chosen yet, the first COM port found
                // is filled in through the Port setter, which resets the monitor again.
                if (_cable != value)
                {
                    _cable = value;
                    IsMonitorPropertyChanged = true;
                    ResetMonitor();
                    if (string.IsNullOrEmpty(Port))
                    {
                        List<string> portList = QuavilorVD.CommonMiddleware.CommonUtility.Net.ApplicationHelper.GetCOMPorts();
                        if (portList.Count > 0)
                        {
                            Port = portList[0];
                        }
                    }

                    OnPropertyChanged("Cable");
                }
            }
        }

        [XmlIgnore]
        public Status MonitorStatus
        {
            get
            {
                return _monitorStatus;
            }

            // Every assignment is forwarded to the adapter, even when the value is unchanged.
            // Status values that are not listed leave LFDPropertyText as it was.
            set
            {
                _monitorStatus = value;
                switch (value)
                {
                    case Status.Calibrated:
                        LFDPropertyText = "Calibrated";
                        break;
                    case Status.Connected:
                        LFDPropertyText = "Connected";
                        break;
                    case Status.FineTuned:
                        LFDPropertyText = "Fine-Tuned";
                        break;
                    case Status.NotConnected:
                        LFDPropertyText = "Not Connected";
                        break;
                    default: break;
                }
                // The adapter receives true only when the status equals the Status enum's default
                // value.
                _vwUtility.UpdateMonitorStatus(_videoWallDataIndex, (_monitorStatus == default(Status) ? true : false));
                OnPropertyChanged("MonitorStatus");
            }
        }

        public string Port
        {
            get { return _port; }
            set
            {
                if (_port != value)
                {
                    _port = value;
                    this.ResetMonitor();
                    IsMonitorPropertyChanged = true;
                    OnPropertyChanged("Port");
                }
            }
        }

        public bool IsRS232SelectionEnabled
        {
            get
            {
                return _isRS232SelectionEnabled;
            }
            set
            {
                _isRS232SelectionEnabled = value;
                OnPropertyChanged("IsRS232SelectionEnabled");
            }
        }

        [XmlIgnore]
        public bool IsMonitorSelected
        {
            get { return isMonitorSelected; }
            // Selection is mirrored to the adapter and to the shared SelectedMonitorIndices list,
            // where the existence checks keep each wall index in the list no more than once. The
            // list is left as it is while replication is in progress.
            set
            {
                if (isMonitorSelected != value)
                {
                    isMonitorSelected = value;

                    _vwUtility.SetMonitorSelected(_videoWallDataIndex, (isMonitorSelected ? true : false));

                    if (!LFDSettingsModel.Current.IsReplicationInProgress)
                    {
                        if (!isMonitorSelected)
                        {
                            if (LFDSettingsModel.Current.SelectedMonitorIndices.Exists(x => x == _videoWallDataIndex))
                            {
                                LFDSettingsModel.Current.SelectedMonitorIndices.Remove(_videoWallDataIndex);
                            }
                        }
                        else
                        {
                            if (!LFDSettingsModel.Current.SelectedMonitorIndices.Exists(x => x == _videoWallDataIndex))
                            {
                                LFDSettingsModel.Current.SelectedMonitorIndices.Add(_videoWallDataIndex);
                            }
                        }
                    }
                    OnPropertyChanged("IsMonitorSelected");
                    // After any selection change the displayed monitor is reset and the main
                    // window's picture-settings control is rebound.
                    LFDSettingsModel.Current.ResetDisplayMonitor();
                    (Application.Current.MainWindow as MainWindow).PictureSettingsControl.RefreshDataContext();
                }
            }
        }

        [XmlIgnore]
        public string LFDPropertyText
        {
            get { return lfdPropertyText; }
            set
            {
                // Uses Equals on the stored string, so the field must never be null; it starts as
                // empty.
                if (!lfdPropertyText.Equals(value))
                {
                    lfdPropertyText = value;
                    OnPropertyChanged("LFDPropertyText");
                }
            }
        }

        [XmlIgnore]
        public int Volume
        {
            get { return _volume; }
            set
            {
                if (_volume != value)
                {
                    _volume = value;
                    OnPropertyChanged("Volume");
                }
            }
        }

        [XmlIgnore]
        public PowerMode PowerMode
        {
            get { return _powerMode; }
            set
            {
                if (_powerMode != value)
                {
                    _powerMode = value;
                    OnPropertyChanged("PowerMode");
                }
            }
        }

        [XmlIgnore]
        public int PowerOnDelay
        {
            get { return _powerOnDelay; }
            set
            {
                if (_powerOnDelay != value)
                {
                    _powerOnDelay = value;
                    OnPropertyChanged("PowerOnDelay");
                }
            }
        }

        [XmlIgnore]
        public IRControlState IRControl
        {
            get { return _irControl; }
            set
            {
                if (_irControl != value)
                {
                    _irControl = value;
                    OnPropertyChanged("IRControl");
                }
            }
        }

        [XmlIgnore]
        public VideoInputs Source
        {
            get { return _source; }
            set
            {
                if (_source != value)
                {
                    _source = value;
                    OnPropertyChanged("Source");
                }
            }
        }

        public int GridPosition
        {
            get
            {
                return gridPosition;
            }
            set
            {
                if (gridPosition != value)
                {
                    gridPosition = value;
                    OnPropertyChanged("GridPosition");
                }
            }
        }

        /// <summary>
        /// The serial number, firmware, model code, model name and model number properties are read
        /// live from the adapter slot at this monitor's index. They return empty or 0 while the
        /// status is NotConnected.
        /// </summary>
        [XmlIgnore]
        public String SerialNum
        {
            get
            {
                if (this.MonitorStatus == Status.NotConnected)
                    return string.Empty;
                return _vwUtility.GetSerialNumber(_videoWallDataIndex);
            }
        }

        [XmlIgnore]
        public String FirmwareCode
        {
            get
            {
                if (this.MonitorStatus == Status.NotConnected)
                    return string.Empty;
                return _vwUtility.GetFirmwareVersion(_videoWallDataIndex);
            }
        }

        [XmlIgnore]
        public bool IsFutureMarsModel
        {
            get
            {
                return (this is FutureMarsMonitorInfo);
            }
        }

        [XmlIgnore]
        public String ModelCode
        {
            get
            {
                if (this.MonitorStatus == Status.NotConnected)
                    return string.Empty;
                return _vwUtility.GetModelCode(_videoWallDataIndex);
            }
        }

        [XmlIgnore]
        public String ModelName
        {
            get
            {
                if (this.MonitorStatus == Status.NotConnected)
                    return string.Empty;
                return _vwUtility.GetModelName(_videoWallDataIndex);
            }
        }

        [XmlIgnore]
        public Int32 ModelNumber
        {
            get
            {
                if (this.MonitorStatus == Status.NotConnected)
                    return 0;
                return _vwUtility.GetModelNumber(_videoWallDataIndex);
            }
        }

        [XmlIgnore]
        public Boolean IsMute
        {
            get { return isMute; }
            set
            {
                isMute = value;
                OnPropertyChanged("IsMute");
            }
        }

        [XmlIgnore]
        public String MonitorSettingsText
        {
            get { return monitorSettingsText; }
            set
            {
                monitorSettingsText = value;
                OnPropertyChanged("MonitorSettingsText");
            }
        }

        [XmlIgnore]
        public virtual PictureSettingsModel PictureSettingsObj
        {
            get { return _pictureSettings; }
            set
            {
                _pictureSettings = value;
                OnPropertyChanged("PictureSettingsObj");
            }
        }

        [XmlIgnore]
        public CalibrationModel CalibrationObj
        {
            get { return _calibrationModel; }
            set
            {
                _calibrationModel = value;
                OnPropertyChanged("CalibrationObj");
            }
        }

        [XmlIgnore]
        public virtual FineTuneModel FineTuneObj
        {
            get { return _fineTune; }
            set
            {
                _fineTune = value;
                OnPropertyChanged("FineTuneObj");
            }
        }

        [XmlIgnore]
        public MonitorTypeEnum MonitorType
        {
            get { return _monitorType; }
            set
            {
                _monitorType = value;
                OnPropertyChanged("MonitorType");
            }
        }

        [XmlIgnore]
        public Visibility MonitorTextVisible
        {
            get { return _monitorTextVisible; }
            set
            {
                if (_monitorTextVisible != value)
                {
                    _monitorTextVisible = value;
                    OnPropertyChanged("MonitorTextVisible");
                }
            }
        }

        /// <summary>
        /// Returns true when no monitor in the shared collection has this ID, or when
        /// validateMonitorID is false; unlike the MonitorID setter, it does not exempt this
        /// monitor's own current ID.
        /// </summary>
        private Boolean ValidMonitorID(Int32 monitorID)
        {
            Boolean result = true;
            if (validateMonitorID)
            {
                Collection<MonitorInfoModel> temp = LFDSettingsModel.Current.MonitorCollection;
                Int32 count = temp.Count(item => item.MonitorID == monitorID);
                result = (count == 0);
            }
            return result;
        }

        [XmlIgnore]
        public string ConnectedMonitorToolTip { get { return connectedMonitorToolTip; } set { if (connectedMonitorToolTip != value) { connectedMonitorToolTip = value; OnPropertyChanged("ConnectedMonitorToolTip"); } } }

        #endregion Public Properties

        #region Wall Replication
        /// <summary>
        /// Squares the larger of Rows and Cols and chooses a border from that value. For example, a
        /// 4 by 2 wall gives 4 times 4, which is 16 and below 37, so the border is 20. A 15 by 15
        /// wall gives 225 and a border of 50. A 16 by 16 wall gives 256, which matches no band, so
        /// the border stays as it was.
        /// </summary>
        public void UpdateBorderSize()
        {
            double _rows = Rows;
            double _cols = Cols;
            if (_rows > _cols)
            {
                _cols = _rows;
            }
            else
            {
                _rows = _cols;
            }
            if (_rows * _cols < ROW_COL_TEN)
            {
                BorderSize = BORDER_SIZE_TEN;
            }
            else if (_rows * _cols < ROW_COL_THIRTYSEVEN)
            {
                BorderSize = BORDER_SIZE_TWENTY;
            }
            else if (_rows * _cols < ROW_COL_HUNDREDONE)
            {
                BorderSize = BORDER_SIZE_THIRTY;
            }
            else if (_rows * _cols < ROW_COL_TWO_TWENTY_SIX)
            {
                BorderSize = BORDER_SIZE_FIFTY;
            }
        }

        public double BorderSize
        {
            get
            {
                return borderSize;
            }
            set
            {
                borderSize = value;
                OnPropertyChanged("BorderSize");
            }
        }

        /// <summary>
        /// The Rows and Cols setters raise no change notification and do not recompute the border,
        /// so UpdateBorderSize must be called after either one changes.
        /// </summary>
        public double Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        public double Cols
        {
            get { return cols; }
            set { cols = value; }
        }


        #endregion Wall Replication
    }
}
