namespace DorveTra.Common.SystemUtility
{
    /// <summary>
    /// Picture-boost default saved as XML text in the config file.
    /// </summary>
    public class DefaultDataModel
    {
        public PicBoostInfo PicBoostInfo { get; set; }
    }

    public class PicBoostInfo
    {
        public int GammaCurveStep { get; set; }
    }
}
