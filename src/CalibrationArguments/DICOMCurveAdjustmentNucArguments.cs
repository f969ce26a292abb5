/*
 * Carries the settings and results of a DICOM curve adjustment as plain properties with no logic
 * of its own. Scalar targets and results for maximum and minimum luminance, colour temperature and
 * error rate sit beside six double lists. The lists are created with the object and handed out by
 * reference, so callers fill or read them in place.
 */
using System.Collections.Generic;


namespace DorveTra.CalibrationArguments
{
    /// <summary>
    ///  Calibration arguments Class for DICOM Curve Adjustment
    /// </summary>
    /// 
    public class DICOMCurveAdjustmentNucArguments
    {
        #region Private Members

        /// <summary>
        /// Every scalar starts at 0. The luminance target and result fields are int while the list
        /// entries are double, so a caller must convert fractional luminances before assigning them
        /// here.
        /// </summary>
        double maxErrorRate = 0;
        int maxLuminanceTarget = 0;
        int maxLuminanceResult = 0;
        int minLuminanceTarget =0;
        int minLuminanceResult = 0;
        int colorTemperature = 0;

        #endregion

        #region Public Members

        public double MaxErrorRate
        {
            get
            {
                return maxErrorRate;
            }
            set
            {
                maxErrorRate = value;
            }
        }

        public int MaxLuminanceTarget
        {
            get
            {
                return maxLuminanceTarget;
            }
            set
            {
                maxLuminanceTarget = value;
            }
        }

        public int MaxLuminanceResult
        {
            get
            {
                return maxLuminanceResult;
            }
            set
            {
                maxLuminanceResult = value;
            }
        }

        public int MinLuminanceTarget
        {
            get
            {
                return minLuminanceTarget;
            }
            set
            {
                minLuminanceTarget = value;
            }
        }

        public int MinLuminanceResult
        {
            get
            {
                return minLuminanceResult;
            }
            set
            {
                minLuminanceResult = value;
            }
        }

        public int ColorTemperature
        {
            get
            {
                return colorTemperature;
            }
            set
            {
                colorTemperature = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so adding to LuminanceTarget changes this
        /// object's data. The setter replaces the reference outright and accepts null, after which
        /// the getter returns null.
        /// </summary>
        public List<double> LuminanceTarget
        {
            get
            {
                return luminanceTarget;
            }
            set
            {
                luminanceTarget = value;
            }
        }

        public List<double> LuminanceResult
        {
            get
            {
                return luminanceResult;
            }
            set
            {
                luminanceResult = value;
            }
        }

        public List<double> ErrorRate
        {
            get
            {
                return errorRate;
            }
            set
            {
                errorRate = value;
            }
        }

        /// <summary>
        /// Sigmai and Sigmaid are separate lists with separate backing fields, and neither is
        /// derived from the other here.
        /// </summary>
        public List<double> Sigmai
        {
            get
            {
                return sigmai;
            }
            set
            {
                sigmai = value;
            }
        }

        public List<double> Sigmaid
        {
            get
            {
                return sigmaid;
            }
            set
            {
                sigmaid = value;
            }
        }

        public List<double> AverageJND
        {
            get
            {
                return averageJND;
            }
            set
            {
                averageJND = value;
            }
        }

        public int MonitorIndex { get; set; }
        
        public bool Result { get; set; }

        public int CalibratorType { get; set; }

        public double Luminance { get; set; }

        public double ColourTemp { get; set; }

        /// <summary>
        /// Steps is stored as given with no link to list sizes; an 18-entry capacity does not force
        /// Steps to 18.
        /// </summary>
        public int Steps { get; set; }
        
        public bool ApplyAll { get; set; }

        #endregion

        #region Private members

        /// <summary>
        /// Field initializers run before any constructor, so every list exists (non-null) from
        /// creation. The 18 is only a starting capacity: each list starts with Count 0 and grows
        /// past 18 if more entries are added.
        /// </summary>
        private List<double> luminanceTarget = new List<double>(18);
        private List<double> luminanceResult = new List<double>(18);
        private List<double> errorRate = new List<double>(18);
        private List<double> sigmai = new List<double>(18);
        private List<double> sigmaid = new List<double>(18);
        private List<double> averageJND = new List<double>(18);
        #endregion
    }
}
