#region Using Directives
#endregion

namespace DorveTra.ViewModel.PictureSettings
{
    /// <summary>
    /// Novatek Model class
    /// </summary>
    public class NovatekPictureSettings : NonACMPictureSettingsModel
    {
        #region Constants
        /// <summary>Constant Value for Ten</summary>
        private const int TEN = 10;
        #endregion

        #region Declarations
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public NovatekPictureSettings() : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public NovatekPictureSettings(int vwIndex)
            : base(vwIndex)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// RGB Gamma Enabled
        /// </summary>
        public override bool IsRGBGammaEnabled
        {
            // RGB gamma, brightness and the More button are all turned off here, while the base
            // class turns brightness and the More button on.
            get { return false; }
        }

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
        #endregion
    }
}
