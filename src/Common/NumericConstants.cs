/*
 * Holds shared numeric settings as static readonly fields. They cover scale factors, monitor row
 * and column limits, WP_ coefficient groups and two lookup tables. NON-ACM and ACM groups give
 * per-mode ranges for luminance, colour temperature, calibration, gamma, backlight, contrast and
 * brightness. Initializers run once, in textual order, when the class is first used. A field that
 * reads another field sees that field's assigned value only if it is declared above.
 */
using System.Collections.Generic;

namespace DorveTra.Common
{
    public static class NumericConstants
    {
        /// <summary>
        /// These are static readonly, not const, so they are read at runtime and are not baked into
        /// other assemblies at compile time.
        /// </summary>
        public static readonly int ONE = 1;
        public static readonly long BYTES_IN_1_MB = 1048576;//1024*1024
        /// <summary>
        /// ONE_THOUSAND, ONE_MILLION and ONE_BILLION are doubles, so dividing an int by them keeps
        /// the fraction. For example, 2500 / ONE_THOUSAND is 2.5, not 2.
        /// </summary>
        public static readonly double ONE_THOUSAND = 1000.0;
        public static readonly int FOUR_THOUSAND = 4000;
        public static readonly int TWENTY_FIVE_THOUSAND = 25000;
        public static readonly double ONE_MILLION = 1000000.0;
        public static readonly double ONE_BILLION = 1000000000.0;
        /// <summary>
        /// 15 * 15 = 225, so MAX_POSSIBLE_MONITOR_ID is 224 with zero-based ids. It uses literals,
        /// so changing MAX_POSSIBLE_ROWS or MAX_POSSIBLE_COLUMNS leaves it at 225.
        /// </summary>
        public static readonly int MAX_POSSIBLE_MONITORS = 15 * 15;
        public static readonly int MAX_POSSIBLE_MONITOR_ID = MAX_POSSIBLE_MONITORS - 1;
        public static readonly int MAX_POSSIBLE_ROWS = 15;
        public static readonly int MAX_POSSIBLE_COLUMNS = 15;
        /// <summary>
        /// Equals int.MinValue.
        /// </summary>
        public static readonly int FineTuneErrValue = -2147483648;
        public static readonly int NEW_CONNECTION_PROGRESS_BASESTEPS = 7;
        public static readonly int MONITOR_AREA_MIN_WIDTH = 250;
        /// <summary>
        /// Evaluates to 455.
        /// </summary>
        public static readonly int TAB_CTRL_MAX_WIDTH = 340 + 115;

        /// <summary>
        /// Each WP_ group holds the constants of one equation, tagged by its trailing comment with
        /// a region and a direction. X groups 1, 2, 4 and 5 and Y groups 1 to 3 have four constants
        /// each. Y group 4 has three, and there is no X group 3, so code reading them must match
        /// these counts.
        /// </summary>
        public static readonly double WP_X_EQ1_CONST1 =  -0.2661239;   //region 1 / horizontal 1
        public static readonly double WP_X_EQ1_CONST2 =  -0.234358;    //region 1 / horizontal 1
        public static readonly double WP_X_EQ1_CONST3 =  0.8776956;    //region 1 / horizontal 1
        public static readonly double WP_X_EQ1_CONST4 =  0.17991;      //region 1 / horizontal 1

        public static readonly double WP_X_EQ2_CONST1 =  -3.0258469;   //region 2 / horizontal 2
        public static readonly double WP_X_EQ2_CONST2 =  2.1070379;    //region 2 / horizontal 2
        public static readonly double WP_X_EQ2_CONST3 =  0.2226347;    //region 2 / horizontal 2
        public static readonly double WP_X_EQ2_CONST4 =  0.24039;      //region 2 / horizontal 2

        public static readonly double WP_Y_EQ1_CONST1 =  3.081758;     //region 1 / vertical 1
        public static readonly double WP_Y_EQ1_CONST2 =  -5.8733867;   //region 1 / vertical 1
        public static readonly double WP_Y_EQ1_CONST3 =                3.75112997;   //region 1 / vertical 1
        public static readonly double WP_Y_EQ1_CONST4 =  -0.37001483;  //region 1 / vertical 1

