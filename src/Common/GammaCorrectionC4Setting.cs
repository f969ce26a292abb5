namespace DorveTra.Common
{
    public enum GammaCorrectionC4Setting
    {
        /// <summary>
        /// NONE is -1, so ZERO, ONE and TWO follow as 0, 1 and 2.
        /// </summary>
        GAMMA_CORRECTION_NONE = -1, // Normal Matching
        GAMMA_CORRECTION_ZERO, // Accurate Matching (Recommended)
        GAMMA_CORRECTION_ONE, // Brightest Matching
        GAMMA_CORRECTION_TWO // Darkest Matching
    }
}
