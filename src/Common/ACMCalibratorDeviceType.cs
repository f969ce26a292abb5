/*
 * Identifies the calibrator device attached for ACM calibration.
 */
namespace DorveTra.Common
{
    public enum ACMCalibratorDeviceType
    {
        eNoDevice = 0x00,
        eEyeOneD3 = 0x02,
        eCA210 = 0x04,
        eSpyder = 0x08,
        eColorMunki = 0x10,
        eEyeOnePro = 0x20,
        /// <summary>
        /// Every other member is a single bit, but 0x81 combines bits 0x80 and 0x01.
        /// </summary>
        eSpyder5 = 0x81
    }
}
