// Stand-in for the maker's calibration-workflow library: the small types it hands to the program
// (fine-tune data, sensor codes, message and calibrator constants) for the simulated wall.
namespace ACMWorkflowCLIWrapper
{
    /// <summary>
    /// Fine-tune values of one monitor, filled in place by the workflow: the gains as the program
    /// holds them (ACM 0-512), the others as raw bytes.
    /// </summary>
    public class FineTuneData
    {
        public int rGain, gGain, bGain;
        public byte rOffset, gOffset, bOffset;
        public byte Contrast, Brightness, Backlight;
    }

    /// <summary>Sensor device codes, the same as the calibrator library's.</summary>
    public enum ColourEyeType
    {
        None = 0x00,
        EyeOneD3 = 0x02,
        CA210 = 0x04,
        Spyder4 = 0x08,
        ColorMunki = 0x10,
        EyeOnePro = 0x20,
        Spyder5 = 0x81
    }

    public static class ACMCalibratorType
    {
        public const int None = 0;
        /// <summary>What a failed or cancelled sensor selection returns.</summary>
        public const int INVALID_INDEX = (int)global::CalibratorUtilityCLIWrapper.CalibratorUpdateStatus.CalibratorUpdateStatus_Failed;
    }

    public static class MessageType
    {
        public const int CalibrationOver = 0;
    }
}
