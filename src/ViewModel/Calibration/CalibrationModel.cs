/*
 * Holds one monitor's calibration targets, measured results, completion flags and analysis data,
 * plus two static maximum-luminance values shared by every instance. Target and result setters
 * raise PropertyChanged so bound views refresh, most of them only when the value actually changes.
 * The flag, type and analysis properties are plain storage with no notification. The static
 * constructor resets the shared maximum before any instance or static member is used.
 */
using System;

namespace DorveTra.ViewModel.Calibration
{
    public class CalibrationModel : ViewModelBase
    {
        /// <summary>
        /// Runs once, before the first instance or static access; by then the field initializer has
        /// already set the same int.MaxValue.
        /// </summary>
        static CalibrationModel()
        {
            ResetMaxLuminance();
        }

        #region Public Properties
        /// <summary>
        /// Starts at DateTime.MinValue until a time is assigned.
        /// </summary>
        private DateTime lastCalibrationTime = DateTime.MinValue;
        public DateTime LastCalibrationTime
        {
            get { return lastCalibrationTime; }
            set { lastCalibrationTime = value; }
        }

        /// <summary>
        /// Defaults to the eNonCM5 type until a caller sets another.
        /// </summary>
        private DorveTra.Common.AutoCalibrationType autoCalibrationType = DorveTra.Common.AutoCalibrationType.eNonCM5;
        public DorveTra.Common.AutoCalibrationType AutoCalibrationType
        {
            get { return autoCalibrationType; }
            set { autoCalibrationType = value;  }
        }

        /// <summary>
        /// Like the other expression-bodied properties here, raises no change notification.
        /// </summary>
        private Common.CalibrationType calibratingType;
        public Common.CalibrationType CalibratingType
        {
            get => calibratingType;
            set => calibratingType = value;
        }

        private bool isFastAlgo;
        public bool IsFastAlgo
        {
            get => isFastAlgo;
            set => isFastAlgo = value;
        }

        private string calibrationResultText;
        public string CalibrationResultText
        {
            get => calibrationResultText;
            set => calibrationResultText = value;
        }

        /// <summary>
        /// Adding to or clearing this list raises nothing; only assigning a new list notifies bound
        /// views.
        /// </summary>
        private System.Collections.Generic.List<string> _errorMessages = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> ErrorMessages
        {
            get
            {
                return _errorMessages;
            }
            set
            {
                _errorMessages = value;
                OnPropertyChanged("ErrorMessages");
            }
        }

        #region Gamma Properties
        private double _gammaTarget = 0.0;
        public double GammaTarget
        {
            get
            {
                return _gammaTarget;
            }
            set
            {
                // Exact double comparison: assigning the same value again raises nothing.
                if (_gammaTarget != value)
                {
                    _gammaTarget = value;
                    OnPropertyChanged("GammaTarget");
                }
            }
        }
        #endregion

        #region WhiteBalance Properties
        /// <summary>
        /// "Not Use" is both the initial target and the initial result text.
        /// </summary>
        private string _uniformityTarget = "Not Use";
        public string UniformityTarget
        {
            get
            {
                return _uniformityTarget;
            }
            set
            {
                // String.Equals is ordinal and case-sensitive, so "not use" counts as a change
                // from "Not Use".
                if (!_uniformityTarget.Equals(value))
                {
                    _uniformityTarget = value;
                    OnPropertyChanged("UniformityTarget");
                }
            }
        }

        private double _luminanceTarget = 0.0;
        public double LuminanceTarget
        {
            get
            {
                return _luminanceTarget;
            }
            // Unlike the gamma target, this setter notifies on every assignment, even when the
            // value is unchanged.
            set
            {
                _luminanceTarget = value;
                OnPropertyChanged("LuminanceTarget");
            }
        }

        private double _contrastTarget = 0.0;
        public double ContrastTarget
        {
            get
            {
                return _contrastTarget;
            }
            set
            {
                _contrastTarget = value;
                OnPropertyChanged("ContrastTarget");
            }
        }

        private int _colorTemperatureTarget = 0;
        public int ColorTemperatureTarget
        {
            get
            {
                return _colorTemperatureTarget;
            }
            set
            {
                // Notifies only when the integer target changes.
                if (_colorTemperatureTarget != value)
                {
                    _colorTemperatureTarget = value;
                    OnPropertyChanged("ColorTemperatureTarget");
                }
            }
        }
        #endregion

        #region IsCalibrated Properties        
        /// <summary>
        /// Starts at 1.0 while the other numeric results start at 0.
        /// </summary>
        private double _gammaResult = 1.0;
        public double GammaResult
        {
            get
            {
                return _gammaResult;
            }
            set
            {
                if (_gammaResult != value)
                {
                    _gammaResult = value;
                    OnPropertyChanged("GammaResult");
                }
            }
        }

