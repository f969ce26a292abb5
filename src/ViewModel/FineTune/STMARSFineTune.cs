/*
 * Non-ACM device model that uses NonACMFineTune's loaders without changes.
 */
namespace DorveTra.ViewModel.FineTune
{
    public class STMARSFineTune : NonACMFineTune
    {
    }
}
