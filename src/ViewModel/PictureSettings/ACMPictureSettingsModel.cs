#region Using Directives
using DorveTra.Common;
using DorveTra.ViewModel.Monitors;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace DorveTra.ViewModel.PictureSettings
{
    /// <summary>
    /// Picture setting limits for ACM monitors. Most ranges are fixed constants; only the model
    /// checks made once in the constructor (OMD, UD55C, OH85F) change what the properties return.
    /// </summary>
    [Serializable]
    public class ACMPictureSettingsModel : PictureSettingsModel
    {
        #region Constants -DICOM 
        /// <summary>
        /// Constant for 2.2
        /// </summary>
        private const double TWO_POINT_TWO = 2.2;

        /// <summary>
        /// Constant for 80
        /// </summary>
        private const int EIGHTY = 80;

        /// <summary>
        /// Constant for 78
        /// </summary>
        private const int UD55C_B_MODEL = 78;

        /// <summary>
        /// Constant for 98
        /// </summary>
        private const int OH85F_MODEL = 98;
        /// <summary>
        /// Constant for 0
        /// </summary>
        private const int ZERO = 0;

        /// <summary>
        /// Constant for 100
        /// </summary>
        private const int HUNDRED = 100;

        /// <summary>
        /// Constant for 512
        /// </summary>
        private const int FIVE_ONE_TWO = 512;

        /// <summary>
        /// Constant for 50
        /// </summary>
        private const int FIFTY = 50;

        /// <summary>
        /// Constant for 6500
        /// </summary>
        private const int SIXTY_FIVE_HUNDRED = 6500;

        /// <summary>
        /// Constant for 2800
        /// </summary>
        private const int MIN_COLOR_TEMP = 2800;

        /// <summary>
        /// Constant for 15000
        /// </summary>
        private const int MAX_COLOR_TEMP = 15000;

        /// <summary>
        /// Constant for 2500
        /// </summary>
        private const int MAX_OMD_LUMNINANCE = 2500;

        /// <summary>
        /// Constant for 1500
        /// </summary>
        private const int MAX_LUMNINANCE = 1500;

        /// <summary>
        /// Constant for 1.8
        /// </summary>
        private const double MIN_AUTO = 1.8;

        /// <summary>
        /// Constant for 2.7
        /// </summary>
        private const double MAX_AUTO = 2.7;

        /// <summary>
        /// Constant for 0.1
        /// </summary>
        private const double AUTO_CALIB_STEPS = 0.1;

        /// <summary>
        /// Constant for .2614
        /// </summary>
        private const double MIN_AUTO_X = 0.2614;

        /// <summary>
        /// Constant for .4481f
        /// </summary>
        private const double MAX_AUTO_X = 0.4481;

        /// <summary>
        /// Constant for .2702f
        /// </summary>
        private const double MIN_AUTO_Y = 0.2702;

        /// <summary>
        /// Constant for .4087f
        /// </summary>
        private const double MAX_AUTO_Y = 0.4087;

        /// <summary>
        /// Constant for .0001
        /// </summary>
        private const double AUTOCALIB_XY_STEP = 0.0001;

        /// <summary>
        /// Constant for 32
        /// </summary>
        private const int GAMMA_STEP_FREQ = 32;

        /// <summary>
        /// Constant for 64
        /// </summary>
        private const int MIN_GAMMA_STEP = 64;

        /// <summary>
        /// Constant for 128
        /// </summary>
        private const int MAX_GAMMA_STEP = 128;

        /// <summary>
        /// Constant for B Color Temperature
        /// </summary>
        private const int B_STANDARD_CT = 4874;

        /// <summary>
        /// Constant for C Color Temperature
        /// </summary>
        private const int C_STANDARD_CT = 6774;

        /// <summary>
        /// Constant for D50 Color Temperature
        /// </summary>
        private const int D50_STANDARD_CT = 5003;

        /// <summary>
        /// Constant for D55 Color Temperature
        /// </summary>
        private const int D55_STANDARD_CT = 5503;

        /// <summary>
        /// Constant for D65 Color Temperature
        /// </summary>
        private const int D65_STANDARD_CT = 6504;

        /// <summary>
        /// Constant for D75 Color Temperature
        /// </summary>
        private const int D75_STANDARD_CT = 7504;

        /// <summary>
        /// Constant for E Color Temperature
        /// </summary>
        private const int E_STANDARD_CT = 5454;

        /// <summary>
        /// Constant for F1 Color Temperature
        /// </summary>
        private const int F1_STANDARD_CT = 6430;

        /// <summary>
        /// Constant for F2 Color Temperature
        /// </summary>
        private const int F2_STANDARD_CT = 4230;

        /// <summary>
        /// Constant for F5 Color Temperature
        /// </summary>
        private const int F5_STANDARD_CT = 6350;

        /// <summary>
        /// Constant for F6 Color Temperature
        /// </summary>
        private const int F6_STANDARD_CT = 4150;

        /// <summary>
        /// Constant for 10000 Target Color Temperature
        /// </summary>
        private const int TEN_THOUSAND = 10000;

        #endregion

        #region Feilds

        /// <summary>
        /// To Check OMD Model
        /// </summary>
        private readonly bool IsOMDModel;

        /// <summary>
        /// To Check UD55C Model
        /// </summary>
        private readonly bool IsUD55CModel;

        /// <summary>
        /// To Check OH85F Model
        /// </summary>
        public readonly bool IsOHFModel;

        /// <summary>
        /// Manual calibration red gain range
        /// </summary>
        private double _minmcR = ZERO;
        /// <summary>
        /// Manual RGB gains run from 0 to 512 here, unlike the signed -128..127 range of the
        /// non-ACM model.
        /// </summary>
        private double _maxmcR = FIVE_ONE_TWO;

        /// <summary>
        /// Manual calibration green gain range
        /// </summary>
        private double _minmcG = ZERO;
        private double _maxmcG = FIVE_ONE_TWO;

        /// <summary>
        /// Manual calibration blue gain range
        /// </summary>
        private double _minmcB = ZERO;
        private double _maxmcB = FIVE_ONE_TWO;

        /// <summary>
        /// Backlight range
        /// </summary>
        private double _minBacklight = ZERO;
        private double _maxBacklight = HUNDRED;

        /// <summary>
        /// Digital contrast range
        /// </summary>
        private double _minContrast = ZERO;
        /// <summary>
        /// Both contrast bounds start at zero; IsDigitalContrastEnabled always returns false in
        /// this class, so the range is not used to size a control.
        /// </summary>
        private double _maxContrast = ZERO;

        /// <summary>
        /// Brightness range
        /// </summary>
        private double _minBrightness = ZERO;
        private double _maxBrightness = HUNDRED;

        #endregion
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ACMPictureSettingsModel(string modelName, int nModelNumber)
        {
            // Gamma for R, G and B starts at 2.2, which lies inside the auto calibration range
            // 1.8..2.7.
            RValue = TWO_POINT_TWO;
            BValue = TWO_POINT_TWO;
            GValue = TWO_POINT_TWO;
            // Target colour temperature starts at 10000 K, inside the 2800..15000 K range this
            // class reports.
            TargetColorTemperature = TEN_THOUSAND;

            // The OMD check is done only for model number 80; any other number leaves IsOMDModel
            // false whatever the name is.
            if (nModelNumber == EIGHTY)
            {
                // Names are matched ordinally and ignoring case, so "om55d" also counts. Names
                // that differ in any other way, such as an extra suffix, do not match.
                if (string.Compare(modelName, "OM46D", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(modelName, "OM55D", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(modelName, "OM75D", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    IsOMDModel = true;
                }
                else if (string.Compare(modelName, "OM46DK", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(modelName, "OM55DK", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(modelName, "OM75Dk", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    IsOMDModel = true;
                }
                else
                {
                    IsOMDModel = false;
                }
            }
            else
            {
                IsOMDModel = false;
            }
            // IsOHFModel has no else branch and stays at its default of false for any other model
            // number.
            if (nModelNumber == OH85F_MODEL)
            {
                IsOHFModel = true;
            }

            // A UD55C model (number 78) turns off the DICOM curve option.
            if (nModelNumber == UD55C_B_MODEL)
            {
                IsUD55CModel = true;
            }
            else
            {
                IsUD55CModel = false;
            }

            // ACM models always start with the C4 gamma correction set to GAMMA_CORRECTION_TWO.
            // This is not read from the monitor.
            gammaCorrectionC4Setting = GammaCorrectionC4Setting.GAMMA_CORRECTION_TWO;

        }

        #endregion

        #region Properties

        /// <summary>
        /// Min Luminance value for ACM as well as NON ACM
        /// </summary>
        public override int MinLuminance
        {
            get
            {
                return FIFTY;
            }
        }

        /// <summary>
        /// Max Luminance value for ACM as well as NON ACM
        /// </summary>
        public override int MaxLuminance
        {
            get
            {
                // OMD and OH85F monitors allow up to 2500 nits; every other ACM model is capped at
                // 1500. The minimum stays 50 for all of them.
                if (IsOMDModel || IsOHFModel)
                {
                    return MAX_OMD_LUMNINANCE;
                }
                else
                    return MAX_LUMNINANCE;
            }
        }

        /// <summary>
        /// Min Color Temp value for ACM as well as NON ACM
        /// </summary>
        public override int MinColorTemperature
        {
            get { return MIN_COLOR_TEMP; }
        }

        /// <summary>
        /// Max Color Temp val3e for ACM as well as NON ACM
        /// </summary>
        public override int MaxColorTemperature
        {
            get { return MAX_COLOR_TEMP; }
        }

        /// <summary>
        /// Min Red gain value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationR
        {
            get { return MIN_AUTO; }
        }

        /// <summary>
        /// Max Red gain value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationR
        {
            get { return MAX_AUTO; }
        }

        /// <summary>
        /// Min green gain value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationG
        {
            get { return MIN_AUTO; }
        }

        /// <summary>
        /// Max Green gain value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationG
        {
            get { return MAX_AUTO; }
        }

        /// <summary>
        /// Min Blue gain value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationB
        {
            get { return MIN_AUTO; }
        }

        /// <summary>
        /// Max Blue gain value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationB
        {
            get { return MAX_AUTO; }
        }

        /// <summary>
        /// RGB Step value for auto calibration for ACM
        /// </summary>
        public override double AutoCalibrationRGBSteps
        {
            // Step 0.1 over 1.8..2.7 gives 10 selectable gamma values (1.8, 1.9, ... 2.7).
            get { return AUTO_CALIB_STEPS; }
        }

        /// <summary>
        /// Min X Value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationX
        {
            get { return MIN_AUTO_X; }
        }

        /// <summary>
        /// Max X value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationX
        {
            get { return MAX_AUTO_X; }
        }

        /// <summary>
        /// Min Y value for auto calibration for ACM
        /// </summary>
        public override double MinAutoCalibrationY
        {
            get { return MIN_AUTO_Y; }
        }

        /// <summary>
        /// MAx Y value for auto calibration for ACM
        /// </summary>
        public override double MaxAutoCalibrationY
        {
            get { return MAX_AUTO_Y; }
        }

        /// <summary>
        /// XY step value for auto calibration for ACM
        /// </summary>
        public override double AutoCalibrationXYSteps
        {
            // Step 0.0001 over x 0.2614..0.4481 gives 1867 steps; the wider x/y window here lets
            // ACM models reach warmer white points than the non-ACM ones.
            get { return AUTOCALIB_XY_STEP; }
        }

        /// <summary>
        /// Min R gain value for manual calibration for ACM
        /// </summary>
        public override double MinManualCalibrationR
        {
            get { return _minmcR; }
            set { _minmcR = value; }
        }

        /// <summary>
        /// Max Red gain value for manual calibration for ACM
        /// </summary>
        public override double MaxManualCalibrationR
        {
            get { return _maxmcR; }
            set { _maxmcR = value; }
        }

        /// <summary>
        /// Min Green gain for manual calibration for ACM
        /// </summary>
        public override double MinManualCalibrationG
        {
            get { return _minmcG; }
            set { _minmcG = value; }
        }


        /// <summary>
        ///  Max Green gain for manual calibration for ACM
        /// </summary>
        public override double MaxManualCalibrationG
        {
            get { return _maxmcG; }
            set { _maxmcG = value; }
        }

        /// <summary>
        /// Min Blue gain value for manual calibration for ACM
        /// </summary>
        public override double MinManualCalibrationB
        {
            get { return _minmcB; }
            set { _minmcB = value; }
        }


        /// <summary>
        /// Max Blue gain value for manual calibration for ACM
        /// </summary>
        public override double MaxManualCalibrationB
        {
            get { return _maxmcB; }
            set { _maxmcB = value; }
        }


        /// <summary>
        /// RGB Steps for manual calibration  for ACM
        /// </summary>
        public override double ManualCalibrationRGBSteps
        {
            // Manual gains move in whole units.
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

        #region Methods

        /// <summary>
        /// Indicates whether contrast is enabled
        /// </summary>
        public override bool IsDigitalContrastEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Min Digital Contrast value for ACM as well as NON ACM
        /// </summary>
        public override double MinDigitalContrast
        {
            get { return _minContrast; }
            set { _minContrast = value; }
        }

        /// <summary>
        /// Max Digital Contrast value for ACM as well as NON ACM
        /// </summary>
        public override double MaxDigitalContrast
        {
            get { return _maxContrast; }
            set { _maxContrast = value; }
        }


        /// <summary>
        /// Indicates whether brightness is enabled or not
        /// </summary>
        public override bool IsBrightnessEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Min Brightness value for ACM as well as NON ACM
        /// </summary>
        public override double MinBrightness
        {
            get { return _minBrightness; }
            set { _minBrightness = value; }
        }



        /// <summary>
        /// Max Brightness value for ACM as well as NON ACM
        /// </summary>
        public override double MaxBrightness
        {
            get { return _maxBrightness; }
            set { _maxBrightness = value; }
        }

        /// <summary>
        /// IsDICOMCurveEnabled
        /// </summary>
        public override bool IsDICOMCurveEnabled
        {
            get
            {
                if (IsUD55CModel)
                {
                    return false;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Is uniformity use enaled
        /// </summary>
        public override bool IsUniformityUseEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Method to retrieve ManualCalibrationRGBOffstStep
        /// </summary>
        public override double ManualCalibrationRGBOffsetSteps
        {
            get { return 1; }
        }

        /// <summary>
        /// Method to retrieve Gamma Options for ACM
        /// </summary>
        public override List<int> GammaCurveSteps
        {
            get
            {
                // The order is 128, 64, 32. Callers that rely on position will see the largest
                // step first.
                return new List<int> { MAX_GAMMA_STEP, MIN_GAMMA_STEP, GAMMA_STEP_FREQ };
            }
        }

        /// <summary>
        /// Method to retrive GammaOptions for ACM
        /// </summary>
        /// <returns></returns>
        public override List<int> DICOMCurveSteps
        {
            get
            {
                // DICOM offers only the 128 and 64 steps, without the 32 used for gamma.
                return new List<int> { MAX_GAMMA_STEP, MIN_GAMMA_STEP };
            }
        }
        /// <summary>
        /// sRGB enabled
        /// </summary>
        public override bool IsSRGBEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// SMPT E enabled
        /// </summary>
        public override bool IsSMPTEEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// EBU enabled
        /// </summary>
        public override bool IsEBUEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// More Button Enabled
        /// </summary>
        public override bool IsMoreButtonEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Method to get Std Il;;luminants
        /// </summary>
        public override List<string> CIEStdIlluminants
        {
            get
            {
                // This reads global monitor selection state. The result depends on what is
                // selected at the moment of the call and is not fixed per instance.
                var monitorColletion = LFDSettingsModel.Current.MonitorCollection.Where(m => m.IsMonitorSelected);
                // With zero or one monitor selected the full illuminant list is returned, even
                // when that monitor is not ACM.
                if (monitorColletion.Count() > 1)
                {
                    // In a mixed selection the list is cut down to the five illuminants that
                    // non-ACM monitors also support, so every selected monitor can apply the
                    // chosen one.
                    if (monitorColletion.Where(m => m is ACMMonitorInfoModel).Count() ==
                        monitorColletion.Count())
                    {
                        // The entries after USER_DEFINED follow the same order as
                        // StdColorTemperatures, so index i+1 here maps to index i there.
                        return new List<string>
                    {
                        StringConstants.USER_DEFINED, "B", "C", "D50", "D55", "D65", "D75",
                        "E", "F1", "F2", "F5", "F6"
                    };
                    }
                    else
                    {
                        return new List<string>
                    {
                        StringConstants.USER_DEFINED, "C", "D65", "D75", "F1" ,"F5"
                    };
                    }
                }
                else
                {
                    return new List<string>
                    {
                        StringConstants.USER_DEFINED, "B", "C", "D50", "D55", "D65", "D75",
                        "E", "F1", "F2", "F5", "F6"
                    };
                }
            }
        }

        /// <summary>
        /// Method to get List of Std  color temperatures
        /// </summary>
        public override List<int> StdColorTemperatures
        {
            get
            {
                // The order must match the names in CIEStdIlluminants after USER_DEFINED (B, C,
                // D50, ... F6). Reordering either list without the other pairs names with the
                // wrong temperatures.
                return new List<int> { B_STANDARD_CT, C_STANDARD_CT, D50_STANDARD_CT, D55_STANDARD_CT,
                            D65_STANDARD_CT, D75_STANDARD_CT,E_STANDARD_CT, F1_STANDARD_CT, F2_STANDARD_CT,
                            F5_STANDARD_CT,F6_STANDARD_CT};
            }
        }

        /// <summary>
        /// RGB Gamma Enabled
        /// </summary>
        public override bool IsRGBGammaEnabled
        {
            get { return true; }
        }
        #endregion
    }
    #endregion
}
