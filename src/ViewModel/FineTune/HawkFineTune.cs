namespace DorveTra.ViewModel.FineTune
{
    /// <summary>
    /// Model for Hawk.
    /// </summary>
    public class HawkFineTune : GolfS2014FineTune
    {
    }
}
