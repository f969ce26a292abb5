/*
 * Carries the settings and results of one auto calibration run as plain settable properties, with
 * no logic of its own. Target-style values (Luminance, ColourTemp, MaxLuminance, X, Y and the
 * three channel gammas) sit beside Resultant counterparts and a Result flag, so one object can
 * travel to a calibration step and come back filled in.
 */
namespace DorveTra.CalibrationArguments
{
    /// <summary>
    /// Calibration arguments Class for Auto Calibration
    /// </summary>
    /// 
    public class AutoCalibrationNucArguments
    {
        #region Private Members

        /// <summary>
        /// Backing fields start at 0, so each Resultant property reads 0 until its setter runs;
        /// ResultantX and ResultantY are stored in resX and resY.
        /// </summary>
        double resultantColorTemp = 0;
        double resultantLuminance = 0;
        double resultantMaxLuminance = 0;
        double resX = 0;
        double resY = 0;

        #endregion

        #region Public Members

        public double ResultantColorTemp
        {
            get
            {
                return resultantColorTemp;
            }
            set
            {
                resultantColorTemp = value;
            }
        }

        public double ResultantLuminance
        {
            get
            {
                return resultantLuminance;
            }
            set
            {
                resultantLuminance = value;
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

        public double ResultantX
        {
            get
            {
                return resX;
            }
            set
            {
                resX = value;
            }
        }

        public double ResultantY
        {
            get
            {
                return resY;
            }
            set
            {
                resY = value;
            }
        }

        /// <summary>
        /// Auto-properties default to 0 or false, and no setter checks ranges, so any index,
        /// calibrator type or gamma value is stored as given.
        /// </summary>
        public int MonitorIndex { get; set; }

        public bool Result { get; set; }

        public int CalibratorType { get; set; }
        
        public double Luminance { get; set; }

        public double ColourTemp { get; set; }

        public double MaxLuminance { get; set; }
        
        public double X { get; set; }

        public double Y { get; set; }

        public double RGamma { get; set; }

        public double GGamma { get; set; }

        public double BGamma { get; set; }
        /// <summary>
        /// The class only stores ApplyAll; nothing here reads or acts on it.
        /// </summary>
        public bool ApplyAll { get; set; }

        #endregion
    }
}
