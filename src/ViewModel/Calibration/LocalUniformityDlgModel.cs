namespace DorveTra.ViewModel.Calibration
{
    using DorveTra.ViewModel;

    /// <summary>
    /// Local Uniformity 다이얼로그 모델
    /// </summary>
    public class LocalUniformityDlgModel : ACalibrationDlgModelBase
    {
    }
}
