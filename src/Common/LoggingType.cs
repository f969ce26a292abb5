/*
 * Gives the severity levels for log output, plus a level that turns logging off.
 */
namespace DorveTra.Common
{
    public enum LoggingType
    {
        Info,
        Warn,
        Error,
        Fatal,
        /// <summary>
        /// With the value 4, LoggingDisabled sorts above Fatal in any numeric comparison.
        /// </summary>
        LoggingDisabled
    }
}
