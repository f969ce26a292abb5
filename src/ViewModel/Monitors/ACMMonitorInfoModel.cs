/*
 * Specializes the shared monitor model for the ACM series. It installs ACM picture-settings and
 * fine-tune objects and chooses a calibration strategy from the monitor's calibration type. That
 * strategy runs against the calibrator found by the base class's hardware check. The class also
 * supplies the emulation and maximum-luminance steps that the base class leaves abstract, and the
 * base class's Emulate calls back into EmulateMe here once the monitor has been measured.
 */
using DorveTra.Calibration;
using DorveTra.Common;
using DorveTra.ViewModel.FineTune;
using DorveTra.ViewModel.PictureSettings;
using System;
using System.Xml.Serialization;
namespace DorveTra.ViewModel.Monitors
{
    [Serializable]
    public class ACMMonitorInfoModel : MonitorInfoModel
    {
        private PictureSettingsModel _pictureSettings;

        public ACMMonitorInfoModel()
        {
            // ModelName and ModelNumber are read from the video-wall adapter at construction time,
            // or come back as empty and 0 while the status is NotConnected.
            PictureSettingsObj = new ACMPictureSettingsModel(ModelName, ModelNumber);
            FineTuneObj = new ACMFineTune();
            MonitorType = MonitorTypeEnum.ACM;
        }

        /// <summary>
        /// Returns false without calibrating when the monitor is not connected or no calibrator is
        /// found. Otherwise the chosen strategy is kept in Calibration and run with the calibrator
        /// ID that ValidateHardware returned.
        /// </summary>
        public override bool Calibrate()
        {
            int calibratorID = 0;
            if (ValidateHardware(out calibratorID))
            {
                switch (CalibrationObj.CalibratingType)
                {
                    case CalibrationType.DICOM:
                        Calibration = new DICOMCalibration();
                        break;
                    case CalibrationType.Gamma:
                        // With uniformity off, a gamma curve and emulated white balance, emulation
                        // runs first; its return value is not used, and gamma calibration runs
                        // afterwards in every case.
                        if (PictureSettingsObj.UniformitySelection == UniformityOption.NotUse && PictureSettingsObj.GammaSelection == GammaOption.GammaCurve && PictureSettingsObj.WBSelection == WhiteBalanceOption.Emulation)
                        {
                            Emulate(calibratorID);
                        }

                        Calibration = new GammaCalibration();


                        break;
                    case CalibrationType.LocalUniformity:
                        Calibration = new LocalUniformity();
                        break;
                    case CalibrationType.WhiteBalance:
                        Calibration = new ACMWhiteBalance();
                        break;
                    case CalibrationType.Emulation:
                        // Emulation returns its own result here instead of setting Calibration and
                        // reaching the shared RunCalibration call below.
                        return Emulate(calibratorID);
                    case CalibrationType.MGAAlgorithm:
                        Calibration = new MGACalibration();
                        break;
                }


                return Calibration.RunCalibration(this, calibratorID);
            }
            else
                return false;
        }

        public override string SeriesName
        {
            get
            {
                return "ACM";
            }
        }

        protected override bool EmulateMe(int calibratorID)
        {
            // EmulateMe is reached only from Emulate after a successful measurement. The emulation
            // luminance and colour-temperature targets are loaded before the check so that the
            // white-balance run in the else branch uses them.
            PictureSettingsObj.TargetLuminance = (int)CalibrationMethods.EmulationVal_LuminanceTarget;
            PictureSettingsObj.TargetColorTemperature = CalibrationMethods.EmulationVal_ColorTemperatureTarget;
            if (this != null && PictureSettingsObj.UniformitySelection == UniformityOption.NotUse && PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
            {
                return true;
            }
            else
            {
                Calibration = new ACMWhiteBalance();
                return Calibration.RunCalibration(this, calibratorID);
            }
        }

        public override bool Measure(int deviceNum)
        {
            // A new ACM luminance helper is created on each call and kept in MaxLuminanceCal; its
            // result is returned unchanged.
            MaxLuminanceCal = new MaxLuminanceACM();
            return MaxLuminanceCal.GetMaxLuminance(this, deviceNum);
        }

        /// <summary>
        /// Stores the value in this class's own backing field, so for ACM monitors the base class's
        /// picture-settings field stays unset.
        /// </summary>
        [XmlIgnore]
        public override PictureSettingsModel PictureSettingsObj
        {
            get { return _pictureSettings; }
            set
            {
                _pictureSettings = value;
                OnPropertyChanged("PictureSettingsObj");
            }
        }
    }
}
