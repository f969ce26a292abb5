namespace DorveTra.ViewModel.FineTune
{
    /// <summary>
    /// Model for MStar.
    /// </summary>
    public class MStarFineTune : NonACMFineTune
    {
    }
}
