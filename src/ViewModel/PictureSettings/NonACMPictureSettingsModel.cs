#region Using Directives
using DorveTra.Common;
using System;
using System.Collections.Generic;
using VideoWallUtilityCLIWrapper;
#endregion

namespace DorveTra.ViewModel.PictureSettings
{
    /// <summary>
    /// Picture setting limits for non-ACM monitors on a video wall. Gain, contrast and brightness
    /// ranges are read live from the monitor when it is reachable; the stored fields are the
    /// fallback.
    /// </summary>
    [Serializable]
    public class NonACMPictureSettingsModel : PictureSettingsModel
    {
        #region Constants -DICOM 

        /// <summary>
        /// Constant for 10
        /// </summary>
        private const int GAMMA_TEN_OPTION = 10;

        /// <summary>
        /// Constant for 10000 Target Color Temperature
        /// </summary>
        private const int TARGET_CT = 10000;

        /// <summary>
        /// Min Luminance
        /// </summary>
        private const int MIN_LUMINANCE = 100;
        /// <summary>
        /// Max Luminance
        /// </summary>
        private const int MAX_LUMINANCE = 700;

        /// <summary>
        /// Constant for 6000
        /// </summary>
        private const int MIN_COLORTEMP = 6000;

        /// <summary>
        /// Constant for 15000
        /// </summary>
        private const int MAX_COLORTEMP = 15000;

        /// <summary>
        /// Constant for .0001
        /// </summary>
        private const double AUTOCALIB_XY_STEP = 0.0001;

        /// <summary>
        /// Constant for .2614
        /// </summary>
        private const double MIN_AUTOCALIB_X = 0.2614;

        /// <summary>
        /// Constant for .3217f
        /// </summary>
        private const double MAX_AUTOCALIB_X = 0.3217;

        /// <summary>
        /// Constant for .2702f
        /// </summary>
        private const double MIN_AUTOCALIB_Y = 0.2702;

        /// <summary>
        /// Constant for .3378f
        /// </summary>
        private const double MAX_AUTOCALIB_Y = 0.3378;

        /// <summary>
        /// Constant for C Color Temperature
        /// </summary>
        private const int C_STANDARD_CT = 6774;

        /// <summary>
        /// Constant for D65 Color Temperature
        /// </summary>
        private const int D65_STANDARD_CT = 6504;

        /// <summary>
        /// Constant for D75 Color Temperature
        /// </summary>
        private const int D75_STANDARD_CT = 7504;

        /// <summary>
        /// Constant for F1 Color Temperature
        /// </summary>
        private const int F1_STANDARD_CT = 6430;

        /// <summary>
        /// Constant for F5 Color Temperature
        /// </summary>
        private const int F5_STANDARD_CT = 6350;

        /// <summary>
        /// Constant for 98
        /// </summary>
        private const int OH85F_MODEL = 98;

        /// <summary>
        /// Constant for 2500
        /// </summary>
        private const int MAX_OH85F_LUMNINANCE = 2500;

        #endregion
        #region Declarations

        /// <summary>Video wall monitor index</summary>
        /// <value>
        /// The video wall index.
        /// </value>
        private readonly int _vwMonitorIndex;

        /// <summary>Video wall utility</summary>
        /// <value>
        /// The video wall utility.
        /// </value>
        private readonly CVideoWallUtility _vwUtility = CVideoWallUtility.GetInstance();

        /// <summary>
        /// True only when the constructor that takes a video wall index reads model number 98. The
        /// parameterless constructor leaves it false.
        /// </summary>
        public readonly bool isOH85FModel;
        #endregion


        #region Declarations

        /// <summary>
        /// Gamma Options
        /// </summary>
        private List<int> gammaOptions = new List<int>();

        /// <summary>
        /// Manual calibration red gain range
        /// </summary>
        private double _minmcR = -128;
        /// <summary>
        /// Signed gain offsets -128..127 fit a signed byte, unlike the 0..512 gains of ACM models.
        /// </summary>
        private double _maxmcR = 127;

        /// <summary>
        /// Manual calibration green gain range
        /// </summary>
        private double _minmcG = -128;
        private double _maxmcG = 127;

