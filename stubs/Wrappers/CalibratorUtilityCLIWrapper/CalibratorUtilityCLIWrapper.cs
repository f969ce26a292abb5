// Stand-in for the maker's calibrator driver library. It simulates one attached USB colour
// sensor, an Eye-One D3 (code 2): initialisation, zero calibration, selection and removal, and
// the calibration data announced before each run. No USB device stands behind it.
namespace CalibratorUtilityCLIWrapper
{
    public class CalibratorUtilityCLIWrapper : ICalibratorUtilityCLIWrapper
    {
        private const int SimulatedDevice = (int)CalibratorType.DEV_EYE_ONE_D3;

        private static readonly object instanceLock = new object();
        private static CalibratorUtilityCLIWrapper instance;

        private readonly object stateLock = new object();
        private bool isSensorInitialized;
        private int selectedDevice = (int)CalibratorType.DEV_NONE;

        private CalibratorUtilityCLIWrapper()
        {
        }

        /// <summary>
        /// Monitor model number of the next calibration run, as last given to SetCalibrationData.
        /// </summary>
        internal int CalibrationModelNumber { get; private set; }

        /// <summary>
        /// Calibration kind of the next calibration run, as last given to SetCalibrationData.
        /// </summary>
        internal CalibrationType CalibrationKind { get; private set; }

        public static CalibratorUtilityCLIWrapper GetInstance()
        {
            lock (instanceLock)
            {
                return instance ?? (instance = new CalibratorUtilityCLIWrapper());
            }
        }

        public static void DeleteInstance()
        {
            lock (instanceLock)
            {
                instance = null;
            }
        }

        public void SetCalibrationData(int modelNumber, CalibrationType calibrationType, bool flag)
        {
            CalibrationModelNumber = modelNumber;
            CalibrationKind = calibrationType;
        }

        public bool InitializeCalibrators()
        {
            return InitializeCalibrator(SimulatedDevice);
        }

        public void UnInitializeCalibrators()
        {
            UnInitializeCalibrator(SimulatedDevice);
        }

        public bool InitializeCalibrator(int deviceType)
        {
            if (deviceType != SimulatedDevice)
                return false;

            lock (stateLock)
            {
                isSensorInitialized = true;
            }
            return true;
        }

        public void UnInitializeCalibrator(int deviceType)
        {
            if (deviceType != SimulatedDevice)
                return;

            lock (stateLock)
            {
                isSensorInitialized = false;
                selectedDevice = (int)CalibratorType.DEV_NONE;
            }
        }

        public bool IsDeviceAvailable(int deviceType)
        {
            return deviceType == SimulatedDevice;
        }

        public bool IsDeviceInitialized(int deviceType)
        {
            lock (stateLock)
            {
                return deviceType == SimulatedDevice && isSensorInitialized;
            }
        }

        /// <summary>
        /// The simulated sensor is always attached, so simulator mode is always on.
        /// </summary>
        public bool IsSimulatorModeOn()
        {
            return true;
        }

        /// <summary>
        /// Zero calibrating the simulated sensor initialises and selects it.
        /// </summary>
        public bool ZeroCalibration(int deviceType)
        {
            if (deviceType != SimulatedDevice)
                return false;

            lock (stateLock)
            {
                isSensorInitialized = true;
                selectedDevice = deviceType;
            }
            return true;
        }

        public int GetCalibDeviceType()
        {
            lock (stateLock)
            {
                return selectedDevice;
            }
        }

        public void RemoveSelectedDevice(int deviceType, bool selectedDeviceRemoved)
        {
            lock (stateLock)
            {
                if (deviceType == SimulatedDevice)
                {
                    isSensorInitialized = false;
                }
                if (selectedDeviceRemoved || deviceType == selectedDevice)
                {
                    selectedDevice = (int)CalibratorType.DEV_NONE;
                }
            }
        }
    }
}
