/*
 * Sends log messages to the backend singleton from CommonUtilityCLIWrapper, gated by one
 * process-wide IsLogging flag. Both Log overloads check the flag, then route through
 * logUsingBackend inside an empty catch, so a backend failure is never passed back to the caller.
 */
using System;
using CommonUtilityCLIWrapper;

namespace DorveTra.Common
{
    public static class Logger
    {
        private static bool isLogging = true;

        public static bool IsLogging
        {
            get { return isLogging; }
            set { isLogging = value; }
        }

        #region LogingUsingBackend

        public static void Log(string message, LoggingType logType)
        {
            if (IsLogging)
            {
                try
                {
                    logUsingBackend(message, logType);

                }
                catch { }
            }
        }

        /// <summary>
        /// Calls the backend directly with the enum cast to int. Unlike Log, it neither checks
        /// IsLogging nor catches exceptions.
        /// </summary>
        public static void logUsingBackend(string message, LoggingType logType)
        {

            CommonUtilityCLIWrapper.CommonUtilityCLIWrapper util = CommonUtilityCLIWrapper.CommonUtilityCLIWrapper.GetInstance();
            util.Log((int)logType, message);

        }

        #endregion LogingUsingBackend

        public static void Log(Exception e)
        {
            if (IsLogging)
            {
                try
                {
                    // Each part is added only when present, so non-empty text starts with ", ". A
                    // null e throws here and is swallowed, so nothing is logged.
                    string MessageToLog = string.IsNullOrEmpty(e.Message) ? string.Empty : ", Message : " + e.Message;
                    string StackTraceToLog = string.IsNullOrEmpty(e.StackTrace) ? string.Empty : ", StackTrace : " + e.StackTrace;
                    string InnerExceptionToLog = e.InnerException == null ? string.Empty : ", InnerException : " + e.InnerException.ToString();
                    string SourceToLog = string.IsNullOrEmpty(e.Source) ? string.Empty : ", Source : " + e.Source;
                    logUsingBackend((MessageToLog + StackTraceToLog + InnerExceptionToLog + SourceToLog), LoggingType.Error);
                }
                catch { }
            }
        }
    }

}
