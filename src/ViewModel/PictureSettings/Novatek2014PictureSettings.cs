#region Using Directives
#endregion

namespace DorveTra.ViewModel.PictureSettings
{
    /// <summary>
    /// Novatek 2014 Model class
    /// </summary>
    public class Novatek2014PictureSettings : NonACMPictureSettingsModel
    {
        #region Constants
        #endregion

        #region Declarations
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Novatek2014PictureSettings() : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Novatek2014PictureSettings(int vwIndex)
            : base(vwIndex)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Indicates whether brightness is enabled or not
        /// </summary>
        public override bool IsBrightnessEnabled
        {
            // Brightness is hidden even though the base class still reads a brightness range from
            // the monitor.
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
            // Keeps the base class behaviour and shows the More button, unlike Golf S 2014 and
            // Novatek.
            get { return true; }
        }
        #endregion
    }
}
