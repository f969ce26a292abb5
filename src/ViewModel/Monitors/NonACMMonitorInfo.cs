/*
 * Models non-ACM monitors for calibration. A base class picks the calibration, emulation and
 * maximum-luminance routines. Subclasses swap in their own fine-tune object, picture-settings
 * object and series name. Every constructor chain runs the base constructor first, so a subclass
 * replaces objects the base already created, and the last assignment wins. Calibrate validates the
 * hardware, gets a calibrator ID, and passes this monitor and that ID to the chosen calibration
 * object; Measure does the same with a luminance reader. FutureMarsMonitorInfo is the only
 * subclass that overrides calibration, emulation and measurement.
 */
using System;
using DorveTra.Common;
using DorveTra.ViewModel.PictureSettings;
using System.Xml.Serialization;

namespace DorveTra.ViewModel.Monitors
{
    /// <summary>
    /// These XmlInclude entries let XmlSerializer read and write the listed subclasses where a
    /// NonACMMonitorInfoModel is expected. A subclass serialized through the base type needs its
    /// own entry, or XmlSerializer throws.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(FutureMarsMonitorInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(GolfS2014MonitorInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(Novatek2014MonitorInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(NovatekMonitorInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(HawkTizenMonitorInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(MStarMonitorInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(GenoaMonitorInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(ST_MarsMonitorInfo))]
    

    public class NonACMMonitorInfoModel : MonitorInfoModel
    {
        /// <summary>
        /// Binds the picture settings to wall index 0. Each assignment goes through the
        /// PictureSettingsObj setter, so it raises a change notification.
        /// </summary>
        public NonACMMonitorInfoModel() 
        {
            PictureSettingsObj = new NonACMPictureSettingsModel(0);
            MonitorType = MonitorTypeEnum.NonACM;
            FineTuneObj = new DorveTra.ViewModel.FineTune.NonACMFineTune();
        }
        /// <summary>
        /// Does the same setup for the given wall index. Subclasses call this first and then
        /// overwrite the fine-tune object and, for some, the picture settings.
        /// </summary>
        public NonACMMonitorInfoModel(int vwIndex)
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.NonACMFineTune();
            PictureSettingsObj = new NonACMPictureSettingsModel(vwIndex);
            MonitorType = MonitorTypeEnum.NonACM;
        }
        /// <summary>
        /// Returns false without calibrating when ValidateHardware fails. Otherwise the calibrator
        /// ID it reports is passed to whichever routine runs.
        /// </summary>
        public override bool Calibrate()
        {
            int calibratorID = 0;

            if (ValidateHardware(out calibratorID))
            {
                // link and identify model type, select calibration method  
                switch (CalibrationObj.CalibratingType)
                {
                    case CalibrationType.WhiteBalance: Calibration = new DorveTra.Calibration.NonACMWhiteBalance(); break;
                    case CalibrationType.Gamma: Calibration = new DorveTra.Calibration.MGACalibration(); break;
                    // Emulation returns at once, so it skips the shared RunCalibration call below.
                    case CalibrationType.Emulation: return Emulate(calibratorID);
                    default: break;
                }
                // Runs the calibration object chosen in the switch, with this monitor as its
                // target.
                return Calibration.RunCalibration(this, calibratorID);

            }
            else
                return false;
        }
        /// <summary>
        /// FutureMarsMonitorInfo doesn't override this, so it reports this same label.
        /// </summary>
        public override string SeriesName { get { return "NonACM"; } }
        /// <summary>
        /// Creates a new luminance reader on every call and stores it in MaxLuminanceCal. The
        /// result is whatever GetMaxLuminance reports for the given device number.
        /// </summary>
        public override bool Measure(int deviceNum)
        {
            MaxLuminanceCal = new DorveTra.Calibration.MaxLuminanceNonACM();
            return MaxLuminanceCal.GetMaxLuminance(this, deviceNum);

        }

