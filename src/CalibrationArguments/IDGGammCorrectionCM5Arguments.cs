/*
 * Carries the settings and results of an IDG gamma correction run as plain properties with no
 * logic. Three double lists hold per-step luminance targets, luminance results and colour
 * temperature results, created with the object and handed out by reference. Scalar fields hold the
 * average gamma, maximum delta, fast-algorithm flags and the chromaticity, luminance and colour
 * temperature results.
 */
using System.Collections.Generic;

namespace DorveTra.CalibrationArguments
{
    /// <summary>
    /// Calibration arguments Class for IDG Gamma Correction
    /// </summary>
    /// 
    public class IDGGammCorrectionCM5Arguments 
    {
        #region Private Members

        /// <summary>
        /// AverageGamma and MaximumDelta start at 0 and are never computed here; they hold only
        /// what a caller stores.
        /// </summary>
        double averageGamma = 0;
        double maximumDelta = 0;

        /// <summary>
        /// Both flags start false, so the verification run and the fast algorithm are off unless a
        /// caller sets them.
        /// </summary>
        bool runVerification = false;
        bool isfastAlgo = false;

        /// <summary>
        /// autoResulty and autoResultY differ only by case and are separate fields in C#, as are
        /// their properties AutoResulty and AutoResultY; swapping one for the other compiles but
        /// reads a different value.
        /// </summary>
        double autoResultx = 0;
        double autoResulty = 0;
        double autoResultY = 0;
        double autoResultCT = 0;
        double resultantMaxLuminance = 0;
        bool wbCalibFastalgoResult = false;
        #endregion

        #region Public Members

        /// <summary>
        /// The expression-bodied accessors return and replace the list reference directly, so
        /// changes made through a returned list show up in this object, and null can be assigned.
        /// </summary>
        public List<double> LuminanceTarget { get => luminanceTarget; set => luminanceTarget = value; }

        public List<double> LuminanceResult { get => luminanceResult; set => luminanceResult = value; }

        public List<double> ColourTemperatureResult { get => colourTemperatureResult; set => colourTemperatureResult = value; }

        public double AverageGamma
        {
            get
            {
                return averageGamma;
            }
            set
            {
                averageGamma = value;
            }
        }

        public double MaximumDelta
        {
            get
            {
                return maximumDelta;
            }
            set
            {
                maximumDelta = value;
            }
        }

        public bool RunVerification
        {
            get
            {
                return runVerification;
            }
            set
            {
                runVerification = value;
            }
        }

        public bool IsfastAlgo
        {
            get
            {
                return isfastAlgo;
            }
            set
            {
                isfastAlgo = value;
            }
        }

        public double AutoResultx
        {
            get
            {
                return autoResultx;
            }
            set
            {
                autoResultx = value;
            }
        }

        public double AutoResulty
        {
            get
            {
                return autoResulty;
            }
            set
            {
                autoResulty = value;
            }
        }

        public double AutoResultY
        {
            get
            {
                return autoResultY;
            }
            set
            {
                autoResultY = value;
            }
        }

        public double AutoResultCT
        {
            get
            {
                return autoResultCT;
            }
            set
            {
                autoResultCT = value;
            }
        }

        public double ResultantMaxLuminance
        {
            get
            {
                return resultantMaxLuminance;
            }
            set
            {
                resultantMaxLuminance = value;
            }
        }

        public bool WBCalibFastalgoResult
        {
            get
            {
                return wbCalibFastalgoResult;
            }
            set
            {
                wbCalibFastalgoResult = value;
            }
        }

        public int MonitorIndex { get; set; }

        public bool Result { get; set; }

        public int CalibratorType { get; set; }
        
        public double Luminance { get; set; }
        
        public double ColourTemp { get; set; }

        public int Steps { get; set; }
        
        /// <summary>
        /// RGBGamma is a single value, unlike the separate R, G and B gammas of the auto
        /// calibration arguments.
        /// </summary>
        public double RGBGamma { get; set; }

        public bool UseCustomValues { get; set; }

        /// <summary>
        /// No code in this class links xCoordVal and yCoordVal to UseCustomValues; they are stored
        /// regardless of that flag.
        /// </summary>
        public double xCoordVal { get; set; }

        public double yCoordVal { get; set; }

        public bool ApplyAll { get; set; }

        #endregion

        #region Private Members

        /// <summary>
        /// The 256 is only a starting capacity: each list begins empty (Count 0) and still grows if
        /// more entries are added.
        /// </summary>
        private List<double> luminanceTarget = new List<double>(256);
        private List<double> luminanceResult = new List<double>(256);
        private List<double> colourTemperatureResult = new List<double>(256);

        #endregion
    }
}
