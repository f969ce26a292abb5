// Stand-in for the maker's logging back end. While logging is switched on it appends one line
// (time, level name, message) per call to Result\ACMLogs.txt under the program folder.
using System;
using System.Globalization;
using System.IO;

namespace CommonUtilityCLIWrapper
{
    public class CommonUtilityCLIWrapper
    {
        private const string LogFolder = "Result";
        private const string LogFile = "ACMLogs.txt";

        // Level names in the order of DorveTra.Common.LoggingType.
        private static readonly string[] levelNames = { "Info", "Warn", "Error", "Fatal" };
        private static readonly object instanceLock = new object();
        private static readonly object fileLock = new object();
        private static CommonUtilityCLIWrapper instance;

        // The switch belongs to the back end, so it outlives a deleted instance.
        private static volatile bool isLogging;

        private CommonUtilityCLIWrapper()
        {
        }

        public static CommonUtilityCLIWrapper GetInstance()
        {
            lock (instanceLock)
            {
                return instance ?? (instance = new CommonUtilityCLIWrapper());
            }
        }

        public static void DeleteInstance()
        {
            lock (instanceLock)
            {
                instance = null;
            }
        }

        public void SetLogging(bool enabled)
        {
            isLogging = enabled;
        }

        public void Log(int level, string message)
        {
            if (!isLogging)
                return;

            string levelName = level >= 0 && level < levelNames.Length ? levelNames[level] : level.ToString(CultureInfo.InvariantCulture);
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, levelName, message, Environment.NewLine);
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogFolder);
            lock (fileLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, LogFile), line);
            }
        }
    }
}