        /// <summary>
        /// Manual calibration blue gain range
        /// </summary>
        private double _minmcB = -128;
        private double _maxmcB = 127;

        /// <summary>
        /// Backlight range
        /// </summary>
        private double _minBacklight = 0;
        private double _maxBacklight = 100;

        /// <summary>
        /// Digital contrast range
        /// </summary>
        private double _minContrast = 0;
        private double _maxContrast = 255;

        /// <summary>
        /// Brightness range
        /// </summary>
        private double _minBrightness = 0;
        private double _maxBrightness = 255;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public NonACMPictureSettingsModel()
        {
            // Gains start at 0, meaning no offset within the signed range.
            RValue = 0;
            GValue = 0;
            BValue = 0;
            TargetColorTemperature = TARGET_CT;
            _vwMonitorIndex = 0;
            // Only the parameterless constructor sets gamma to NotUse. It does not query a
            // monitor, so gammaOptions stays empty.
            GammaSelection = GammaOption.NotUse;
        }

        public NonACMPictureSettingsModel(int vwIndex)
        {
            // The field initializers already give these values. They are set again here, so the
            // two constructors must be kept in step when a default changes.
            _vwUtility = CVideoWallUtility.GetInstance();
            gammaOptions = new List<int>();
            _minmcR = -128;
            _maxmcR = 127;
            _minmcG = -128;
            _maxmcG = 127;
            _minmcB = -128;
            _maxmcB = 127;
            _minBacklight = 0;
            _maxBacklight = 100;
            _minContrast = 0;
            _maxContrast = 255;
            _minBrightness = 0;
            _maxBrightness = 255;

            RValue = 0;
            GValue = 0;
            BValue = 0;
            TargetColorTemperature = TARGET_CT;
            _vwMonitorIndex = vwIndex;
            CVideoWallUtility l_VideoWallUtility = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
            bool bIsLocked = false; int nModelNumber = 0;
            int gammaCorrectionC4Value = 0, gammaCorrectionValue = 0;
            // This queries the monitor at _vwMonitorIndex. The lock flag and model number returned
            // here are not used; the model is read again below.
            l_VideoWallUtility.GetC4CmdData(_vwMonitorIndex, ref bIsLocked, ref nModelNumber, ref gammaCorrectionC4Value, ref gammaCorrectionValue);
            gammaCorrectionC4Setting =(GammaCorrectionC4Setting)gammaCorrectionC4Value;
            // The gamma 10 option is offered only when the monitor reports C4 setting
            // GAMMA_CORRECTION_TWO. Otherwise GammaCurveSteps is an empty list.
            if (gammaCorrectionC4Setting == GammaCorrectionC4Setting.GAMMA_CORRECTION_TWO)
            {
                gammaOptions = new List<int> { GAMMA_TEN_OPTION };
            }
            else
            {
                gammaOptions = new List<int> { };
            }
            int l_modelNumber = l_VideoWallUtility.GetModelNumber(vwIndex);
            // OH85F raises the maximum luminance from 700 to 2500.
            if (l_modelNumber == OH85F_MODEL)
            {
                isOH85FModel = true;
            }
        }
        #endregion
        #region Properties

        public override List<int> GammaCurveSteps
        {
            get { return gammaOptions; }
        }

        /// <summary>
        /// Min Luminance value for ACM as well as NON ACM
        /// </summary>
        public override int MinLuminance
        {
            get { return MIN_LUMINANCE; }
        }

        /// <summary>
        /// Max Luminance value for ACM as well as NON ACM
        /// </summary>
        public override int MaxLuminance
        {
            get
            {
                if (isOH85FModel)
                {
                    return MAX_OH85F_LUMNINANCE;
                }
                else
                    return MAX_LUMINANCE;
            }
        }

        /// <summary>
        /// Min Color Temp value for ACM as well as NON ACM
        /// </summary>
        public override int MinColorTemperature
        {
            get { return MIN_COLORTEMP; }
        }

        /// <summary>
        /// Max Color Temp value for ACM as well as NON ACM
        /// </summary>
        public override int MaxColorTemperature
        {
            get { return MAX_COLORTEMP; }
        }

        /// <summary>
        /// Min Red gain value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationR
        {
            // All auto calibration gain bounds are 0, so the non-ACM models have no auto RGB gain
            // range.
            get { return 0; }
        }

