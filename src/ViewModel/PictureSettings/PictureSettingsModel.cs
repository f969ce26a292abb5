/*
 * Holds the picture calibration settings that a settings screen binds to for one monitor: targets
 * and measured results for luminance, contrast, colour temperature and chromaticity, plus gamma,
 * uniformity and white-balance choices. Setting a target or result colour temperature calls
 * CalculateXYFromColorTemperature, which asks the workflow wrapper to convert the temperature to
 * x,y and then moves the target or result marker on the chart. Choosing a standard illuminant
 * copies the name to every selected monitor's settings and then sets the matching target colour
 * temperature, which runs the same conversion. UpdatePictureSettingCtrls switches the screen
 * between broadcast and general layouts, saving some monitor choices when broadcast mode is
 * entered and restoring them when general mode returns. Derived classes supply the slider ranges
 * through abstract members and can override the virtual limits and feature flags at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using DorveTra.Common;
using DorveTra.UserControls;
using DorveTra.ViewModel.Monitors;
using CommonUtilityCLIWrapper;
using ACMWorkflowCLIWrapper;
using System.Windows.Media;

namespace DorveTra.ViewModel.PictureSettings
{
    #region Picture Settings Model
    /// <summary>
    /// Base for the two derived settings types named in the XmlInclude attributes, which
    /// XmlSerializer needs to know about in order to write or read an instance through a
    /// PictureSettingsModel reference.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(NonACMPictureSettingsModel))]
    [System.Xml.Serialization.XmlInclude(typeof(ACMPictureSettingsModel))]
    public abstract class PictureSettingsModel : ViewModelBase
    {
        #region Constants
        /// <summary>
        /// Scale factors for the marker on the chromaticity chart: x and y are multiplied by these
        /// to give the target marker's left and bottom margins, and by the two THICKENSS values for
        /// the result marker.
        /// </summary>
        private const int CIRCLE_X_POS = 115;
        private const int CIRCLE_Y_POS = 130;
        private const int CIRCLE_X_THICKENSS = 175;
        private const int CIRCLE_Y_THICKENSS = 198;
        /*Standard Illuminants*/
        private const int B_STANDARD_CT = 4874;
        private const int C_STANDARD_CT = 6774;
        private const int D50_STANDARD_CT = 5003;
        private const int D55_STANDARD_CT = 5503;
        private const int D65_STANDARD_CT = 6504;
        private const int D75_STANDARD_CT = 7504;
        private const int E_STANDARD_CT = 5454;
        private const int F1_STANDARD_CT = 6430;
        private const int F2_STANDARD_CT = 4230;
        private const int F5_STANDARD_CT = 6350;
        private const int F6_STANDARD_CT = 4150;
        private const int FOUR = 4;
        private const int HUNDRED = 100;
        /// <summary>
        /// Defaults returned by the virtual MaxLuminance and LuminanceIncrement, so a slider runs
        /// from 100 to 700 in steps of 10 unless a derived class overrides them.
        /// </summary>
        private const int MAX_LUMINANCE = 700;
        private const int LUMINANCE_STEPS = 10;
        private const int MIN_COLOR_TEMP = 6000;
        private const int MAX_COLOR_TEMP = 15000;
        /// <summary>
        /// Bounds returned by the virtual x and y chromaticity limits; with AUTOCALIB_XY_STEP the x
        /// range 0.2614 to 0.3217 has 603 steps of 0.0001.
        /// </summary>
        private const double MIN_AUTOCALIB_X = 0.2614;
        private const double MAX_AUTOCALIB_X = 0.3217;
        private const double MIN_AUTOCALIB_Y = 0.2702;
        private const double MAX_AUTOCALIB_Y = 0.3378;
        private const int MIN_GAMMA_STEP = 32;
        private const int GAMMA_STEP = 128;
        private const double GAMMA_VALUE = 2.2;
        private const int MAX_GRAY_LEVEL = 127;
        private const int MIN_GRAY_LEVEL = -128;
        private const double AUTOCALIB_XY_STEP = 0.0001;
        /// <summary>
        /// Section heading texts: broadcast mode shows the plain names and general mode shows the
        /// numbered ones.
        /// </summary>
        private const string MODE_BROAD_GAMMA = "Gamma";
        private const string MODE_GENERAL_GAMMA = "1. Gamma";
        private const string MODE_BROAD_NUC = "Uniformity";
        private const string MODE_GENERAL_NUC = "2. Uniformity";
        private const string MODE_BROAD_WB = "White Balance";
        private const string MODE_GENERAL_WB = "3. White Balance";
        private const int ZERO = 0;
        private const int TWENTY_THREE = 23;
        private const int EIGHTY_ONE = 81;
        private const int SIXTY_ONE = 61;
        private const int FIFTY_FOUR = 54;
        private const int TWENTY_SIX = 26;
        #endregion

        #region Data Members
        /// <summary>
        /// Backing fields for the bindable properties below; most setters raise a change only when
        /// the new value differs.
        /// </summary>
        private int _gammaCurveStepResult;
        private UniformityOption _uniformitySelectionResult;
        private int _gammaCurveValue;
        private int _monitorIDSelected;
        private int _targetLuminance;
        private int _resultLuminance;
        private int _resultMaxLuminance;
        private int _targetContrast;
        private int _resultContrast;
        private int _targetColorTemperature;
        private int _resultColorTemperature;
        private double _resultX;
        private double _resultY;
        private double _x;
        private double _y;
        private double _rValue;
        private double _gValue;
        private double _bValue;
        /// <summary>
        /// When either flag is set, a new target colour temperature no longer overwrites X and Y,
        /// so x,y typed by the user are kept.
        /// </summary>
        private bool xValueChanged = false;
        private bool yValueChanged = false;

        /// <summary>
        /// Slider ranges that each derived class must supply; MinDigitalContrast is also read by
        /// this class's constructor.
        /// </summary>
        public abstract double MinManualCalibrationR { get; set; }
        public abstract double MaxManualCalibrationR { get; set; }

        public abstract double MinManualCalibrationG { get; set; }
        public abstract double MaxManualCalibrationG { get; set; }

        public abstract double MinManualCalibrationB { get; set; }
        public abstract double MaxManualCalibrationB { get; set; }

        public abstract double MinBackLight { get; set; }
        public abstract double MaxBackLight { get; set; }

        public abstract double MinDigitalContrast { get; set;}
        public abstract double MaxDigitalContrast { get; set; }

        public abstract double MinBrightness { get; set; }
        public abstract double MaxBrightness { get; set; }
        #endregion


        #region Protected Data Members

        /// <summary>
        /// Kept by derived classes and exposed read-only through GammaCorrectionSetting.
        /// </summary>
        protected GammaCorrectionC4Setting gammaCorrectionC4Setting = GammaCorrectionC4Setting.GAMMA_CORRECTION_NONE;
        #endregion
        #region Private Data Members

        /// <summary>
        /// Choices saved when broadcast mode is entered and used to restore the monitor when
        /// general mode returns; they live on this instance, so both mode switches must go through
        /// the same object. The starting values restore nothing: NotUse for gamma, and Use with
        /// SpecificValue for white balance and luminance.
        /// </summary>
        GammaOption lastGammaSelection = GammaOption.NotUse;
        int lastDICOMStepVal = 0;
        WhiteBalanceOption lastWBoptionSelected = WhiteBalanceOption.Use;
        LuminanceOption lastUSerSpificOptionSel = LuminanceOption.SpecificValue;
        /// <summary>
        /// One collection object that is refilled on each read of UnSelectedMonitorIDs, so bindings
        /// keep the same reference.
        /// </summary>
        readonly ObservableCollection<int> unSelectedMonitorIDs = new ObservableCollection<int>();
        #endregion

        #region Public  Properties

        /// <summary>
        /// Returns observable collection of all Unselected available monitors
        /// </summary>
        public ObservableCollection<int> UnSelectedMonitorIDs
        {
            // Rebuilt on every read: cleared, then filled with the ID of each monitor that is
            // connected in some way but not selected, so reading it raises a Clear and then one
            // Add per monitor.
            get
            {
                unSelectedMonitorIDs.Clear();

                foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                {
                    // Any status other than NotConnected counts as available here.
                    if (monitor.MonitorStatus != Status.NotConnected)
                    {
                        if (!monitor.IsMonitorSelected)
                        {
                            unSelectedMonitorIDs.Add(monitor.MonitorID.Value);
                        }
                    }
                }
                return unSelectedMonitorIDs;
            }
        }

        /// <summary>
        /// No setter; only this class and its derived classes can change the value, through the
        /// protected field.
        /// </summary>
        public GammaCorrectionC4Setting GammaCorrectionSetting
        {
            get
            {
                return gammaCorrectionC4Setting;
            }
        }
        /// <summary>
        /// Gets & Sets integer value of Gamma Curve Step.
        /// </summary>
        private int? _gammaCurveStepValue = null;
        /// <summary>
        /// Nullable, so a null value can stand apart from any numeric step.
        /// </summary>
        public int? GammaCurveStepValue
        {
            get
            {
                return _gammaCurveStepValue;
               
            }
            set
            {
                // Skips the change notice when the value is the same, including null to null.
                if (_gammaCurveStepValue != value)
                {
                    _gammaCurveStepValue = value;
                    OnPropertyChanged("GammaCurveStepValue");
                }
            }
        }

        /// <summary>
        /// Starts at 2.2, the GAMMA_VALUE constant.
        /// </summary>
        private double rgbGamma = GAMMA_VALUE;
        public double RGBGamma
        {
            get
            {
                return rgbGamma;

            }
            set
            {
                if (rgbGamma != value)
                {
                    rgbGamma = value;
                    OnPropertyChanged("RGBGamma");
                }
            }
        }
        /// <summary>
        /// Gets & Sets integer value of Gamma Curve Step for Result.
        /// </summary>
        public int GammaCurveStepResult
        {
            get
            {
                return _gammaCurveStepResult;
            }
            // Equals on int gives the same result as !=, so a change is raised only when the step
            // really changes.
            set
            {
                if (!_gammaCurveStepResult.Equals(value))
                {
                    _gammaCurveStepResult = value;
                    OnPropertyChanged("GammaCurveStepResult");
                }
            }
        }
        /// <summary>
        /// Gets & Sets integer value of Dicom Curve Step value.
        /// </summary>
        private int? _dicomCurveStepValue = null;
        public int? DICOMCurveStepValue
        {
            get
            {
                return _dicomCurveStepValue;
            }
            // Unlike most setters here, this one raises a change on every assignment, even when
            // the value is the same, so bindings refresh each time the broadcast switch restores
            // the step.
            set
            {
                _dicomCurveStepValue = value;
                OnPropertyChanged("DICOMCurveStepValue");
            }
        }

        /// <summary>
        ///     Gets & Sets PictureSettingMode value.
        /// </summary>
        PictureSettingMode _broadCasteModeCtrlVisibility = UIHelpers.PictureMode;
        /// <summary>
        /// The starting value is read from UIHelpers.PictureMode when the object is built, not when
        /// the property is first read.
        /// </summary>
        public PictureSettingMode BroadCasteModeCtrlVisibility
        {
            get
            {
                return _broadCasteModeCtrlVisibility;
            }
            set
            {
                _broadCasteModeCtrlVisibility = value;
                OnPropertyChanged("BroadCasteModeCtrlVisibility");
            }
        }



        /// <summary>
        /// Gets & Sets GammaOption Enum value.
        /// </summary>
        GammaOption _gammaSelection = GammaOption.NotUse;
        /// <summary>
        /// Also written by UpdatePictureSettingCtrls, which forces GammaCurve in broadcast mode and
        /// can restore DICOMCurve in general mode.
        /// </summary>
        public GammaOption GammaSelection
        {
            get
            {
                return _gammaSelection;
            }
            set
            {
                _gammaSelection = value;
                OnPropertyChanged("GammaSelection");
            }
        }

        /// <summary>
        /// Gets & Sets UniformityOption Enum value.
        /// </summary>
        UniformityOption _uniformitySelection = UniformityOption.NotUse;
        public UniformityOption UniformitySelection
        {
            get
            {
                return _uniformitySelection;
            }
            set
            {
                _uniformitySelection = value;
                OnPropertyChanged("UniformitySelection");
            }
        }

        /// <summary>
        /// Raises a change on every assignment, with no equality check.
        /// </summary>
        public UniformityOption UniformitySelectionResult
        {
            get
            {
                return _uniformitySelectionResult;
            }
            set
            {
                _uniformitySelectionResult = value;
                OnPropertyChanged("UniformitySelectionResult");
            }
        }

        /// <summary>
        /// Gets & Sets the selection of the PIP/PBP flow layout grid.
        /// </summary>
        object _flowGridSelection;
        /// <summary>
        /// Typed as object, so any selected item from the grid can be stored; no type is checked
        /// here.
        /// </summary>
        public object FlowGridSelection
        {
            get
            {
                return _flowGridSelection;
            }
            set
            {
                _flowGridSelection = value;
                OnPropertyChanged("FlowGridSelection");
            }
        }

        /// <summary>
        /// Gets & Sets EnumWhiteBalance Enum value.
        /// </summary>
        WhiteBalanceOption _wbSelection = WhiteBalanceOption.Use;
        /// <summary>
        /// Broadcast mode forces Use here; general mode can put back Emulation from
        /// lastWBoptionSelected.
        /// </summary>
        public WhiteBalanceOption WBSelection
        {
            get
            {
                return _wbSelection;
            }
            set
            {
                _wbSelection = value;
                OnPropertyChanged("WBSelection");
            }
        }

        /// <summary>
        /// Gets & Sets UniformitySize matrix Enum value.
        /// </summary>
        UniformitySize _uniformitySizeMatrix = UniformitySize.FiveByThree;
        /// <summary>
        /// Starts at FiveByThree until another size is chosen.
        /// </summary>
        public UniformitySize UniformitySizeMatrix
        {
            get
            {
                return _uniformitySizeMatrix;
            }
            set
            {
                _uniformitySizeMatrix = value;
                OnPropertyChanged("UniformitySizeMatrix");
            }
        }



        /// <summary>
        /// Gets & Sets integer value of   Gamma Curve.
        /// </summary>
        public int GammaCurveValue
        {
            get
            {
                return _gammaCurveValue;
            }
            // Always raises a change, even when the value is the same.
            set
            {
                _gammaCurveValue = value;
                OnPropertyChanged("GammaCurveValue");
            }
        }

        /// <summary>
        /// Gets & Sets MonitorIDSelected for current display monitor.
        /// </summary>
        public int MonitorIDSelected
        {
            get
            {
                return _monitorIDSelected;
            }
            // Only stores and notifies; the monitor list is not changed here.
            set
            {
                if (_monitorIDSelected != value)
                {
                    _monitorIDSelected = value;
                    OnPropertyChanged("MonitorIDSelected");
                }
            }
        }

        /// <summary>
        /// Gets & Sets integer value for target luminace value.
        /// </summary>
        public int TargetLuminance
        {
            get
            {
                return _targetLuminance;
            }
            // Only notifies the TargetLuminance name; no other value is recalculated.
            set
            {
                if (!_targetLuminance.Equals(value))
                {
                    _targetLuminance = value;
                    OnPropertyChanged("TargetLuminance");
                }
            }
        }


        /// <summary>
        /// Gets & Sets integer value for result luminance.
        /// </summary>
        public int ResultLuminance
        {
            get
            {
                return _resultLuminance;
            }
            // Also notifies ResultLuminanceString, because that text is built from this value.
            set
            {
                if (_resultLuminance != value)
                {
                    _resultLuminance = value;
                    OnPropertyChanged("ResultLuminance");
                    OnPropertyChanged("ResultLuminanceString");
                }
            }
        }

        /// <summary>
        /// Gets & Sets integer value for max luminance.
        /// </summary>
        public int ResultMaxLuminance
        {
            get
            {
                return _resultMaxLuminance;
            }
            set
            {
                if (_resultMaxLuminance != value)
                {
                    _resultMaxLuminance = value;
                    OnPropertyChanged("ResultMaxLuminance");
                    OnPropertyChanged("ResultLuminanceString");
                }
            }
        }

        /// <summary>
        /// Gets string value for result luminance+max luminance
        /// </summary>
        public string ResultLuminanceString
        {
            // Joins the result and the maximum as text; for 350 and 420 the result is "350(420)",
            // using the current culture's number format.
            get { return _resultLuminance.ToString(CultureInfo.CurrentCulture) + "(" + _resultMaxLuminance.ToString(CultureInfo.CurrentCulture) + ")"; }
        }

        /// <summary>
        /// Gets Result xy value as string.
        /// </summary>
        public string ResultXYString
        {
            // Works on local copies so that a NaN result can be shown as zero without changing the
            // stored field.
            get 
            {
                double LocalResultX = _resultX;
                double LocalResultY = _resultY;

                // NaN becomes 0 and other values round to four places; for 0.31276 the text is
                // "0.3128", and for NaN it is "0.0000".
                LocalResultX = Double.IsNaN(LocalResultX) ? 0 : Math.Round(LocalResultX, 4);
                LocalResultY = Double.IsNaN(LocalResultY) ? 0 : Math.Round(LocalResultY, 4);
                
                return LocalResultX.ToString("0.0000", CultureInfo.CurrentCulture) + ", " + LocalResultY.ToString("0.0000", CultureInfo.CurrentCulture); 
            }
        }

        /// <summary>
        /// Gets Target x & y value as string.
        /// </summary>
        public string TargetXYString
        {
            // X and Y are already rounded to four places by their setters, so the format only pads
            // with zeros; X = 0.31 shows as "0.3100".
            get { return X.ToString("0.0000", CultureInfo.CurrentCulture) + ", " + Y.ToString("0.0000", CultureInfo.CurrentCulture); }
        }

        /// <summary>
        /// Gets & Sets integer value for target contrast.
        /// </summary>
        public int TargetContrast
        {
            get
            {
                return _targetContrast;
            }
            set
            {
                if (!_targetContrast.Equals(value))
                {
                    _targetContrast = value;
                    OnPropertyChanged("TargetContrast");
                }
            }
        }

        /// <summary>
        /// Gets & Sets integer value for result contrast.
        /// </summary>
        public int ResultContrast
        {
            get
            {
                return _resultContrast;
            }
            set
            {
                if (_resultContrast != value)
                {
                    _resultContrast = value;
                    OnPropertyChanged("ResultContrast");
                }
            }
        }

        /// <summary>
        /// Gets & Sets integer value for target color temperature.
        /// </summary>
        public int TargetColorTemperature
        {
            get
            {
                return _targetColorTemperature;
            }
            // An equal value returns early, so neither the notice nor the x,y conversion runs
            // again.
            set
            {
                if (!_targetColorTemperature.Equals(value))
                {
                    _targetColorTemperature = value;
                    OnPropertyChanged("TargetColorTemperature");
                    // Calls the converter directly with a made-up event argument; the property
                    // name it carries selects the target branch there.
                    CalculateXYFromColorTemperature(this, new System.ComponentModel.PropertyChangedEventArgs("TargetColorTemperature"));
                }
            }
        }

        /// <summary>
        /// Gets & Sets integer value for result color temperature.
        /// </summary>
        public int ResultColorTemperature
        {
            get
            {
                return _resultColorTemperature;
            }
            // Changes only the result marker position; ResultX and ResultY are not set from the
            // conversion.
            set
            {
                if (_resultColorTemperature != value)
                {
                    _resultColorTemperature = value;
                    OnPropertyChanged("ResultColorTemperature");
                    // The name passed here selects the result branch, which scales by the
                    // THICKENSS constants.
                    CalculateXYFromColorTemperature(this, new System.ComponentModel.PropertyChangedEventArgs("ResultColorTemperature"));
                }
            }
        }

        /// <summary>
        /// Gets & Sets double value for Result X.
        /// </summary>
        public double ResultX
        {
            get
            {
                return _resultX;
            }
            // Only ResultXYString is notified, because that text is built from this value.
            set
            {
                if (_resultX != value)
                {
                    _resultX = value;
                    OnPropertyChanged("ResultXYString");
                }
            }
        }

        /// <summary>
        /// Gets & Sets double value for Result Y.
        /// </summary>
        public double ResultY
        {
            get
            {
                return _resultY;
            }
            set
            {
                if (_resultY != value)
                {
                    _resultY = value;
                    OnPropertyChanged("ResultXYString");
                }
            }
        }

        /// <summary>
        /// Gets & Sets double value for Target X.
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                // The value is rounded before the comparison, so 0.31271 and then 0.31274 both
                // store 0.3127 and the second raises no change.
                double roundVal = Math.Round(value, 4);
                if (!_x.Equals(roundVal))
                {
                    _x = roundVal;
                    OnPropertyChanged("X");
                }
            }
        }

        /// <summary>
        /// Gets & Sets double value for Target Y.
        /// </summary>
        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                double roundVal = Math.Round(value, 4);
                if (!_y.Equals(roundVal))
                {
                    _y = roundVal;
                    OnPropertyChanged("Y");
                }
            }
        }

        /// <summary>
        /// Simple accessor for the xValueChanged flag; it raises no change notice and triggers no
        /// recalculation.
        /// </summary>
        public bool xChangeVal
        {
            get
            { 
                return xValueChanged;
            }
            set
            {
                xValueChanged = value;
            }
        }

        public bool yChangeVal
        {
            get
            {
                return yValueChanged;
            }
            set
            {
                yValueChanged = value;
            }
        }

        /// <summary>
        /// Gets & Sets double value for RValue.
        /// </summary>
        public double RValue
        {
            get
            {
                return _rValue;
            }
            // The comparison uses the incoming value but the stored value is rounded to one place;
            // after storing 12.3 from 12.34, assigning 12.34 again still counts as a change and
            // raises the notice again.
            set
            {
                if (!_rValue.Equals(value))
                {
                    _rValue = Math.Round(value, 1);
                    OnPropertyChanged("SRGB");
                }
            }
        }

        /// <summary>
        /// Gets & Sets double value for GValue
        /// </summary>
        public double GValue
        {
            get
            {
                return _gValue;
            }
            set
            {
                if (!_gValue.Equals(value))
                {
                    _gValue = Math.Round(value, 1);
                    OnPropertyChanged("SMPTE");
                }
            }
        }

        /// <summary>
        /// Gets & Sets double value for BValue.
        /// </summary>
        public double BValue
        {
            get
            {
                return _bValue;
            }
            set
            {
                if (!_bValue.Equals(value))
                {
                    _bValue = Math.Round(value, 1);
                    OnPropertyChanged("EBU");
                }
            }
        }

        /// <summary>
        /// Gets & Sets Thickness value for target circular position.
        /// </summary>
        private Thickness _targetCirclePosition = new Thickness(0.0, 0.0, 0.0, 0.0);
        /// <summary>
        /// Left margin holds the scaled x and bottom margin holds the scaled y;
        /// CalculateXYFromColorTemperature sets it after each target temperature change.
        /// </summary>
        public Thickness TargetCirclePosition
        {
            get
            {
                return _targetCirclePosition;
            }
            set
            {
                _targetCirclePosition = value;
                OnPropertyChanged("TargetCirclePosition");
            }
        }

        /// <summary>
        /// Gets & Sets Thickness value for result circular position.
        /// </summary>
        private Thickness _resultCirclePosition = new Thickness(0.0, 0.0, 0.0, 0.0);
        /// <summary>
        /// Set from the result colour temperature with the larger THICKENSS scale factors, so the
        /// result marker scales differently from the target marker.
        /// </summary>
        public Thickness ResultCirclePosition
        {
            get
            {
                return _resultCirclePosition;
            }
            set
            {
                _resultCirclePosition = value;
                OnPropertyChanged("ResultCirclePosition");
            }
        }

        /// <summary>
        /// Gets & Sets string value for CIEStdIlluminant.
        /// </summary>
        private string _cieStdIlluminantValue = "Custom";
        /// <summary>
        /// Starts as "Custom", which matches no case in resetColorTempFromStdIlluminantValue, so
        /// choosing it keeps the current target temperature.
        /// </summary>
        public string CIEStdIlluminantValue
        {
            get
            {
                return _cieStdIlluminantValue;
            }
            set
            {
                if (_cieStdIlluminantValue != value)
                {
                    // The field is assigned before the loop, so when a selected monitor's settings
                    // object is this one, or is updated again by a nested setter, its setter sees
                    // an equal value and returns, which stops the nested calls.
                    _cieStdIlluminantValue = value;
                    // Stays true while the copy to other monitors and the target temperature
                    // update run, so code that reads it during these changes can tell they come
                    // from an illuminant choice.
                    StdIllumChanged = true;
                    // Each selected monitor's settings object runs this same setter, so each one
                    // also resets its own target temperature.
                    foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                    {
                        monitor.PictureSettingsObj.CIEStdIlluminantValue = _cieStdIlluminantValue;
                    }
                    // Runs before the CIEStdIlluminantValue notice, so by the time listeners see
                    // the new name the target temperature and X,Y are already updated.
                    resetColorTempFromStdIlluminantValue();
                    OnPropertyChanged("CIEStdIlluminantValue");
                    StdIllumChanged = false;
                }
            }
        }

        /// <summary>
        /// Binding std illu Color Temperature
        /// </summary>
        private void resetColorTempFromStdIlluminantValue()
        {
            // Maps an illuminant name to its constant temperature; choosing "D65" sets
            // TargetColorTemperature to 6504, which then converts to x,y. Any name with no case,
            // such as "Custom", leaves the temperature as it was.
            switch (_cieStdIlluminantValue)
            {
                case "B":
                    TargetColorTemperature = B_STANDARD_CT;
                    break;
                case "C":
                    TargetColorTemperature = C_STANDARD_CT;
                    break;
                case "D50":
                    TargetColorTemperature = D50_STANDARD_CT;
                    break;
                case "D55":
                    TargetColorTemperature = D55_STANDARD_CT;
                    break;
                case "D65":
                    TargetColorTemperature = D65_STANDARD_CT;
                    break;
                case "D75":
                    TargetColorTemperature = D75_STANDARD_CT;
                    break;
                case "E":
                    TargetColorTemperature = E_STANDARD_CT;
                    break;
                case "F1":
                    TargetColorTemperature = F1_STANDARD_CT;
                    break;
                case "F2":
                    TargetColorTemperature = F2_STANDARD_CT;
                    break;
                case "F5":
                    TargetColorTemperature = F5_STANDARD_CT;
                    break;
                case "F6":
                    TargetColorTemperature = F6_STANDARD_CT;
                    break;
            }
        }

        /// <summary>
        /// Public field, not a property, so setting it raises no change notice.
        /// </summary>
        public bool StdIllumChanged = false;
        #endregion

        #region Constructor
        /// <summary>
        /// The starting values go through the property setters, so the target temperature is
        /// converted to x,y here as soon as the object is built.
        /// </summary>
        protected PictureSettingsModel()
        {
            TargetLuminance = NumericConstants.DEFAULT_LUMINANCE;
            // Reads the derived class's override, which runs before the derived constructor body,
            // so it must not depend on fields set there.
            TargetContrast = (int)this.MinDigitalContrast;
            // This assignment runs CalculateXYFromColorTemperature, which returns early while the
            // main window is the StartUp window.
            TargetColorTemperature = NumericConstants.DEFAULT_TARGETCOLORTEMP;
            gammaCorrectionC4Setting = GammaCorrectionC4Setting.GAMMA_CORRECTION_NONE;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Method to calculate x & y values from color temperature value.
        /// </summary>
        private void CalculateXYFromColorTemperature(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any other property name returns at once; X and Y pass this check but reach empty
            // cases below.
            if (!e.PropertyName.Equals("TargetColorTemperature") && !e.PropertyName.Equals("ResultColorTemperature") && !e.PropertyName.Equals("X") && !e.PropertyName.Equals("Y"))
                return;

            //To avoid the loading of color temp view, this function called
            //very first time, before the mainwindow.
            if (Application.Current.MainWindow is StartUp)
            {
                return;
            }
            // Gets the shared workflow wrapper that provides CT2XY, the temperature to x,y
            // conversion.
            WorkflowCLIWrapper _sharedWorkflowController = WorkflowCLIWrapper.GetInstance();

            // These locals hide the X and Y properties, so the properties are reached through
            // this.X and this.Y below.
            double X = 0.0;
            double Y = 0.0;

            switch (e.PropertyName)
            {
                // For the target, CT2XY fills X and Y, which are copied to the properties only
                // when neither user edit flag is set; the marker is then placed from the
                // properties, so with an edit flag set it keeps the user's x,y.
                case "TargetColorTemperature":
                    _sharedWorkflowController.CT2XY(_targetColorTemperature, ref X, ref Y);

                    // Rounding to four places matches the X and Y setters; a NaN from the
                    // conversion becomes 0.
                    if (!xChangeVal && !yChangeVal)
                    {
                        this.X = double.IsNaN(X) ? 0 : Math.Round(X, 4);
                        this.Y = double.IsNaN(Y) ? 0 : Math.Round(Y, 4);
                    }

                    // For x = 0.3127 and y = 0.3290 the margins are left 115 × 0.3127 = 35.9605
                    // and bottom 130 × 0.3290 = 42.77.
                    TargetCirclePosition = new Thickness(CIRCLE_X_POS * this.X, 0.0, 0.0, CIRCLE_Y_POS * this.Y);
                    break;
                case "ResultColorTemperature":
                    // For the result only the marker moves; the converted values stay in locals
                    // and ResultX and ResultY are not changed.
                    _sharedWorkflowController.CT2XY(_resultColorTemperature, ref X, ref Y);

                    X = double.IsNaN(X) ? 0 : Math.Round(X, 4);
                    Y = double.IsNaN(Y) ? 0 : Math.Round(Y, 4);

                    // The same x = 0.3127 and y = 0.3290 give left 175 × 0.3127 = 54.7225 and
                    // bottom 198 × 0.3290 = 65.142 for the result marker.
                    ResultCirclePosition = new Thickness(CIRCLE_X_THICKENSS * X, 0.0, 0.0, CIRCLE_Y_THICKENSS * Y);
                    break;
                // X and Y need no conversion, so these cases do nothing.
                case "X":
                    break;
                case "Y":
                    
                    break;
            }
        }

        /// <summary>
        /// UpdatePictureSettingCtrls
        /// </summary>
        public void UpdatePictureSettingCtrls(object sender, bool broadcastMode)
        {
            // Direct cast, so a sender of another type throws InvalidCastException; only a null
            // sender reaches the check below and is skipped.
            DorveTra.UserControls.PictureSettings localPictureSettingsControl = (DorveTra.UserControls.PictureSettings)sender;
            if (localPictureSettingsControl != null)
            {   
                // Broadcast mode shows the plain headings, moves the controls to the broadcast
                // layout, then changes the display monitor's choices to the ones this mode allows.
                if (broadcastMode)
                {
                    localPictureSettingsControl.gammaHeadingTextCtrl.Text = MODE_BROAD_GAMMA;
                    localPictureSettingsControl.nucHeadingTextCtrl.Text = MODE_BROAD_NUC;
                    localPictureSettingsControl.wbcHeadingTextCtrl.Text = MODE_BROAD_WB;

                    // Fixed pixel margins for the broadcast layout; the general branch below has
                    // its own set of margins for the same controls.
                    localPictureSettingsControl.gammaHeadingTextCtrl.Margin = new Thickness(TWENTY_THREE, 353, 0, 0);
                    localPictureSettingsControl.wbcHeadingTextCtrl.Margin = new Thickness(TWENTY_THREE, 60, 0, 0);
                    localPictureSettingsControl.luminanceTextCtrl.Margin = new Thickness(60, 95, 0, 0);
                    localPictureSettingsControl.sldrSpecificLuminanceValue.Margin = new Thickness(101, 117, 0, 0);
                    localPictureSettingsControl.minLuminanceTxtCtrl.Margin = new Thickness(94, 132, 0, 0);
                    localPictureSettingsControl.maxLuminanceTxtCtrl.Margin = new Thickness(251, 132, 0, 0);
                    localPictureSettingsControl.spLuminance.Margin = new Thickness(331, 113, 0, 0);
                    localPictureSettingsControl.colorTempTextCtrl.Margin = new Thickness(SIXTY_ONE, 160, 0, 0);
                    localPictureSettingsControl.sliderColorTemp.Margin = new Thickness(101, 182, 0, 0);
                    localPictureSettingsControl.minColorTempTxtCtrl.Margin = new Thickness(94, 197, 0, 0);
                    localPictureSettingsControl.maxColorTempTxtCtrl.Margin = new Thickness(255, 197, 0, 0);
                    localPictureSettingsControl.spColorTemp.Margin = new Thickness(331, 177, 0, 0);
                    localPictureSettingsControl.spX.Margin = new Thickness(146, 243, 0, 0);
                    localPictureSettingsControl.spY.Margin = new Thickness(260, 243, 0, 0);
                    localPictureSettingsControl.xCTTextCtrl.Margin = new Thickness(92, 249, 0, 0);
                    localPictureSettingsControl.yCTTextCtrl.Margin = new Thickness(206, 249, 0, 0);
                    localPictureSettingsControl.CIEStdTextCtrl.Margin = new Thickness(56, 294, 0, 0);
                    localPictureSettingsControl.comboBoxSelectStdValue.Margin = new Thickness(210, 291, 0, 0);
                    localPictureSettingsControl.gammaBorderLine.Margin = new Thickness(26, 342, 0, 0);
                    localPictureSettingsControl.gammaCurveStackPanel.Margin = new Thickness(60, 416, 0, 0);
                    localPictureSettingsControl.wbBorderLine.Margin = new Thickness(26, 502, 0, 0);
                    localPictureSettingsControl.nucHeadingTextCtrl.Margin = new Thickness(TWENTY_THREE, 514, 0, 0);
                    localPictureSettingsControl.uniformityTextCtrl.Margin = new Thickness(SIXTY_ONE, 546, 0, 0);
                    localPictureSettingsControl.radioUniformity5X3.Margin = new Thickness(84, 571, 0, 0);
                    localPictureSettingsControl.radioUniformity5X5.Margin = new Thickness(84, 601, 0, 0);
                    localPictureSettingsControl.radioUniformity7X7.Margin = new Thickness(84, 631, 0, 0);
                    localPictureSettingsControl.nextStackPanel.Margin = new Thickness(46, 700, 0, 0);

                    // The monitor shown on the screen, not the selected monitors in general.
                    MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;

                    // The choices are saved and changed only for a connected monitor that is also
                    // selected; otherwise only the layout changes.
                    if (monitor.MonitorStatus != Status.NotConnected)
                    {
                        if (monitor.IsMonitorSelected)
                        {
                            // Saved into this instance before anything is forced, so the general
                            // branch can put the earlier choices back.
                            lastGammaSelection = monitor.PictureSettingsObj.GammaSelection;
                            lastWBoptionSelected = monitor.PictureSettingsObj.WBSelection;
                            lastUSerSpificOptionSel = LFDSettingsModel.Current.LuminanceSelection;

                            // A null step leaves the saved value as it was, which is 0 unless an
                            // earlier switch saved a step.
                            if(monitor.PictureSettingsObj.DICOMCurveStepValue != null) lastDICOMStepVal = (int)monitor.PictureSettingsObj.DICOMCurveStepValue;

                            // Broadcast mode allows only the gamma curve, so both NotUse and
                            // DICOMCurve become GammaCurve.
                            if (monitor.PictureSettingsObj.GammaSelection == GammaOption.NotUse || monitor.PictureSettingsObj.GammaSelection == GammaOption.DICOMCurve)
                            {
                                monitor.PictureSettingsObj.GammaSelection = GammaOption.GammaCurve;
                            }

                            // Uniformity is always set to Use in this branch, and the earlier
                            // uniformity choice is not saved.
                            monitor.PictureSettingsObj.UniformitySelection = UniformityOption.Use;


                            // If luminance was not SpecificValue, or white balance was Emulation,
                            // both are reset together to Use and SpecificValue.
                            if (LFDSettingsModel.Current.LuminanceSelection != LuminanceOption.SpecificValue || monitor.PictureSettingsObj.WBSelection == WhiteBalanceOption.Emulation)
                            {
                                monitor.PictureSettingsObj.WBSelection = WhiteBalanceOption.Use;
                                LFDSettingsModel.Current.LuminanceSelection = LuminanceOption.SpecificValue;
                            }
                        }
                        
                    }

                    // Called after the forced changes, so the control takes the new values.
                    localPictureSettingsControl.UpdateSourceProperties();
                }
                else
                {
                    // General mode puts back the numbered headings and its own margins, then
                    // restores choices that the broadcast switch may have changed.
                    localPictureSettingsControl.gammaHeadingTextCtrl.Text = MODE_GENERAL_GAMMA;
                    localPictureSettingsControl.nucHeadingTextCtrl.Text = MODE_GENERAL_NUC;
                    localPictureSettingsControl.wbcHeadingTextCtrl.Text = MODE_GENERAL_WB;

                    localPictureSettingsControl.gammaHeadingTextCtrl.Margin = new Thickness(TWENTY_THREE, TWENTY_SIX, 0, 0);
                    localPictureSettingsControl.gammaCurveStackPanel.Margin = new Thickness(56,134,0, 0);
                    
                    localPictureSettingsControl.wbBorderLine.Margin = new Thickness(22,525, 0, 0);
                    localPictureSettingsControl.wbcHeadingTextCtrl.Margin = new Thickness(TWENTY_THREE, 540, 0, 0);

                    localPictureSettingsControl.luminanceTextCtrl.Margin = new Thickness(FIFTY_FOUR, 667, 0, 0);
                    localPictureSettingsControl.sldrSpecificLuminanceValue.Margin = new Thickness(106, 756, 0, 0);
                    localPictureSettingsControl.minLuminanceTxtCtrl.Margin = new Thickness(106, 775, 0, 0);
                    localPictureSettingsControl.maxLuminanceTxtCtrl.Margin = new Thickness(252, 775, 0, 0);
                    localPictureSettingsControl.spLuminance.Margin = new Thickness(311, 751, 0, 0);
                    localPictureSettingsControl.colorTempTextCtrl.Margin = new Thickness(FIFTY_FOUR, 808, 0, 0);
                    localPictureSettingsControl.sliderColorTemp.Margin = new Thickness(106, 841, 0, 0);
                    localPictureSettingsControl.minColorTempTxtCtrl.Margin = new Thickness(106, 859, 0, 0);
                    localPictureSettingsControl.maxColorTempTxtCtrl.Margin = new Thickness(266, 859, 0, 0);
                    localPictureSettingsControl.spColorTemp.Margin = new Thickness(311, 836, 0, 0);
                    localPictureSettingsControl.spX.Margin = new Thickness(141, 892, 0, 0);
                    localPictureSettingsControl.spY.Margin = new Thickness(256, 892, 0, 0);
                    localPictureSettingsControl.xCTTextCtrl.Margin = new Thickness(87, 898, 0, 0);
                    localPictureSettingsControl.yCTTextCtrl.Margin = new Thickness(202, 898, 0, 0);
                    localPictureSettingsControl.CIEStdTextCtrl.Margin = new Thickness(48, 950, 0, 0);
                    localPictureSettingsControl.comboBoxSelectStdValue.Margin = new Thickness(154, 942, 0, 0);
                    localPictureSettingsControl.gammaBorderLine.Margin = new Thickness(22,292, 0, 0);
                    localPictureSettingsControl.nucHeadingTextCtrl.Margin = new Thickness(TWENTY_THREE, 308, 0, 0);
                    localPictureSettingsControl.uniformityTextCtrl.Margin = new Thickness(FIFTY_FOUR, 403, 0, 0);
                    localPictureSettingsControl.radioUniformity5X3.Margin = new Thickness(EIGHTY_ONE, 433, 0, 0);
                    localPictureSettingsControl.radioUniformity5X5.Margin = new Thickness(EIGHTY_ONE, 463, 0, 0);
                    localPictureSettingsControl.radioUniformity7X7.Margin = new Thickness(EIGHTY_ONE, 493, 0, 0);
                    localPictureSettingsControl.nextStackPanel.Margin = new Thickness(46,990, 0, 0);

                    // Here the display monitor is used with no check of connection or selection.
                    MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
                    // DICOM is restored only if it was active when broadcast mode was entered; a
                    // saved step of 0 means no step was saved, so the current step is kept.
                    if (lastGammaSelection == GammaOption.DICOMCurve)
                    {
                        monitor.PictureSettingsObj.GammaSelection = GammaOption.DICOMCurve;
                        if (lastDICOMStepVal != 0)
                        {
                            monitor.PictureSettingsObj.DICOMCurveStepValue = lastDICOMStepVal;
                        }
                    }
                    // Restores emulation if it was the white-balance choice before broadcast mode.
                    if (lastWBoptionSelected == WhiteBalanceOption.Emulation)
                    {
                        monitor.PictureSettingsObj.WBSelection = WhiteBalanceOption.Emulation;
                    }

                    // Use with MaxPossibleMatching was changed to SpecificValue on entering
                    // broadcast mode, so both are set back together here.
                    if (lastWBoptionSelected == WhiteBalanceOption.Use && lastUSerSpificOptionSel == LuminanceOption.MaxPossibleMatching)
                    {
                        monitor.PictureSettingsObj.WBSelection = WhiteBalanceOption.Use;
                        LFDSettingsModel.Current.LuminanceSelection = LuminanceOption.MaxPossibleMatching;
                    }
                }
            }
        }

        #endregion

        #region Abstract Properties

        /// <summary>
        /// Gets integer value of Luminance Minimum.
        /// </summary>
        public virtual int MinLuminance
        {
            // Default range and steps for luminance and colour temperature; derived classes
            // override these to change the sliders.
            get
            {
                return HUNDRED;
            }
        }

        /// <summary>
        /// Gets integer value of Luminance Maximum.
        /// </summary>
        public virtual int MaxLuminance
        {
            get
            {
                return MAX_LUMINANCE;
            }
        }

        /// <summary>
        /// Gets integer value of Luminance Increment.
        /// </summary>
        public virtual int LuminanceIncrement
        {
            get
            {
                return LUMINANCE_STEPS;
            }
        }

        /// <summary>
        /// Gets integer value of ColorTemparature Minimum.
        /// </summary>
        public virtual int MinColorTemperature
        {
            get
            {
                return MIN_COLOR_TEMP;
            }
        }

        /// <summary>
        /// Gets integer value of ColorTemperature Maximum.
        /// </summary>
        public virtual int MaxColorTemperature
        {
            get
            {
                return MAX_COLOR_TEMP;
            }
        }

        /// <summary>
        /// Gets integer value of ColorTemperature Increment.
        /// </summary>
        public virtual int ColorTemperatureIncrement
        {
            get
            {
                return HUNDRED;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationR Minimum.
        /// </summary>
        public virtual double MinAutoCalibrationR
        {
            // Every red, green and blue limit and the step default to 0.0 until a derived class
            // overrides them.
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationR Maximum.
        /// </summary>
        public virtual double MaxAutoCalibrationR
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationG Minimum.
        /// </summary>
        public virtual double MinAutoCalibrationG
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationG Maximum.
        /// </summary>
        public virtual double MaxAutoCalibrationG
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationB Minimum.
        /// </summary>
        public virtual double MinAutoCalibrationB
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationB Maximum.
        /// </summary>
        public virtual double MaxAutoCalibrationB
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationRGB Steps.
        /// </summary>
        public virtual double AutoCalibrationRGBSteps
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationX Minimum.
        /// </summary>
        public virtual double MinAutoCalibrationX
        {
            // Default chromaticity limits from the constants; a derived class can narrow or widen
            // them.
            get
            {
                return MIN_AUTOCALIB_X;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationX Maximum.
        /// </summary>
        public virtual double MaxAutoCalibrationX
        {
            get
            {
                return MAX_AUTOCALIB_X;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationY Minimum.
        /// </summary>
        public virtual double MinAutoCalibrationY
        {
            get
            {
                return MIN_AUTOCALIB_Y;
            }
        }

        /// <summary>
        /// Gets double value of AutoCalibrationY Maximum.
        /// </summary>
        public virtual double MaxAutoCalibrationY
        {
            get
            {
                return MAX_AUTOCALIB_Y;
            }
        }

        /// <summary>
        /// Gets bool value of IsDICOMCurveEnabled.
        /// </summary>
        public virtual bool IsDICOMCurveEnabled
        {
            // Feature flags default to off for DICOM and uniformity; a derived class turns them on
            // by overriding.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets bool value of IsUniformityUseEnabled.
        /// </summary>
        public virtual bool IsUniformityUseEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Default gamma step count and the x,y step of 0.0001 used by the chromaticity controls.
        /// </summary>
        public virtual int GammaSteps
        {
            get
            {
                return GAMMA_STEP;
            }
        }

        public virtual double AutoCalibrationXYSteps
        {
            get
            {
                return AUTOCALIB_XY_STEP;
            }
        }

        /// <summary>
        /// Gray-level range from -128 to 127 by default.
        /// </summary>
        public virtual double MinGrayLevel
        {
            get
            {
                return MIN_GRAY_LEVEL;
            }
        }

        public virtual double MaxGrayLevel
        {
            get
            {
                return MAX_GRAY_LEVEL;
            }
        }

        /// <summary>
        /// Manual red, green and blue steps, offset steps and contrast steps all default to 1.0.
        /// </summary>
        public virtual double ManualCalibrationRGBSteps
        {
            get
            {
                return 1.0;
            }
        }

        public virtual double ManualCalibrationRGBOffsetSteps
        {
            get
            {
                return 1.0;
            }
        }

        public virtual double ContrastIncrement
        {
            get
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Each read returns a new empty list, so the default has no curve steps and changes to a
        /// returned list are not kept.
        /// </summary>
        public virtual List<int> GammaCurveSteps
        {
            get
            {
                return new List<int>();
            }
        }

        public virtual List<int> DICOMCurveSteps
        {
            get
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// Returns a new list on each read; the first entry is the user-defined option and the rest
        /// follow StdColorTemperatures in the same order.
        /// </summary>
        public virtual List<string> CIEStdIlluminants
        {
            get
            {
                // Names here must match the cases in resetColorTempFromStdIlluminantValue to
                // change the target temperature; the default list holds only C, D65, D75, F1 and
                // F5 of them.
                return new List<string>{StringConstants.USER_DEFINED,
                                        "C",
                                        "D65",
                                        "D75",
                                        "F1",
                                        "F5"};
            }
        }

        /// <summary>
        /// Temperatures for the named illuminants in CIEStdIlluminants, shifted by one place
        /// because that list starts with the user-defined entry.
        /// </summary>
        public virtual List<int> StdColorTemperatures
        {
            get
            {
                return new List<int>{C_STANDARD_CT,
                                        D65_STANDARD_CT,
                                        D75_STANDARD_CT,
                                        F1_STANDARD_CT,
                                        F5_STANDARD_CT};
            }
        }

        /// <summary>
        /// Brightness, digital contrast, colour-space and more-button controls default to enabled.
        /// </summary>
        public virtual bool IsBrightnessEnabled
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsDigitalContrastEnabled
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsSRGBEnabled
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsSMPTEEnabled
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsEBUEnabled
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsMoreButtonEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The RGB gamma control defaults to disabled unless a derived class overrides this.
        /// </summary>
        public virtual bool IsRGBGammaEnabled
        {
            get
            {
                return false;
            }
        }
        #endregion
    }

    #endregion
}