        /// <summary>
        /// Overwrites the current picture-settings targets with the fixed emulation values before
        /// calibrating. The luminance target is cast to int, which drops any fraction (150.9
        /// becomes 150).
        /// </summary>
        protected override bool EmulateMe(int calibratorID)
        {
            PictureSettingsObj.X = DorveTra.Calibration.CalibrationMethods.EmulationVal_xCoordTarget;
            PictureSettingsObj.Y = DorveTra.Calibration.CalibrationMethods.EmulationVal_yCoordTarget;
            PictureSettingsObj.TargetLuminance = (int)DorveTra.Calibration.CalibrationMethods.EmulationVal_LuminanceTarget;
            PictureSettingsObj.TargetColorTemperature = DorveTra.Calibration.CalibrationMethods.EmulationVal_ColorTemperatureTarget;

            // Emulation always runs white balance, whatever calibration type was requested.
            Calibration = new DorveTra.Calibration.NonACMWhiteBalance();
            return Calibration.RunCalibration(this, calibratorID);
        }
        DorveTra.ViewModel.PictureSettings.PictureSettingsModel _pictureSettings;
        /// <summary>
        /// XmlIgnore keeps the picture settings out of the serialized XML. After deserialization,
        /// this holds what the parameterless constructor set.
        /// </summary>
        [XmlIgnore]
        public override DorveTra.ViewModel.PictureSettings.PictureSettingsModel PictureSettingsObj
        {
            get { return _pictureSettings; }
            // Raises the notification on every assignment, including the repeated ones made by
            // subclass constructors.
            set
            {
                _pictureSettings = value;
                OnPropertyChanged("PictureSettingsObj");
            }
        }
    }
    public class FutureMarsMonitorInfo : NonACMMonitorInfoModel
    {
        /// <summary>
        /// The base constructor first sets the non-ACM fine-tune object, which this body then
        /// replaces with the FutureMars one.
        /// </summary>
        public FutureMarsMonitorInfo() 
            :base()
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.FutureMarsFineTune();
        }
        public FutureMarsMonitorInfo(int vWIndex)
            : base(vWIndex)
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.FutureMarsFineTune();
        }

        /// <summary>
        /// Supports only white balance and emulation. Any other type, Gamma included, returns
        /// false, as does a failed hardware check.
        /// </summary>
        public override bool Calibrate()
        {
            int calibratorID = 0;


            if (ValidateHardware(out calibratorID))
            {

                switch (CalibrationObj.CalibratingType)
                {
                    case CalibrationType.WhiteBalance: 
                        Calibration = new DorveTra.Calibration.MARSCalibration(); 
                        return Calibration.RunCalibration(this, calibratorID);
                    case CalibrationType.Emulation: return Emulate(calibratorID);
                    default: break;
                }
            }
            return false;
        }
        /// <summary>
        /// Unlike the base version, this sets only the luminance and colour-temperature targets and
        /// leaves X and Y as they were. It then runs MARSCalibration instead of NonACMWhiteBalance.
        /// </summary>
        protected override bool EmulateMe(int calibratorID)
        {
            PictureSettingsObj.TargetLuminance = (int)DorveTra.Calibration.CalibrationMethods.EmulationVal_LuminanceTarget;
            PictureSettingsObj.TargetColorTemperature = DorveTra.Calibration.CalibrationMethods.EmulationVal_ColorTemperatureTarget;

            Calibration = new DorveTra.Calibration.MARSCalibration();
            return Calibration.RunCalibration(this, calibratorID);
        }
        /// <summary>
        /// Uses the MARS luminance reader instead of the non-ACM one.
        /// </summary>
        public override bool Measure(int deviceNum)
        {
            MaxLuminanceCal = new DorveTra.Calibration.MaxLuminanceOnMARS();
            return MaxLuminanceCal.GetMaxLuminance(this, deviceNum);

        }
    }
    /// <summary>
    /// Differs from the base only in its fine-tune object and series label; calibration and
    /// measurement are inherited.
    /// </summary>
    public class GenoaMonitorInfo : NonACMMonitorInfoModel
    {
        public GenoaMonitorInfo()
            :base()
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.GENOAFineTune();
        }
        public GenoaMonitorInfo(int vWIndex)
            : base(vWIndex)
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.GENOAFineTune();
        }
        public override string SeriesName
        {
            get
            {
                return "GENOA";
            }
        }

    }
    public class GolfS2014MonitorInfo : NonACMMonitorInfoModel
    {
        /// <summary>
        /// No base call is written, so the parameterless base constructor runs first. Its
        /// wall-index-0 non-ACM settings are then replaced with GolfS2014 ones.
        /// </summary>
        public GolfS2014MonitorInfo()
        {
            PictureSettingsObj = new GolfS2014PictureSettings(0);
            MonitorType = MonitorTypeEnum.NonACM;
            FineTuneObj = new DorveTra.ViewModel.FineTune.GolfS2014FineTune();
        }
        /// <summary>
        /// base(vWIndex) first builds non-ACM settings for the same index, which this body replaces
        /// with GolfS2014 settings.
        /// </summary>
        public GolfS2014MonitorInfo(int vWIndex)
            : base(vWIndex)
        {
            PictureSettingsObj = new GolfS2014PictureSettings(vWIndex);
            FineTuneObj = new DorveTra.ViewModel.FineTune.GolfS2014FineTune();
            MonitorType = MonitorTypeEnum.NonACM;
        }
        public override string SeriesName 
        { 
            get 
            {
                return "GOLFS2014"; 
            } 
        }

    }

    public class HawkTizenMonitorInfo : GolfS2014MonitorInfo
    {
        /// <summary>
        /// The GolfS2014 parameterless constructor runs first, so the picture settings are assigned
        /// three times. They end as HawkPictureSettings, built without a wall index.
        /// </summary>
        public HawkTizenMonitorInfo()
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.HawkFineTune();
            PictureSettingsObj = new HawkPictureSettings();
            MonitorType = MonitorTypeEnum.NonACM;
        }
        public HawkTizenMonitorInfo(int vwIndex)
            : base(vwIndex)
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.HawkFineTune();
            // Looks up the model name for this wall index through the shared utility instance; the
            // name decides which picture-settings type is used.
            VideoWallUtilityCLIWrapper.CVideoWallUtility util = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
            String model = util.GetModelName(vwIndex);
            // Matching is ordinal and ignores case, so "om65f" selects Hawk settings. Any other
            // name, including null, gets GolfS2014 settings, rebuilt here for the same index even
            // though the base constructor already made them.
            if (String.Compare("OH46F", model, StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare("OM46F", model, StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare("OH55F", model, StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare("OM55F", model, StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare("OH65F", model, StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare("OM65F", model, StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare("OH75F", model, StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare("OM75F", model, StringComparison.OrdinalIgnoreCase) == 0
               )
            {
                PictureSettingsObj = new HawkPictureSettings(vwIndex);
            }
            else
            {
                PictureSettingsObj = new GolfS2014PictureSettings(vwIndex);
            }

            MonitorType = MonitorTypeEnum.NonACM;
        }
        public override string SeriesName
        {
            get
            {
                return "HAWKTIZEN";
            }
        }
    }
    /// <summary>
    /// Differs from the base only in its fine-tune object and series label.
    /// </summary>
    public class MStarMonitorInfo : NonACMMonitorInfoModel
    {
        public MStarMonitorInfo()
            :base()
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.MStarFineTune();
        }
        public MStarMonitorInfo(int vWIndex)
            : base(vWIndex)
        {
            FineTuneObj = new DorveTra.ViewModel.FineTune.MStarFineTune();
        }

        public override string SeriesName
        {
            get
            {
                return "MSTAR";
            }
        }

    }
    public class Novatek2014MonitorInfo : NonACMMonitorInfoModel
    {
        /// <summary>
        /// Follows the same pattern as GolfS2014: the implicit base() call creates index-0 non-ACM
        /// settings, which are then replaced with Novatek2014 ones.
        /// </summary>
        public Novatek2014MonitorInfo()
        {
            PictureSettingsObj = new Novatek2014PictureSettings(0);
            MonitorType = MonitorTypeEnum.NonACM;
            FineTuneObj = new DorveTra.ViewModel.FineTune.Novatek2014FineTune();
        }
        public Novatek2014MonitorInfo(int vWIndex)
            : base(vWIndex)
        {
            PictureSettingsObj = new Novatek2014PictureSettings(vWIndex);
            FineTuneObj = new DorveTra.ViewModel.FineTune.Novatek2014FineTune();
            MonitorType = MonitorTypeEnum.NonACM;
        }
        public override string SeriesName
        {
            get
            {
                return "NOVATEK2014";
            }
        }
    }
    /// <summary>
    /// Swaps in Novatek picture settings and a Novatek fine-tune object. Calibration, emulation and
    /// measurement come from the base.
    /// </summary>
    public class NovatekMonitorInfo : NonACMMonitorInfoModel
    {
        public NovatekMonitorInfo()
        {
            PictureSettingsObj = new NovatekPictureSettings(0);
            FineTuneObj = new DorveTra.ViewModel.FineTune.NovatekFineTune();
            MonitorType = MonitorTypeEnum.NonACM;
        }
        public NovatekMonitorInfo(int vWIndex)
            : base(vWIndex)
        {
            PictureSettingsObj = new NovatekPictureSettings(vWIndex);
            FineTuneObj = new DorveTra.ViewModel.FineTune.NovatekFineTune();
            MonitorType = MonitorTypeEnum.NonACM;
        }
        public override string SeriesName
        {
            get
            {
                return "GENOA";
            }
        }
    }

    /// <summary>
    /// Adds only its series label. It keeps the base picture settings, fine-tune object,
    /// calibration and measurement.
    /// </summary>
    public class ST_MarsMonitorInfo : NonACMMonitorInfoModel
    {
        public ST_MarsMonitorInfo(int vWIndex)
            : base(vWIndex)
        {
        }
        public ST_MarsMonitorInfo()
        {
        }
        public override string SeriesName
        {
            get
            {
                return "ST(MARS)";
            }
        }

    }

}