        /// <summary>
        /// Max Red gain value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationR
        {
            get { return 0; }
        }

        /// <summary>
        /// Min green gain value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationG
        {
            get { return 0; }
        }

        /// <summary>
        /// Max Green gain value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationG
        {
            get { return 0; }
        }

        /// <summary>
        /// Min Blue gain value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationB
        {
            get { return 0; }
        }

        /// <summary>
        /// Max Blue gain value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationB
        {
            get { return 0; }
        }

        /// <summary>
        /// Min X Value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationX
        {
            get { return MIN_AUTOCALIB_X; }
        }

        /// <summary>
        /// Max X value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationX
        {
            // The x/y window is narrower than on ACM models (max x 0.3217 against 0.4481).
            get { return MAX_AUTOCALIB_X; }
        }

        /// <summary>
        /// Min Y value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationY
        {
            get { return MIN_AUTOCALIB_Y; }
        }

        /// <summary>
        /// MAx Y value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationY
        {
            get { return MAX_AUTOCALIB_Y; }
        }

        /// <summary>
        /// XY step value for auto calibration for ACM
        /// </summary>
        public override double AutoCalibrationXYSteps
        {
            get { return AUTOCALIB_XY_STEP; }
        }

        /// <summary>
        /// Min R gain value for manual calibration for ACM
        /// </summary>
        public override double MinManualCalibrationR
        {
            get
            {
                // Both out values start from the stored minimum. If the monitor is not queried,
                // the stored minimum is returned.
                int nMin = (int)_minmcR, nMax = (int)_minmcR;

                // The range is read from the monitor only when the wall exists, the monitor is
                // verified and it is powered on. Otherwise the stored value is used.
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetRedGainRange(_vwMonitorIndex, ref nMin, ref nMax);
                }

                // The stored value is passed through an int cast, so a fractional stored bound
                // loses its fraction.
                return nMin;
            }
            set { _minmcR = value; }
        }