        public static readonly double WP_Y_EQ2_CONST1 =  -0.9549476;   //region 2 / vertical 1
        public static readonly double WP_Y_EQ2_CONST2 =  -1.37418593;  //region 2 / vertical 1
        public static readonly double WP_Y_EQ2_CONST3 =  2.09137015;   //region 2 / vertical 1
        public static readonly double WP_Y_EQ2_CONST4 =  -0.16748867;  //region 2 / vertical 1

        public static readonly double WP_Y_EQ3_CONST1 =  -1.1063814;   //region 2 / vertical 1
        public static readonly double WP_Y_EQ3_CONST2 =  -1.3481102;   //region 2 / vertical 1
        public static readonly double WP_Y_EQ3_CONST3 =  2.18555832;   //region 2 / vertical 1
        public static readonly double WP_Y_EQ3_CONST4 =  -0.20219683;  //region 2 / vertical 1

        public static readonly double WP_X_EQ4_CONST1 =  -4.607;       //region 2 / horizontal 3
        public static readonly double WP_X_EQ4_CONST2 =  2.9678;       //region 2 / horizontal 3
        public static readonly double WP_X_EQ4_CONST3 =  0.09911;      //region 2 / horizontal 3
        public static readonly double WP_X_EQ4_CONST4 =  0.244063;     //region 2 / horizontal 3

        public static readonly double WP_Y_EQ4_CONST1 =  -3.0;          //region 2 / vertical 1
        public static readonly double WP_Y_EQ4_CONST2 =  2.87;        //region 2 / vertical 1
        public static readonly double WP_Y_EQ4_CONST3 =  0.275;         //region 2 / vertical 1


        public static readonly double WP_X_EQ5_CONST1 =  -2.0064;       //region 2 / horizontal 4
        public static readonly double WP_X_EQ5_CONST2 =  1.9018;     //region 2 / horizontal 4
        public static readonly double WP_X_EQ5_CONST3 =  0.24748;    //region 2 / horizontal 4
        public static readonly double WP_X_EQ5_CONST4 =  0.23704;     //region 2 / horizontal 4

        /// <summary>
        /// A 31-row by three-column table. The first two columns rise row by row, and the third
        /// falls ever more steeply, reaching -116.45 in the last row.
        /// </summary>
        public static readonly double[,] ISOUV = new double[,] 
        
        { {0.18006,0.26352,-0.24341},
        {0.18066,0.26589,-0.25479},
        {0.18133,0.26846,-0.26876},
        {0.18208,0.27119,-0.28539},
        {0.18293,0.27407,-0.30470},
        {0.18388,0.27709,-0.32675},
        {0.18494,0.28021,-0.35156},
        {0.18611,0.28342,-0.37915},
        {0.18740,0.28668,-0.40955},
        {0.18880,0.28997,-0.44278},
        {0.19032,0.29326,-0.47888},
        {0.19462,0.30141,-0.58204},
        {0.19962,0.30921,-0.70471},
        {0.20525,0.31647,-0.84901},
        {0.21142,0.32312,-1.01820},
        {0.21807,0.32909,-1.21680},
        {0.22511,0.33439,-1.45120},
        {0.23247,0.33904,-1.72980},
        {0.24010,0.34308,-2.06370},
        {0.24702,0.34655,-2.46810},
        {0.25591,0.34951,-2.96410},
        {0.26400,0.35200,-3.58410},
        {0.27218,0.35407,-4.36330},
        {0.28039,0.35577,-5.37620},
        {0.28863,0.35714,-6.72620},
        {0.29685,0.35823,-8.59550},
        {0.30505,0.35907,-11.32400},
        {0.31320,0.35968,-15.62800},
        {0.32129,0.36011,-23.32500},
        {0.32931,0.36038,-40.77000},
        {0.33724,0.36051,-116.45000}};

        /// <summary>
        /// Has 31 entries, the same count as the rows of ISOUV, descending from 10000000 to 1667.
        /// Both tables must stay the same length if they are read at a shared index.
        /// </summary>
        public static readonly double[] ISOTEMP = new double[] {10000000, 100000, 50000, 33333, 25000, 20000, 16667, 14286, 12500, 11111, 10000, 8000, 6667, 5714, 5000, 4444, 4000, 3636, 3333, 3077, 2857, 2677, 2500, 2353, 2222, 2105, 2000, 1905, 1818, 1739, 1667}; 
         