        private string _uniformityResult = "Not Use";
        public string UniformityResult
        {
            get
            {
                return _uniformityResult;
            }
            set
            {
                if (!_uniformityResult.Equals(value))
                {
                    _uniformityResult = value;
                    OnPropertyChanged("UniformityResult");
                }
            }
        }

        private double _luminanceResult = 0.0;
        public double LuminanceResult
        {
            get
            {
                return _luminanceResult;
            }
            set
            {
                if (_luminanceResult != value)
                {
                    _luminanceResult = value;
                    OnPropertyChanged("LuminanceResult");
                }
            }
        }
        
        private double _contrastResult = 0.0;
        public double ContrastResult
        {
            get
            {
                return _contrastResult;
            }
            set
            {
                if (_contrastResult != value)
                {
                    _contrastResult = value;
                    OnPropertyChanged("ContrastResult");
                }
            }
        }

        private int _colorTemperatureResult = 0;
        public int ColorTemperatureResult
        {
            get
            {
                return _colorTemperatureResult;
            }
            set
            {
                // Notifies on every assignment, unlike the other result setters in this region.
                _colorTemperatureResult = value;
                OnPropertyChanged("ColorTemperatureResult");
            }
        }  
        #endregion

        #region Property for checking whether Local Uniformity was performed
        /// <summary>
        /// These four flags are plain storage; setting them updates no view.
        /// </summary>
        private bool isCalibratedForGamma;
        public bool IsCalibratedForGamma
        {
            get => isCalibratedForGamma;
            set => isCalibratedForGamma = value;
        }

        private bool isCalibratedForLU;
        public bool IsCalibratedForLU
        {
            get => isCalibratedForLU;
            set => isCalibratedForLU = value;
        }

        private bool isCalibratedForDICOM;
        public bool IsCalibratedForDICOM
        {
            get => isCalibratedForDICOM;
            set => isCalibratedForDICOM = value;
        }

        private bool isCalibratedForWB;
        public bool IsCalibratedForWB
        {
            get => isCalibratedForWB;
            set => isCalibratedForWB = value;
        }
        #endregion

        #region Property to detect Gamma & WB ICC Profile files
        /// <summary>
        /// Both start false and raise no notification when changed.
        /// </summary>
        private bool isGammaRunValidForICCProfile = false;
        public bool IsGammaRunValidForICCProfile
        {
            get
            {
                return isGammaRunValidForICCProfile;
            }
            set
            {
                isGammaRunValidForICCProfile = value;
            }
        }

        private bool isWBRunValidForICCProfile = false;
        public bool IsWBRunValidForICCProfile
        {
            get
            {
                return isWBRunValidForICCProfile;
            }
            set
            {
                isWBRunValidForICCProfile = value;
            }
        }
        #endregion

        #region Analysis Variables
        /// <summary>
        /// The analysis objects stay null until a calibration stores its data.
        /// </summary>
        private GammaCalibrationResult gammaCalibrationResult;
        public GammaCalibrationResult GammaCalibrationResultData
        {
            get => gammaCalibrationResult;
            set => gammaCalibrationResult = value;
        }

        private DICOMCalibrationResult dicomCalibrationResult;
        public DICOMCalibrationResult DICOMCalibrationResultData
        {
            get => dicomCalibrationResult;
            set => dicomCalibrationResult = value;
        }

        private LocalUniformityResultData uniformityResult;
        public LocalUniformityResultData UniformityResultData
        {
            get => uniformityResult;
            set => uniformityResult = value;
        }

        /// <summary>
        /// Static, so one value is shared across every monitor's model; it starts at int.MaxValue
        /// and ResetMaxLuminance returns it there.
        /// </summary>
        private static int _maxLuminanceSupportedOnAll = int.MaxValue;
        public static int MaxLuminanceSupportedOnAll
        {
            get => _maxLuminanceSupportedOnAll;
            set => _maxLuminanceSupportedOnAll = value;
        }

        /// <summary>
        /// Static and starting at 0, since no initializer or reset touches it.
        /// </summary>
        private static int _maxLuminanceTargetCT;
        public static int MaxLuminanceTargetCT
        {
            get => _maxLuminanceTargetCT;
            set => _maxLuminanceTargetCT = value;
        }

        /// <summary>
        /// Resets only MaxLuminanceSupportedOnAll; MaxLuminanceTargetCT keeps its value.
        /// </summary>
        public static void ResetMaxLuminance()
        {
            MaxLuminanceSupportedOnAll = int.MaxValue;
        }

        private DorveTra.Common.CalibrationResult calibrationStatus;
        public DorveTra.Common.CalibrationResult CalibrationStatus
        {
            get => calibrationStatus;
            set => calibrationStatus = value;
        }

        /// <summary>
        /// Null until assigned; no other member here reads it.
        /// </summary>
        private CalibrationArguments.MGACalibrationArguments _MGACalibrationArgs;
        public CalibrationArguments.MGACalibrationArguments MGACalibrationArgs
        {
            get => _MGACalibrationArgs;
            set => _MGACalibrationArgs = value;
        }

        #endregion
        #endregion
    }
}
