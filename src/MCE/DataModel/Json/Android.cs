/*
 * Models a grid read from JSON with Newtonsoft.Json: Android carries column and row counts, both
 * defaulting to 1, and a list of AndroidDetail cells. Each cell holds its grid position, an ID
 * that is -1 until set, colour levels, gains and a backlight. Newtonsoft assigns through the
 * property setters, so the gain and backlight clamps also apply to deserialised values, and
 * properties missing from the JSON keep these defaults.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveTra.MCE.DataModel.Json
{
    public class Android
    {
        #region Private Member
        private int column = 1;
        private int row = 1;
        #endregion

        #region Public Member
        /// <summary>
        /// ITEM has no initialiser and stays null until assigned or read from JSON.
        /// </summary>
        public List<AndroidDetail> ITEM { get; set; }
        public int COLUMN { get { return column; } set { column = value; } }
        public int ROW { get { return row; } set { row = value; } }
        public int RefID { get; set; }
        public int Length { get; set; }
        #endregion
    }

    public class AndroidDetail
    {
        #region Private Member
        private int column = 1;
        private int row = 1;
        private int id = -1;

        private double red = 0;
        private double green = 0;
        private double blue = 0;

        private int rGain = 0;
        private int gGain = 0;
        private int bGain = 0;

        private int backLight = 0;
        #endregion

        #region Public Member
        public int COLUMN { get { return column; } set { column = value; } }
        public int ROW { get { return row; } set { row = value; } }
        public int ID { get { return id; } set { id = value; } }

        public double RED { get { return red; } set { red = value; } }
        public double GREEN { get { return green; } set { green = value; } }
        public double BLUE { get { return blue; } set { blue = value; } }
        public int RGain
        {
            get
            {
                return rGain;
            }
            set
            {
                // Out-of-range gains are pinned to 0..512, e.g. 600 is stored as 512 and -5 as 0;
                // GGain and BGain use the same rule.
                if (value > 512)
                    rGain = 512;
                else if (value < 0)
                    rGain = 0;
                else
                    rGain = value;
            }
        }
        public int GGain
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
        public int BGain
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
        public int BackLight
        {
            get
            {
                return backLight;
            }
            set
            {
                // Backlight is pinned to 0..100, e.g. 150 becomes 100 and -1 becomes 0.
                if (value > 100)
                    backLight = 100;
                else if (value < 0)
                    backLight = 0;
                else
                    backLight = value;
            }
        }

        #endregion
    }
}
