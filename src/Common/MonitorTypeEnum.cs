/*
 * Distinguishes ACM-capable monitors from other monitors.
 */
namespace DorveTra.Common
{
    public enum MonitorTypeEnum
    {
        NonACM,
        ACM
    }
}