        #region Common to both ends Calibration or EDID or Curve Optimization

        /// <summary>
        /// DEFAULT_LUMINANCE (500) lies inside both luminance ranges below. DEFAULT_TARGETCOLORTEMP
        /// (10000) lies inside both colour temperature ranges.
        /// </summary>
        public static readonly int DEFAULT_LUMINANCE = 500;
        public static readonly int DEFAULT_TARGETCOLORTEMP = 10000;

        #endregion

        #region NON-ACM

        public static readonly double NonACMMinLuminance = 100.0;
        public static readonly double NonACMMaxLuminance = 700.0;

        public static readonly double NonACMMinColorTemperature = 6000;
        public static readonly double NonACMMaxColorTemperature = 15000;

        /// <summary>
        /// Initializers run in textual order, so these six read NAN before its own initializer has
        /// run and get the default 0.0. They would stay 0.0 even if NAN's assigned value changed.
        /// </summary>
        public static readonly double NonACMMinAutoCalibrationR = NumericConstants.NAN;
        public static readonly double NonACMMaxAutoCalibrationR = NumericConstants.NAN;

        public static readonly double NonACMMinAutoCalibrationG = NumericConstants.NAN;
        public static readonly double NonACMMaxAutoCalibrationG = NumericConstants.NAN;

        public static readonly double NonACMMinAutoCalibrationB = NumericConstants.NAN;
        public static readonly double NonACMMaxAutoCalibrationB = NumericConstants.NAN;

        /// <summary>
        /// At NonACMAutoCalibrationXYSteps of 0.0001, the X range spans 602 steps and the Y range
        /// spans 675.
        /// </summary>
        public static readonly double NonACMMinAutoCalibrationX = 0.2614;
        public static readonly double NonACMMaxAutoCalibrationX = 0.3216;
        public static readonly double NonACMMinAutoCalibrationY = 0.2702;
        public static readonly double NonACMMaxAutoCalibrationY = 0.3377;

        /// <summary>
        /// NonACMGammaSteps and the only entry of NonACMGammaCurveSteps both equal
        /// NonACMMaxGammaStep, 128.
        /// </summary>
        public static readonly double NonACMMinGammaStep = 32.0;
        public static readonly double NonACMMaxGammaStep = 128.0;
        public static readonly double NonACMGammaValue = 2.2;
        public static readonly int NonACMGammaSteps = 128;
        public static readonly double NonACMAutoCalibrationXYSteps = 0.0001;
      
        /// <summary>
        /// 256 is the count of values in each manual R, G and B range below, -128 to 127, whose top
        /// matches NonACMRGBMax. The ACM manual maxima are twice this value.
        /// </summary>
        public static readonly int NonACMRGBSubFactor = 256;
        public static readonly int NonACMRGBMax = 127;
        public static readonly int NonACMNovatek2014Offset = 50;
        public static readonly int NonACMMinManualCalibrationR = -128;
        public static readonly int NonACMMaxManualCalibrationR = 127;
       
        public static readonly int NonACMMinManualCalibrationG = -128;
        public static readonly int NonACMMaxManualCalibrationG = 127;
        
        public static readonly int NonACMMinManualCalibrationB = -128;
        public static readonly int NonACMMaxManualCalibrationB = 127;
        
        public static readonly double NonACMManualCalibrationRGBSteps = 1.0;

        public static readonly int NonACMMinBackLight = 0;
        public static readonly int NonACMMaxBackLight = 100;

        public static readonly double NonACMMinDigitalContrast = 0.0;
        public static readonly double NonACMMaxDigitalContrast = 255.0;

        public static readonly double NonACMMinBrightness = 0.0;
        public static readonly double NonACMMaxBrightness = 255.0;

