namespace DorveTra.CalibrationArguments
{
    /// <summary>
    /// Plain carrier of inputs and outputs for one calibration run; no setter checks its value.
    /// </summary>
    public class MGACalibrationArguments
    {
        #region Private
        private int monitorIndex;
        private bool result;
        private int calibratorType;
        private double luminance;
        private double colorTemp;
        private double x;
        private double y;
        private double rGamma;
        private double gGamma;
        private double bGamma;
        /// <summary>
        /// Filled with the measured outcome, apart from the requested targets above.
        /// </summary>
        private double resultantColorTemp;
        private double resultantLuminance;
        /// <summary>
        /// When true the result is applied to all monitors and not only MonitorIndex.
        /// </summary>
        private bool applyAll;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the monitor index.
        /// </summary>
        /// <value>
        /// The monitor index.
        /// </value>
        public int MonitorIndex
        {
            get { return monitorIndex; }
            set { monitorIndex = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MGACalibrationArguments"/> is result.
        /// </summary>
        /// <value>
        ///   <c>true</c> if result; otherwise, <c>false</c>.
        /// </value>
        public bool Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// Gets or sets the type of the calibrator.
        /// </summary>
        /// <value>
        /// The type of the calibrator.
        /// </value>
        public int CalibratorType
        {
            get { return calibratorType; }
            set { calibratorType = value; }
        }

        /// <summary>
        /// Gets or sets the luminance.
        /// </summary>
        /// <value>
        /// The luminance.
        /// </value>
        public double Luminance
        {
            get { return luminance; }
            set { luminance = value; }
        }

        /// <summary>
        /// Gets or sets the color temp.
        /// </summary>
        /// <value>
        /// The color temp.
        /// </value>
        public double ColourTemp
        {
            get { return colorTemp; }
            set { colorTemp = value; }
        }

        /// <summary>
        /// Gets or sets the x value.
        /// </summary>
        /// <value>
        /// The x value.
        /// </value>
        public double X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the y value.
        /// </summary>
        /// <value>
        /// The y value.
        /// </value>
        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Gets or sets the r gamma.
        /// </summary>
        /// <value>
        /// The r gamma.
        /// </value>
        public double RGamma
        {
            get { return rGamma; }
            set { rGamma = value; }
        }

        /// <summary>
        /// Gets or sets the g gamma.
        /// </summary>
        /// <value>
        /// The g gamma.
        /// </value>
        public double GGamma
        {
            get { return gGamma; }
            set { gGamma = value; }
        }

        /// <summary>
        /// Gets or sets the b gamma.
        /// </summary>
        /// <value>
        /// The b gamma.
        /// </value>
        public double BGamma
        {
            get { return bGamma; }
            set { bGamma = value; }
        }

        /// <summary>
        /// Gets or sets the resultant color temp.
        /// </summary>
        /// <value>
        /// The resultant color temp.
        /// </value>
        public double ResultantColorTemp
        {
            get { return resultantColorTemp; }
            set { resultantColorTemp = value; }
        }

        /// <summary>
        /// Gets or sets the resultant luminance.
        /// </summary>
        /// <value>
        /// The resultant luminance.
        /// </value>
        public double ResultantLuminance
        {
            get { return resultantLuminance; }
            set { resultantLuminance = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [apply all monitors].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [apply all monitors]; otherwise, <c>false</c>.
        /// </value>
        public bool ApplyAll
        {
            get { return applyAll; }
            set { applyAll = value; }
        }
        #endregion
    }
}
