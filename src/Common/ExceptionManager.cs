using System;

namespace DorveTra.Common
{
    /// <summary>
    /// A single place for exceptions; at present it only logs them.
    /// </summary>
    public static class ExceptionManager
    {
        /// <summary>
        /// Handles all the exceptions in ACM in one location for easy maintenance.
        /// </summary>
        /// <param name="e">The exception to process.</param>
        public static void HandleException(Exception e)
        {
            Logger.Log(e);
        }
    }
}
