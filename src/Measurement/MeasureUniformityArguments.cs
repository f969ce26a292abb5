/*
 * Holds the settings and results of a uniformity measurement. Each property reads and writes its
 * backing field directly, with no checks or defaults.
 */
using System.Collections.Generic;

namespace DorveTra.Measurement
{
    public class MeasureUniformityArguments
    {        
        private double measuredDelta;
       
        /// <summary>
        /// The list starts null because nothing creates it here, so callers must assign a list
        /// before adding values.
        /// </summary>
        private List<double> resultDeltaValues;
        
        private int rows;
        
        private int columns;
        
        private int calibratorType;
        
        private int monitorIndex;

        private int lumPerc;

        private int result;
        
        public int Rows
        {
            get { return rows; }
            set { rows = value; }
        }
        
        public int Columns
        {
            get { return columns; }
            set { columns = value; }
        }
        
        public int CalibratorType
        {
            get { return calibratorType; }
            set { calibratorType = value; }
        }
        
        public int MonitorIndex
        {
            get { return monitorIndex; }
            set { monitorIndex = value; }
        }
       
        public double MeasuredDelta
        {
            get { return measuredDelta; }
            set { measuredDelta = value; }
        }
       
        public List<double> ResultDeltaValues
        {
            get { return resultDeltaValues; }
            set { resultDeltaValues = value; }
        }

        /// <summary>
        /// Exposes the lumPerc field under a different name, so serializers and bindings see
        /// iLumPerc rather than LumPerc.
        /// </summary>
        public int iLumPerc
        {
            get { return lumPerc; }
            set { lumPerc = value; }
        }

        public int Result
        {
            get { return result; }
            set { result = value; }
        }

    }
}
