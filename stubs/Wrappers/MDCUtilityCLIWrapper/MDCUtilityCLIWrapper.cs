// Stand-in for the maker's monitor-control (MDC) library. It changes the simulated monitors'
// power, source, volume, mute and IR-remote state, reports them through the video wall's
// monitor-update callback, and simulates the serial (STM32) firmware update.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WrapperSimulation;

namespace MDCUtilityCLIWrapper
{
    /// <summary>One monitor of a serial firmware update and its outcome.</summary>
    public class UpdateMonitor
    {
        public int videoWallIndex;
        public int uploadFWSuccessful;
        public bool updateSuccessful;

        public UpdateMonitor(int videoWallIndex)
        {
            this.videoWallIndex = videoWallIndex;
        }
    }

    public class MDCUtilityCLIWrapper
    {
        public delegate void ShowFwUpdateProgress(int percentage);

        public event ShowFwUpdateProgress OnShowFwUpdateProgress;

        private static readonly object sync = new object();
        private static MDCUtilityCLIWrapper instance;

        private MDCUtilityCLIWrapper()
        {
        }

        public static MDCUtilityCLIWrapper GetInstance()
        {
            lock (sync)
            {
                return instance ?? (instance = new MDCUtilityCLIWrapper());
            }
        }

        /// <summary>Acts on the listed monitor IDs (all of them, or the selected ones).</summary>
        public void ChangePower(bool applyToAll, int powerMode, int powerOnDelay, List<int> connectedMonitorIds)
        {
            Apply(applyToAll, m =>
            {
                if (m.Id.HasValue && connectedMonitorIds != null && connectedMonitorIds.Contains(m.Id.Value))
                {
                    m.PowerOn = powerMode == 1;
                    m.PowerOnDelay = powerOnDelay;
                    return true;
                }
                return false;
            });
        }

        public void ChangeSource(bool applyToAll, int videoInput)
        {
            Apply(applyToAll, m => { m.Source = videoInput; return true; });
        }

        public void ChangeVolume(bool applyToAll, int volume)
        {
            Apply(applyToAll, m => { m.Volume = volume; return true; });
        }

        public void MuteVolume(bool applyToAll, bool mute)
        {
            Apply(applyToAll, m => { m.Mute = mute; return true; });
        }

        public void EnableRemoteControl(bool applyToAll, int enable)
        {
            Apply(applyToAll, m => { m.RemoteControl = enable == 1 ? 1 : 0; return true; });
        }

        /// <summary>Records the key; a key press changes no reported state.</summary>
        public void RemoteKeyPressed(bool applyToAll, int keyCode)
        {
            foreach (SimMonitor m in Targets(applyToAll))
            {
                m.LastKey = keyCode;
            }
        }

        public void GetCurrentLFDSettings(bool flag)
        {
            Apply(true, m => true);
        }

        public void DeleteAllConnections()
        {
            foreach (SimMonitor m in SimWall.Monitors)
            {
                m.Verified = false;
            }
        }

        /// <summary>
        /// Succeeds for verified RS232 monitors when the firmware file can be read; the new
        /// firmware version is the package's (info.txt).
        /// </summary>
        public void STM32FWUpdate(string firmwarePath, List<UpdateMonitor> monitors)
        {
            bool readable = CanRead(firmwarePath);
            for (int i = 0; i < monitors.Count; i++)
            {
                SimMonitor m = SimWall.Get(monitors[i].videoWallIndex);
                bool ok = readable && m != null && m.Verified && !m.Ethernet;
                for (int step = 0; step < 4; step++)
                {
                    Progress((i * 4 + step) * 100 / (monitors.Count * 4));
                }
                if (ok)
                {
                    m.Firmware = PackageVersion(firmwarePath) ?? m.Firmware;
                }
                monitors[i].uploadFWSuccessful = ok ? 1 : 0;
                monitors[i].updateSuccessful = ok;
            }
            Progress(100);
        }

        internal static bool CanRead(string path)
        {
            try
            {
                using (FileStream file = File.OpenRead(path))
                {
                    return file.Length > 0;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The version a firmware package carries, read as the program reads it: "NAME number" in
        /// info.txt two folders above the file gives "NAME-number". Null when there is none, and
        /// the monitor keeps its version.
        /// </summary>
        internal static string PackageVersion(string path)
        {
            try
            {
                string info = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(path)), "info.txt")).Trim();
                int space = info.LastIndexOf(' ');
                return space > 0 ? info.Substring(0, space).Trim() + "-" + info.Substring(space + 1) : null;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private void Progress(int percentage)
        {
            var handler = OnShowFwUpdateProgress;
            if (handler != null)
            {
                handler(percentage);
            }
        }

        private static IEnumerable<SimMonitor> Targets(bool applyToAll)
        {
            return SimWall.Monitors.Where(m => m.Verified && (applyToAll || m.Selected)).ToList();
        }

        /// <summary>Changes the verified (and, unless applyToAll, selected) monitors and reports each changed one.</summary>
        private static void Apply(bool applyToAll, System.Func<SimMonitor, bool> change)
        {
            foreach (SimMonitor m in Targets(applyToAll))
            {
                if (change(m))
                {
                    SimWall.Report(m);
                }
            }
        }
    }
}
