/*
 * Names the picture adjustment sliders and the picture-setting modes.
 */
namespace DorveTra.Common
{
    public enum SLIDERTYPE
    {
        /// <summary>
        /// The implicit values run from RGAIN = 0 to BOFFSET = 8.
        /// </summary>
        RGAIN, GGAIN, BGAIN, BACKLIGHT, CONTRAST, BRIGHTNESS,
        ROFFSET, GOFFSET, BOFFSET
    }

    public enum PictureSettingMode
    {
        General,
        Broadcasting
    }
}
