/*
 * Names the physical link used to reach a monitor.
 */
namespace DorveTra.Common
{
    public enum CableType
    {
        RS232,
        RJ45
    }
}
