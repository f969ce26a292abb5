/*
 * Appends timestamped, pipe-separated log lines to a daily text file under "MCE Log" in the
 * current directory, with a static lock so threads don't interleave writes. The static constructor
 * loads Config.xml first, and its AutoLogging flag decides whether Write logs at all. Each written
 * line is also passed to LogWritedEvent subscribers.
 */
using System;
using System.IO;
using System.Threading;
using DorveTra.MCE.DataModel;

namespace DorveTra.MCE
{
    public static class Logger
    {
        public enum Level { Error , Info, Warn}
        public delegate void LogWritedEventHandler(string LogStr);
        public static event LogWritedEventHandler LogWritedEvent;
        
        static object lockoObj = new object();
        static DataModel.Config Config = new DataModel.Config();

        static Logger()
        {
            SaveFile.Read(Environment.CurrentDirectory, "Config.xml", ref Logger.Config);
        }       
       
        public static void Write(string Dept, string SubDept, Level lev, string Msg)
        {
            if (!Config.AutoLogging) 
                return;

            // PadRight only widens to 10 columns and never truncates, so longer names push the
            // later columns out of line.
            Dept    = Dept.PadRight(10, ' ');
            SubDept = SubDept.PadRight(10, ' ');
            string Level = lev.ToString().PadRight(5, ' ');
            string LogFolder = Environment.CurrentDirectory + "\\MCE Log\\";
            string preStr = "{0} | {1} | {2} | {3} | {4} " + "\r\n";
            string logStr = string.Format(preStr, DateTime.Now.ToString("HH:mm:ss.fff"), Dept, SubDept, Level, Msg);
            // The file name changes with the date, so each day starts a new file.
            string fileName = "Log_" + DateTime.Today.ToString("yyMMdd") + ".txt";

            try
            {
                Monitor.Enter(lockoObj);
               
                File.AppendAllText(LogFolder + fileName, logStr);
            }
            catch (DirectoryNotFoundException e)
            {
                // Creates the missing folder and retries once; an exception from this retry is not
                // caught here and reaches the caller.
                Directory.CreateDirectory(LogFolder);
                File.AppendAllText(LogFolder + fileName, logStr);
            }
            catch (Exception e)
            {
                //파일이 사용중이라 쓸 수 없는것.
                return;
            }
            finally
            {
                Monitor.Exit(lockoObj);
                // Because this runs in finally, subscribers get the line even when writing failed,
                // and they run after the lock is released.
                if(LogWritedEvent != null)
                    LogWritedEvent(logStr);
            }
        }
    }
}
