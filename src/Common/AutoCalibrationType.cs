/*
 * Selects the automatic calibration variant.
 */
namespace DorveTra.Common
{
    /// <summary>
    /// The values 1, 2, 4 and 8 are distinct bits, so they can be OR-ed together even though the
    /// enum has no Flags attribute.
    /// </summary>
    public enum AutoCalibrationType
    {
        eManual = 0x01,
        eCM5 = 0x02,
        eNonCM5 = 0x04,
        eNewMars = 0x08
    }
}
