using System;

namespace DorveTra.GUIHelpers
{
    /// <summary>
    /// Standard buttons of a popup window; the values can be combined.
    /// </summary>
    [Flags]
    public enum Helpers
    {
        OkButton = 1,
        CancelButton = 2,
        ResetButtton = 4
    }
}
