/*
 * Carries the inputs and results of an automatic calibration run for a single monitor, like the
 * MARS variant but with x and y coordinates and their resultant values, and without an
 * apply-to-all flag. All members are plain fields behind pass-through properties. There is no
 * validation, no default beyond the type defaults and no change notification, so a bound view only
 * sees new values when it rebinds.
 */
using System.Windows.Controls;


namespace DorveTra.ViewModel.Calibration
{
    public class AutoCalibrationNonCM5
    {
        private int monitorIndex;
        private int calibrator;
        private double luminance;
        private double maxLuminance;
        private double colourTemp;       

        /// <summary>
        /// X and Y are stored as given; nothing here checks them against any range or relates them
        /// to ColourTemp.
        /// </summary>
        private double x; 
        private double y;
        
        /// <summary>
        /// ResultantX and ResultantY pair with X and Y the same way the other Resultant values pair
        /// with their requested counterparts; the class fills none of them itself.
        /// </summary>
        private double resultant_x;
        private double resultant_y;

        private double resultantColorTemp;
        private double resultantLuminance;
        private double resultantMaxLuminance;

        /// <summary>
        /// False by default, so a run that never sets it keeps false.
        /// </summary>
        private bool result;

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

        public double X
        {
            get 
            { 
                return x; 
            }
            set 
            { 
                x = value;
            }
        }

        public double Y
        {
            get 
            { 
                return y; 
            }
            set 
            { 
                y = value;
            }
        }        

        public double ResultantX
        {
            get 
            { 
                return resultant_x; 
            }
            set 
            { 
                resultant_x = value;
            }
        }

        public double ResultantY
        {
            get 
            { 
                return resultant_y; 
            }
            set 
            { 
                resultant_y = value;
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
        #endregion
    }
}
