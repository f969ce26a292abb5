namespace DorveTra.Common
{
    /// <summary>
    /// Success is 0, so a default-valued result reads as Success, not Failed.
    /// </summary>
    public enum CalibrationResult
    {
        Success,
        Failed,
        Cancelled,
        Started
    }

    /// <summary>
    /// AutoDetect is the default value.
    /// </summary>
    public enum CalibrationSensorType
    {
        AutoDetect,     // auto detect sensor
        Select       // select sensor
    }

    /// <summary>
    /// Calibration type: White Balance, Gamma, DICOM or localized uniformity
    /// </summary>
    public enum CalibrationType
    {
        WhiteBalance, // Color Balance
        Gamma,        // Gamma
        DICOM,        // DICOM Standard
        LocalUniformity,   // Localized Uniformity
        Emulation,       //Display Emulation
        MGAAlgorithm       //MGA algorithm
    }

    public enum EmulationMeasureStatus
    {
        NotMeasured,
        MeasureFailed,
        MeasureSuccessful
    }

    /// <summary>
    /// NOT_SUPPORTED is 0, so an unset value means firmware update is not available.
    /// </summary>
    public enum FWUpdateProtocol
    {
        NOT_SUPPORTED = 0,
        MAC_PROTOCOL = 1,
        TIZEN_MAC_PROTOCOL = 2,
        SERIAL_STM32_PROTOCOL = 3,
        MAC_PROTOCOL_UDE_B = 3,
        MAC_PROTOCOL_TIZEN_B1B2B3 = 4,
        MAC_PROTOCOL_TIZEN_REVB = 5
    }
}
