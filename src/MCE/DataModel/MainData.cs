/*
 * Holds one entry's settings: an enabled flag that starts true, a reference flag, an Id that is -1
 * by default, three colour levels, three gains and a backlight. The gain setters pin values to
 * 0..512 and the backlight setter to 0..100, the same limits as the JSON AndroidDetail model.
 */
namespace DorveTra.MCE.DataModel
{
    public class MainData
    {
        #region Private Member
        private bool use = true;
        private bool refSet = false;
        private int id = -1;

        private double rlevel = 0;
        private double glevel = 0;
        private double blevel = 0;

        private int rGain = 0;
        private int gGain = 0;
        private int bGain = 0;

        private int backlight = 0;
        #endregion

        #region Public Member
        public bool Use { set { use = value; } get { return use; } }
        public bool RefSet { set { refSet = value; } get { return refSet; } }
        public int Id { set { id = value; } get { return id; } }

        public double Rlevel { set { rlevel = value; } get { return rlevel; } }
        public double Glevel { set { glevel = value; } get { return glevel; } }
        public double Blevel { set { blevel = value; } get { return blevel; } }
        
        public int R_Gain
        {
            get
            {
                return rGain;
            }
            set
            {
                // E.g. 700 is stored as 512 and -1 as 0; the G and B gains follow the same rule.
                if (value > 512)
                    rGain = 512;
                else if (value < 0)
                    rGain = 0;
                else
                    rGain = value;
            }
        }
        public int G_Gain
        {
            get
            {
                return gGain;
            }
            set
            {
                if (value > 512)
                    gGain = 512;
                else if (value < 0)
                    gGain = 0;
                else
                    gGain = value;
            }
        }
        public int B_Gain
        {
            get
            {
                return bGain;
            }
            set
            {
                if (value > 512)
                    bGain = 512;
                else if (value < 0)
                    bGain = 0;
                else
                    bGain = value;
            }
        }
        public int Backlight
        {
            get
            {
                return backlight;
            }
            set
            {
                if (value > 100)
                    backlight = 100;
                else if (value < 0)
                    backlight = 0;
                else
                    backlight = value;
            }
        }
        #endregion

        #region Constructor
        public MainData() { }

        public MainData(int id)
        {
            this.id = id;
        }

        /// <summary>
        /// Assigns the backing fields directly, so the setter clamps are not applied: MainData(1,
        /// 600, 0, 0, 120) stores a red gain of 600 and a backlight of 120.
        /// </summary>
        public MainData(int id, int r, int g, int b, int bakclight)
        {
            this.id = id;
            this.rGain = r;
            this.gGain = g;
            this.bGain = b;
            this.backlight = bakclight;
        }
        #endregion
    }
}
