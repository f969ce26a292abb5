// Stand-in for the maker's common helper library: application-level services of this machine
// (serial port list, keeping windows inside the work area, keeping the display awake, write
// access to the program folder, single instance, network availability).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace QuavilorVD.CommonMiddleware.CommonUtility.Net
{
    public static class ApplicationHelper
    {
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;

        // Held for the lifetime of the process once EnsureSingleInstance has created it.
        private static Mutex singleInstanceMutex;

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        /// <summary>
        /// Serial port names of this machine, COM2 before COM10; empty when there are none.
        /// </summary>
        public static List<string> GetCOMPorts()
        {
            List<string> ports = new List<string>(SerialPort.GetPortNames());
            ports.Sort((a, b) => a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b));
            return ports;
        }

        /// <summary>
        /// Keeps a Window's size and position inside the primary work area, which is given in
        /// device-independent units at the current DPI. Other elements are left as they are.
        /// </summary>
        public static void SetDpiSafeResolution(FrameworkElement element)
        {
            Window window = element as Window;
            if (window == null)
                return;

            Rect area = SystemParameters.WorkArea;
            window.MaxWidth = area.Width;
            window.MaxHeight = area.Height;
            window.Left = KeepInside(window.Left, window.Width, area.Left, area.Width);
            window.Top = KeepInside(window.Top, window.Height, area.Top, area.Height);
        }

        /// <summary>
        /// Asks the system to keep the display on while the program runs.
        /// </summary>
        public static void PreventMonitorSleep()
        {
            SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED);
        }

        /// <summary>
        /// True only when the program folder, where the config file is saved, is not writable.
        /// </summary>
        public static bool CheckForAdminPrivilege()
        {
            string probe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// False when another instance of the program already holds the named mutex.
        /// </summary>
        public static bool EnsureSingleInstance()
        {
            bool createdNew;
            Mutex mutex = new Mutex(true, @"Local\" + AppDomain.CurrentDomain.FriendlyName + ".SingleInstance", out createdNew);
            if (createdNew)
            {
                singleInstanceMutex = mutex;
            }
            else
            {
                mutex.Dispose();
            }
            return createdNew;
        }

        public static bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        private static double KeepInside(double position, double size, double start, double length)
        {
            if (double.IsNaN(position))
                return position;

            double extent = double.IsNaN(size) ? 0 : Math.Min(size, length);
            return Math.Max(start, Math.Min(position, start + length - extent));
        }
    }
}
