namespace DorveTra.ViewModel.FineTune
{
    /// <summary>
    /// Model for Golf S 2014.
    /// </summary>
    public class GolfS2014FineTune : NonACMFineTune
    {
    }
}
