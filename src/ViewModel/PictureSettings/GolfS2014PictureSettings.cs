#region Using Directives
using System;
using VideoWallUtilityCLIWrapper;
#endregion

namespace DorveTra.ViewModel.PictureSettings
{
    /// <summary>
    /// Golf S 2014 Model class
    /// </summary>
    public class GolfS2014PictureSettings : NonACMPictureSettingsModel
    {
        #region Constants
        /// <summary>Constant Value for Ten</summary>
        private const int TEN = 10;

        /// <summary>Constant value For OHD model</summary>
        private const int OHD_MODEL_NUMBER = 79;

        /// <summary>
        /// Constant for 3000
        /// </summary>
        private const int MAX_OHD_LUMNINANCE = 3000;

        /// <summary>
        /// Constant for 1500
        /// </summary>
        private const int MAX_OHE_LUMNINANCE = 1500;

        /// <summary>
        /// Constant for 700
        /// </summary>
        private const int MAX_LUMINANCE = 700;

        /// <summary>Constant value For OHE or OME model</summary>
        private const int OHE_OME_MODEL_NUMBER = 90;

        #endregion
        #region Declarations


        /// <summary>
        /// To check OHD is present or not
        /// </summary>
        private readonly bool isOHDModel = false;

        /// <summary>
        /// To check OHE or OME is present or not
        /// </summary>
        private readonly bool isOHEOMEModel = false;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public GolfS2014PictureSettings() : base()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GolfS2014PictureSettings(int vwIndex)
            : base(vwIndex)
        {
            // The model number is queried again here even though the base constructor already read
            // it; OHD needs the name check as well.
            CVideoWallUtility l_VideoWallUtility = CVideoWallUtility.GetInstance();
            // Model number 79 counts as OHD only when the name is OH46D, OH55D or OH75D. Other
            // names with that number keep the 700 nit limit.
            if (l_VideoWallUtility.GetModelNumber(vwIndex) == OHD_MODEL_NUMBER)
            {
                string l_ModelName = l_VideoWallUtility.GetModelName(vwIndex);

                if (String.Compare(l_ModelName, "OH46D", StringComparison.OrdinalIgnoreCase) == 0 ||
                    String.Compare(l_ModelName, "OH55D", StringComparison.OrdinalIgnoreCase) == 0 ||
                    String.Compare(l_ModelName, "OH75D", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    isOHDModel = true;
                }
            }

            // Model number 90 covers both OHE and OME and gives a 1500 nit limit.
            if (l_VideoWallUtility.GetModelNumber(vwIndex) == OHE_OME_MODEL_NUMBER)
            {
                isOHEOMEModel = true;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Indicates whether brightness is enabled or not
        /// </summary>
        public override bool IsBrightnessEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// More Button Enabled
        /// </summary>
        public override bool IsMoreButtonEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Max Luminance value for Golf 2014
        /// </summary>
        public override int MaxLuminance
        {
            get
            {
                // OHD is tested first, so its 3000 nit limit wins. The OH85F flag in the base
                // class is ignored in this override.
                if (isOHDModel)
                {
                    return MAX_OHD_LUMNINANCE;
                }
                else if (isOHEOMEModel)
                {
                    return MAX_OHE_LUMNINANCE;
                }
                else
                    return MAX_LUMINANCE;
            }
        }

        /// <summary>
        /// RGB Gamma Enabled
        /// </summary>
        public override bool IsRGBGammaEnabled
        {
            get { return false; }
        }

        #endregion
    }
}
