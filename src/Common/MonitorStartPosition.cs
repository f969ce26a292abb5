/*
 * Names the corner of the display array where numbering or traversal begins.
 */
namespace DorveTra.Common
{
    public enum MonitorStartPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
