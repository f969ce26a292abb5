/*
 * Identifies the internal test patterns a monitor can display.
 */
namespace DorveTra.Common
{
    // INTERNAL patterns keys
    public enum INTERNALPATTERNS
    {
        /// <summary>
        /// NONE_PATTERN is 0, the default; the colour and grey patterns take the contiguous values
        /// 1 to 8.
        /// </summary>
        NONE_PATTERN = 0,
        WHITE_PATTERN = 1,
        BLACK_PATTERN = 2,
        RED_PATTERN = 3,
        GREEN_PATTERN = 4,
        BLUE_PATTERN = 5,
        GRAY64_PATTERN = 6,
        GRAY128_PATTERN = 7,
        GRAY192_PATTERN = 8
    }
}
