/*
 * Holds the bindable state of one monitor in a firmware update list. This covers its address,
 * device ID, video wall index, current version and protocol, plus whether it is checked and how
 * its update is going. The constructor fills the backing fields directly, so no PropertyChanged
 * event fires while the object is built. After that, every public setter except UpdateProtocol's
 * raises PropertyChanged with its own property name on each assignment, even when the value does
 * not change.
 */
using DorveTra.Common;

namespace DorveTra.ViewModel
{
    class UpdateMonitorInfo : ViewModelBase
    {
        private bool isMonitorChecked;
        /// <summary>
        /// Nullable, so it can hold a third state. It starts as null and stays null until a caller
        /// assigns true or false.
        /// </summary>
        private bool? canUpdateBePerformed;
        private bool isUpdateSuccessful;
        private int percentage;
        private FWUpdateProtocol updateProtocol;
        
        public bool IsMonitorChecked
        {
            set
            {
                isMonitorChecked = value;
                OnPropertyChanged("IsMonitorChecked");
            }

            get
            {
                return isMonitorChecked;
            }
        }
        public bool? CanUpdateBePerformed
        {
            set
            {
                canUpdateBePerformed = value;
                OnPropertyChanged("CanUpdateBePerformed");
            }

            get
            {
                return canUpdateBePerformed;
            }
        }
        public bool IsUpdateSuccessful
        {
            set
            {
                isUpdateSuccessful = value;
                OnPropertyChanged("IsUpdateSuccessful");
            }

            get
            {
                return isUpdateSuccessful;
            }
        }
        public int Percentage
        {
            set
            {
                percentage = value;
                OnPropertyChanged("Percentage");
            }

            get
            {
                return percentage;
            }
        }
        /// <summary>
        /// This setter stores the value without raising PropertyChanged, so a bound view is not
        /// told when it changes.
        /// </summary>
        public FWUpdateProtocol UpdateProtocol
        {
            set
            {
                updateProtocol = value;
            }

            get
            {
                return updateProtocol;
            }
        }

        private string device_Port_IP;
        public string Device_Port_IP
        {
            set
            {
                device_Port_IP = value;
                OnPropertyChanged("Device_Port_IP");
            }

            get
            {
                return device_Port_IP;
            }
        }

        private int deviceID;
        public int DeviceID
        {
            set
            {
                deviceID = value;
                OnPropertyChanged("DeviceID");
            }

            get
            {
                return deviceID;
            }
        }

        private int videoWallDataIndex;
        public int VideoWallDataIndex
        {
            set
            {
                videoWallDataIndex = value;
                OnPropertyChanged("VideoWallDataIndex");
            }

            get
            {
                return videoWallDataIndex;
            }
        }

        private string currentVersion;
        public string CurrentVersion
        {
            set
            {
                currentVersion = value;
                OnPropertyChanged("CurrentVersion");
            }

            get
            {
                return currentVersion;
            }
        }

        public UpdateMonitorInfo(string deviceIP, int deviceID, int videoWallDataIndex, bool isMonitorChecked, string currentVersion, FWUpdateProtocol updateProtocol)
        {
            // deviceIP is stored as Device_Port_IP exactly as given, with no parsing or check.
            device_Port_IP = deviceIP;
            this.deviceID = deviceID;
            this.videoWallDataIndex = videoWallDataIndex;
            this.currentVersion = currentVersion;
            this.updateProtocol = updateProtocol;

            this.isMonitorChecked = isMonitorChecked;
            // Starting values are null for CanUpdateBePerformed, true for IsUpdateSuccessful and 0
            // for Percentage. They are set before any caller can read the properties.
            canUpdateBePerformed = null;
            isUpdateSuccessful = true;
            percentage = 0;
        }
    }
}
