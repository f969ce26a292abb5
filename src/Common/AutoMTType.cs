/*
 * Holds the choices for automatic matching: how fine-tune measurements are given, and gamma,
 * luminance, white balance and uniformity settings. It also covers uniformity grid size and
 * progress steps.
 */
namespace DorveTra.Common
{
    public enum FineTuneMeasurementBy
    {
        Percentage,
        Value
    }

    public enum GammaOption
    {
        /// <summary>
        /// None is 0, so a field that is never set reads as None rather than NotUse.
        /// </summary>
        None = 0,
        NotUse = 1,
        GammaCurve = 2,
        DICOMCurve = 3
    }

    public enum LuminanceOption
    {
        MaxPossibleMatching,
        SpecificValue
    }

    public enum GammaVerificationStatus
    {
        NotUse,
        Use
    }

    /// <summary>
    /// Numbering starts at 1, so a default value of 0 matches no named status.
    /// </summary>
    public enum UniformityCalibrationProgressStatus
    {
        Initializing = 1,
        Calibrating = 2,
        Verifying = 3,
        Finalizing = 4,
        Measuring = 5,
        PlaceCalibrator = 6
    }

    public enum UniformityOption
    {
        NotUse,
        Use
    }

    public enum UniformityProceedSetting
    {
        Manual,
        Auto
    }

    public enum UniformitySize
    {
        /// <summary>
        /// These names describe the measurement grid, for example five columns by three rows.
        /// </summary>
        FiveByThree,
        FiveByFive,
        SevenBySeven
    }

    public enum UniformityVerificationSetting
    {
        NotUse,
        Use
    }

    public enum WhiteBalanceOption
    {
        Emulation,
        Use
    }
}
