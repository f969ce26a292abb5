/*
 * Holds a monitor's power state, with Off as 0 and the default.
 */
namespace DorveTra.Common
{
    public enum PowerMode
    {
        Off,
        On
    }
}
