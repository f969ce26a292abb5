// Stand-in for the maker's calibrator driver library: the device codes, calibration kinds and
// status code that the program passes to and gets back from the simulated colour sensor.
namespace CalibratorUtilityCLIWrapper
{
    /// <summary>
    /// Device codes used as bit flags; they equal DorveTra.Common.ACMCalibratorDeviceType.
    /// </summary>
    public enum CalibratorType
    {
        DEV_NONE = 0x00,
        DEV_EYE_ONE_D3 = 0x02,
        DEV_CA_210 = 0x04,
        DEV_SPYDER4 = 0x08,
        DEV_COLOR_MUNKI = 0x10,
        DEV_EYE_ONE_PRO = 0x20,
        DEV_SPYDER5 = 0x81
    }

    /// <summary>
    /// The kind of calibration run that SetCalibrationData announces.
    /// </summary>
    public enum CalibrationType
    {
        WhiteBalance,
        NON_CM5,
        MGA,
        MARS,
        LocalUniformity,
        GAMMA_CORRECTION,
        DICOM_CURVE_ADJUSTMENT
    }

    /// <summary>
    /// Failed differs from every device code.
    /// </summary>
    public enum CalibratorUpdateStatus
    {
        CalibratorUpdateStatus_Failed = -1
    }
}
