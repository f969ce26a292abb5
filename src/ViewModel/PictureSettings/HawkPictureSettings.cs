/*
 * Caps one video wall monitor's maximum luminance by its model name. The vwIndex constructor runs
 * the GolfS2014PictureSettings constructor first, then reads the monitor's model name from the
 * CVideoWallUtility instance and stores 3000 or 2500 in MaxLumaSupported. MaxLuminance returns
 * that field in place of the base class's model-number rules.
 */
#region Using Directives
using VideoWallUtilityCLIWrapper;
using System;
#endregion

namespace DorveTra.ViewModel.PictureSettings
{
    /// <summary>
    /// Hawk Model class
    /// </summary>
    public class HawkPictureSettings : GolfS2014PictureSettings
    {
        #region Constants
        /// <summary>Constant value For 3000</summary>
        private const int HILUMASETTINGS = 3000;

        /// <summary>Constant value For 2500</summary>
        private const int LOWLUMASETTINGS = 2500;

        #endregion
        #region Declarations
        /// <summary>
        /// Only the vwIndex constructor assigns this, so with the parameterless constructor it
        /// stays 0 and MaxLuminance returns 0.
        /// </summary>
        private int MaxLumaSupported =0;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public HawkPictureSettings() : base()
        {
           
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public HawkPictureSettings(int vwIndex)
            : base(vwIndex)
        {
            CVideoWallUtility l_VideoWallUtility = CVideoWallUtility.GetInstance();
            string l_ModelName = l_VideoWallUtility.GetModelName(vwIndex);
            // Case-insensitive exact match: "oh46f" gets 3000, while any other name, including a
            // null one or a longer one such as OH46FX, gets 2500.
            if(string.Compare("OH46F", l_ModelName, StringComparison.OrdinalIgnoreCase) == 0  || 
                string.Compare("OM46F", l_ModelName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                MaxLumaSupported = HILUMASETTINGS;
            }
            else
            {
                MaxLumaSupported = LOWLUMASETTINGS;
            }
        }
        #endregion

        #region Properties
        

        /// <summary>
        /// Max Luminance value for HAWK
        /// </summary>
        public override int MaxLuminance
        {
            get
            {
                return MaxLumaSupported;

            }
        }

        #endregion
    }
}
