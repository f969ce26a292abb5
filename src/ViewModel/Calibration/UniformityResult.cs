namespace DorveTra.ViewModel.Calibration
{
    /// <summary>
    /// Records the outcome of a uniformity check; PASS is 0 and is the default.
    /// </summary>
    public enum UniformityResult
    {
        PASS ,
        FAIL
    }
}
