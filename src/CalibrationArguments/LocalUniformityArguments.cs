/*
 * Carries the settings and results of a local uniformity check as plain properties with no logic:
 * a grid size given by Rows and Columns, target and flag values, and a measured delta with a
 * per-cell delta list.
 */
using System.Collections.Generic;

namespace DorveTra.CalibrationArguments
{
    /// <summary>
    /// Calibration arguments Class for Local Uniformity
    /// </summary>
    /// 
    public class LocalUniformityArguments
    {
        #region Private Members

        private double measuredDelta = 0;
        /// <summary>
        /// resultDeltaValues starts as null, not as an empty list, so ResultDeltaValues returns
        /// null until a caller assigns a list.
        /// </summary>
        private List<double> resultDeltaValues = null;
        #endregion

        #region Public Members

        public double MeasuredDelta
        {
            get
            {
                return measuredDelta;
            }
            set
            {
                measuredDelta = value;
            }
        }

        public List<double> ResultDeltaValues
        {
            get
            {
                return resultDeltaValues;
            }
            set
            {
                resultDeltaValues = value;
            }
        }

        public int MonitorIndex { get; set; }
        
        public bool Result { get; set; }

        public int CalibratorType { get; set; }

        public double Luminance { get; set; }

        public double ColourTemp { get; set; }

        /// <summary>
        /// Rows and Columns are plain ints with no check, so 0 or negative values are stored as
        /// given.
        /// </summary>
        public int Rows { get; set; }
        
        public int Columns { get; set; }
        
        public bool UseCustomValues { get; set; }

        public double xCoordVal { get; set; }

        public double yCoordVal { get; set; }

        public double yRatio { get; set; }
      
        public bool ApplyAll { get; set; }

        /// <summary>
        /// iLumPerc is stored as given and not used inside this class.
        /// </summary>
        public int iLumPerc { get; set; }

        public bool IsProcedingManual { get; set; }

        public bool RunVerification { get; set; }

        #endregion
    }
}