        /// <summary>
        /// readonly fixes only the list reference. Add or Clear on these lists changes them for
        /// every reader for the rest of the process.
        /// </summary>
        public static readonly List<int> NonACMGammaCurveSteps = new List<int>() { 128 };
        /// <summary>
        /// An empty list, so any loop over it runs zero times, whereas ACMDICOMCurveSteps holds 128
        /// and 64.
        /// </summary>
        public static readonly List<int> NonACMDICOMCurveSteps = new List<int>() {  };        

        /// <summary>
        /// These are true here and false in the ACM group, where both brightness bounds are NAN and
        /// both digital contrast bounds are 0.0.
        /// </summary>
        public static readonly bool NonACMIsBrightnessEnabled = true;
        public static readonly bool NonACMIsDigitalContrastEnabled = true;

        /// <summary>
        /// Holds 0.0, not double.NaN, so comparisons behave as with zero. For example, 0.0 == NAN
        /// is true.
        /// </summary>
        public static readonly double NAN = 0.0;

        #endregion NON-ACM

        #region ACM

        /// <summary>
        /// ACM ranges are wider: luminance 50 to 1500 against 100 to 700, and colour temperature
        /// 2800 to 15000 against 6000 to 15000.
        /// </summary>
        public static readonly int ACMMinLuminance = 50;
        public static readonly int ACMMaxLuminance = 1500;

        public static readonly int ACMMinColorTemperature = 2800;
        public static readonly int ACMMaxColorTemperature = 15000;
        
        /// <summary>
        /// Each ACM R, G and B auto-calibration range runs from 1.8 to 2.7. With
        /// ACMAutoCalibrationRGBSteps of 0.1, that is ten values per channel.
        /// </summary>
        public static readonly double ACMMinAutoCalibrationR = 1.8;
        public static readonly double ACMMaxAutoCalibrationR = 2.7;

        public static readonly double ACMMinAutoCalibrationG = 1.8;
        public static readonly double ACMMaxAutoCalibrationG = 2.7;

        public static readonly double ACMMinAutoCalibrationB = 1.8;
        public static readonly double ACMMaxAutoCalibrationB = 2.7;

        public static readonly double ACMMinAutoCalibrationX = 0.4481;
        public static readonly double ACMMaxAutoCalibrationX = 0.2614;
        public static readonly double ACMMinAutoCalibrationY = 0.4086;
        public static readonly double ACMMaxAutoCalibrationY = 0.2702;

        public static readonly double ACMAutoCalibrationRGBSteps = 0.1;

        public static readonly int ACMMinManualCalibrationR = 0;
        /// <summary>
        /// NonACMRGBSubFactor is declared above, so this is 256 * 2 = 512, giving 0 to 512 for each
        /// ACM manual channel.
        /// </summary>
        public static readonly int ACMMaxManualCalibrationR = NonACMRGBSubFactor * 2;

        
        public static readonly int ACMMinManualCalibrationG = 0;
        public static readonly int ACMMaxManualCalibrationG = NonACMRGBSubFactor * 2;



        public static readonly int ACMMinManualCalibrationB = 0;
        public static readonly int ACMMaxManualCalibrationB = NonACMRGBSubFactor * 2;
        

        public static readonly double ACMManualCalibrationRGBSteps = 1.0;

        public static readonly int ACMMinBackLight = 0;
        public static readonly int ACMMaxBackLight = 100;

        public static readonly double ACMMinDigitalContrast = 0.0;
        public static readonly double ACMMaxDigitalContrast = 0.0;

        /// <summary>
        /// NAN is initialized above these, so both get its assigned 0.0.
        /// </summary>
        public static readonly double ACMMinBrightness = NumericConstants.NAN;
        public static readonly double ACMMaxBrightness = NumericConstants.NAN;

        /// <summary>
        /// Listed largest first. The NON-ACM gamma list shares only 128 with this one.
        /// </summary>
        public static readonly List<int> ACMGammaCurveSteps = new List<int>() { 128, 64, 32 };
        public static readonly List<int> ACMDICOMCurveSteps = new List<int>() { 128, 64 };

        public static readonly bool ACMIsBrightnessEnabled = false;
        public static readonly bool ACMIsDigitalContrastEnabled = false;

        public static readonly int ACMGrayScaleAdjustment = 0;
        public static readonly int ACMDICOMCurveAdjustment = 0;

        #endregion ACM

    }
}
