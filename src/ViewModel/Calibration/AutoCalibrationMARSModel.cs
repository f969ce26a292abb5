/*
 * Carries the inputs and outcome of one automatic calibration run for a single monitor: requested
 * luminance, maximum luminance and colour temperature, the values actually reached, a result flag
 * and an apply-to-all flag. It is a plain holder with no logic and no change notification, so a
 * bound view is not refreshed when a property is set.
 */
using System.Windows.Controls;


namespace DorveTra.ViewModel.Calibration
{
    public class AutoCalibrationMARSModel
    {

        /// <summary>
        /// Index of the target monitor; no range check is done here.
        /// </summary>
        private int monitorIndex;
        private int calibrator;
        private double luminance;
        private double maxLuminance;
        private double colourTemp;

        /// <summary>
        /// Each Resultant field mirrors a requested field above; the class never copies or compares
        /// them, so the code running the calibration must fill both sides.
        /// </summary>
        private double resultantColorTemp;
        private double resultantLuminance;
        private double resultantMaxLuminance;

        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        private bool result;

        /// <summary>
        /// Only stored here; its effect is decided entirely by the code that reads it.
        /// </summary>
        private bool applyAll;
        #region "public property"
        public int MonitorIndex
        {
            get 
            { 
                return monitorIndex; 
            }
            set 
            { 
                monitorIndex = value;
            }
        }

        public int Calibrator
        {
            get
            {
                return calibrator;
            }
            set
            {
                calibrator = value;
            }
        }
        
        public double Luminance
        {
            get 
            { 
                return luminance; 
            }
            set 
            { 
                luminance = value;
            }
        }

        public double MaxLuminance
        {
            get 
            { 
                return maxLuminance; 
            }
            set 
            { 
                maxLuminance = value;
            }
        }

        public double ColourTemp
        {
            get 
            { 
                return colourTemp; 
            }
            set 
            { 
                colourTemp = value;
            }
        }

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
        public bool Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        public bool ApplyAll
        {
            get
            {
                return applyAll;
            }
            set
            {
                applyAll = value;
            }
        }
        #endregion
    }
}
