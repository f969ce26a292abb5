// Stand-in for the maker's updater program. Reads the UpdaterArguments file from %TEMP%, waits
// for the main program to exit, runs the installer and waits for it, deletes the argument file
// and starts the main program again. Without a readable argument file it only starts the main
// program.
using ACMApplicationUpdater.Model;
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace ACMApplicationUpdater
{
    internal static class Program
    {
        private const string MAIN_APP_EXE_PATH = "AlbeRex.exe";

        private static void Main(string[] args)
        {
            string argumentFile = Path.Combine(Path.GetTempPath(), AppDataContext.FILENAME);
            UpdaterArguments arguments = null;
            try
            {
                using (FileStream stream = File.OpenRead(argumentFile))
                {
                    arguments = (UpdaterArguments)new XmlSerializer(typeof(UpdaterArguments)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                // Missing or unreadable: only the main program is started.
            }

            string mainApp = MAIN_APP_EXE_PATH;
            if (arguments != null)
            {
                mainApp = arguments.MainApplicationExecutablePath;
                foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(mainApp)))
                {
                    process.WaitForExit();
                }

                using (Process installer = Process.Start(arguments.ExecutablePath, arguments.CommandLineArguments))
                {
                    installer.WaitForExit();
                }
                File.Delete(argumentFile);
            }

            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Process.Start(new ProcessStartInfo(Path.Combine(folder, mainApp)) { WorkingDirectory = folder });
        }
    }
}