        /// <summary>
        /// Max Red gain value for manual calibration for ACM
        /// </summary>
        public override double MaxManualCalibrationR
        {
            get
            {
                int nMin = (int)_maxmcR, nMax = (int)_maxmcR;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetRedGainRange(_vwMonitorIndex, ref nMin, ref nMax);
                    // A reported maximum of 0 is taken to mean no usable range, and the stored
                    // maximum (127) is used instead. The min getters have no such check, since 0
                    // is a valid minimum.
                    if (nMax == 0)
                    {
                        nMax = (int)_maxmcR;
                    }
                }

                return nMax;
            }
            set { _maxmcR = value; }
        }

        /// <summary>
        /// Min Green gain for manual calibration for ACM
        /// </summary>
        public override double MinManualCalibrationG
        {
            get
            {
                int nMin = (int)_minmcG, nMax = (int)_minmcG;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetGreenGainRange(_vwMonitorIndex, ref nMin, ref nMax);
                }

                return nMin;
            }
            set { _minmcG = value; }
        }


        /// <summary>
        ///  Max Green gain for manual calibration for ACM
        /// </summary>
        public override double MaxManualCalibrationG
        {
            get
            {
                int nMin = (int)_maxmcG, nMax = (int)_maxmcG;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetGreenGainRange(_vwMonitorIndex, ref nMin, ref nMax);
                    if (nMax == 0)
                    {
                        nMax = (int)_maxmcG;
                    }
                }

                return nMax; ;
            }
            set { _maxmcG = value; }
        }

        /// <summary>
        /// Min Blue gain value for manual calibration for ACM
        /// </summary>
        public override double MinManualCalibrationB
        {
            get
            {
                int nMin = (int)_minmcB, nMax = (int)_minmcB;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetBlueGainRange(_vwMonitorIndex, ref nMin, ref nMax);
                }

                return nMin;
            }
            set { _minmcB = value; }
        }


        /// <summary>
        /// Max Blue gain value for manual calibration for ACM
        /// </summary>
        public override double MaxManualCalibrationB
        {
            get
            {
                int nMin = (int)_maxmcB, nMax = (int)_maxmcB;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetBlueGainRange(_vwMonitorIndex, ref nMin, ref nMax);
                    if (nMax == 0)
                    {
                        nMax = (int)_maxmcB;
                    }
                }

                return nMax;
            }
            set { _maxmcB = value; }
        }


        /// <summary>
        /// RGB Steps for manual calibration  for ACM
        /// </summary>
        public override double ManualCalibrationRGBSteps
        {
            get { return 1; }
        }

        /// <summary>
        /// Min Backlight value for ACM as well as NON ACM
        /// </summary>
        public override double MinBackLight
        {
            get { return _minBacklight; }
            set { _minBacklight = value; }
        }


        /// <summary>
        /// Max Backlight value for ACM as well as NON ACM
        /// </summary>
        public override double MaxBackLight
        {
            get { return _maxBacklight; }
            set { _maxBacklight = value; }
        }


        /// <summary>
        /// Indicates whether contrast is enabled
        /// </summary>
        public override bool IsDigitalContrastEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Min Digital Contrast value for ACM as well as NON ACM
        /// </summary>
        public override double MinDigitalContrast
        {
            get
            {
                int nMin = (int)_minContrast, nMax = (int)_minContrast;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetContrastRange(_vwMonitorIndex, ref nMin, ref nMax);
                }

                return nMin;
            }
            set { _minContrast = value; }
        }


        /// <summary>
        /// Max Digital Contrast value for ACM as well as NON ACM
        /// </summary>
        public override double MaxDigitalContrast
        {
            get
            {
                int nMin = (int)_maxContrast, nMax = (int)_maxContrast;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    // Unlike the gain and brightness max getters, a reported maximum of 0 is
                    // returned as it is here.
                    _vwUtility.GetContrastRange(_vwMonitorIndex, ref nMin, ref nMax);
                }

                return nMax;
            }
            set { _maxContrast = value; }
        }


        /// <summary>
        /// Indicates whether brightness is enabled or not
        /// </summary>
        public override bool IsBrightnessEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Min Brightness value for ACM as well as NON ACM
        /// </summary>
        public override double MinBrightness
        {
            get
            {
                int nMin = (int)_minBrightness, nMax = (int)_minBrightness;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetBrightnessRange(_vwMonitorIndex, ref nMin, ref nMax);
                }

                return nMin;
            }
            set { _minBrightness = value; }
        }



        /// <summary>
        /// Max Brightness value for ACM as well as NON ACM
        /// </summary>
        public override double MaxBrightness
        {
            get
            {
                int nMin = (int)_maxBrightness, nMax = (int)_maxBrightness;
                if (_vwUtility.IsVideoWallCreated() && _vwUtility.IsMonitorVerified(_vwMonitorIndex) &&
                    _vwUtility.GetPowerStatus(_vwMonitorIndex))
                {
                    _vwUtility.GetBrightnessRange(_vwMonitorIndex, ref nMin, ref nMax);
                    // A reported maximum of 0 falls back to the stored maximum of 255.
                    if (nMax == 0)
                    {
                        nMax = (int)_maxBrightness;
                    }
                }

                return nMax;
            }
            set { _maxBrightness = value; }
        }

        /// <summary>
        /// sRGB enabled
        /// </summary>
        public override bool IsSRGBEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// SMPT E enabled
        /// </summary>
        public override bool IsSMPTEEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// EBU enabled
        /// </summary>
        public override bool IsEBUEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// More Button Enabled
        /// </summary>
        public override bool IsMoreButtonEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Method to get Std Il;;luminants
        /// </summary>
        public override List<string> CIEStdIlluminants
        {
            get
            {
                // Must stay in the same order as StdColorTemperatures (C, D65, D75, F1, F5) after
                // USER_DEFINED.
                return new List<string>
                {
                    StringConstants.USER_DEFINED, "C", "D65", "D75", "F1" ,"F5"
                };
            }
        }

        /// <summary>
        /// Method to get List of Std  color temperatures
        /// </summary>
        public override List<int> StdColorTemperatures
        {
            get
            {
                // Index i here pairs with name i+1 in CIEStdIlluminants.
                return new List<int> { C_STANDARD_CT, D65_STANDARD_CT, D75_STANDARD_CT, F1_STANDARD_CT, F5_STANDARD_CT };
            }
        }
        #endregion
    }
}
