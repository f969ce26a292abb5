/*
 * Chooses whether an EEPROM write applies to the current input source or to all of them.
 */
namespace DorveTra.Common
{
    public enum EepromApplyCurrentAllSource
    {
        CurrentSource,
        AllSource
    }
}
