/*
 * Groups the small enums for monitor utilities: how IDs are assigned, whether actions target
 * selected or all monitors, row versus column, input source, and connection or calibration status.
 */
namespace DorveTra.Common
{
    public enum IDSettings
    {
        Auto,
        Manual
    }

    public enum MonitorsSelection
    {
        Selected,
        All
    }

    public enum RowColType
    {
        RowType,
        ColumnType
    }

    /// <summary>
    /// The values are explicit and sparse, so casting an arbitrary int can give a value with no
    /// named member; for example, (SourceType)21 has no name.
    /// </summary>
    public enum SourceType
    {
        // Sources
        PC             = 20,

        DVI            = 24,
        HDMI           = 25,

        HDMI1          = 26,
        HDMI2          = 27,

        DisplayPort1   = 37,
        DisplayPort2   = 38,
        DisplayPort3   = 39
    }

    public enum Status
    {
        /// <summary>
        /// Connected is 0, so it is the default status.
        /// </summary>
        Connected,
        NotConnected,
        Calibrated,
        FineTuned
    }
}
