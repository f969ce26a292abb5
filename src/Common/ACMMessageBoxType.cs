/*
 * Lists the button sets a message box can show and the button the user picked.
 */
namespace DorveTra.Common
{
    public enum ACMMessageBoxResult
    {
        OK,
        Yes,
        No,
        Cancel,
        /// <summary>
        /// Start and Close pair with the StartClose button set.
        /// </summary>
        Start,
        Close
    }

    public enum ACMMessageBoxType
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        StartClose
    }
}
