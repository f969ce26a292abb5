// Stand-in for the maker's video-wall utility library. It simulates the wall of rows x columns
// monitors: each position's ID, connection settings, status and selection, and answers the
// program's questions about a monitor from the simulated hardware profile and state.
using System.Linq;
using System.Net;
using WrapperSimulation;

namespace VideoWallUtilityCLIWrapper
{
    /// <summary>
    /// Keeps one shared instance over the wall state held in SimWall, from which every method reads
    /// and writes. CreateVideoWall sizes the wall to 1 to 15 rows and columns, reuses the monitor
    /// at each index that remains, and clears every monitor's verification. The Update calls and
    /// SetMonitorSelected write one position's settings and ignore an index that SimWall.Get does
    /// not resolve. Every getter goes through Verified, so a missing or unverified monitor gives
    /// false, an empty string, 0 or a 0..0 range, and GetC4CmdData then leaves its ref arguments as
    /// they were. MonitorData.From blanks the model fields and the ACM flag of an unverified
    /// monitor, and DeleteInstance drops the instance and both callbacks.
    /// </summary>
    public enum ConnectionType
    {
        Ethernet,
        RS232
    }

    /// <summary>What a monitor reports through the monitor-update callback.</summary>
    public class MonitorData
    {
        public int m_VWIndex;
        public int m_Volume;
        public int m_InputSource;
        public bool m_PowerOn;
        public int m_RemoteCtrlState;
        public bool m_MuteOn;
        public bool m_IsACM;
        public bool m_IsVerified;
        public string m_ModelName;
        public int m_ModelCode;
        public bool m_IsSelected;

        internal static MonitorData From(SimMonitor m)
        {
            HardwareProfile p = m.Profile;
            return new MonitorData
            {
                m_VWIndex = m.Index,
                m_Volume = m.Volume,
                m_InputSource = m.Source,
                m_PowerOn = m.PowerOn,
                m_RemoteCtrlState = m.RemoteControl,
                m_MuteOn = m.Mute,
                m_IsACM = m.Verified && p.Acm,
                m_IsVerified = m.Verified,
                m_ModelName = m.Verified ? p.ModelName : string.Empty,
                m_ModelCode = m.Verified ? p.ModelCode : 0,
                m_IsSelected = m.Selected
            };
        }
    }

    public class CVideoWallUtility
    {
        public delegate bool MonitorUpdatedCallback(MonitorData monitorData);
        public delegate bool ShowProgressCallback(bool bShow);

        private static readonly object sync = new object();
        private static CVideoWallUtility instance;

        private CVideoWallUtility()
        {
        }

        public static CVideoWallUtility GetInstance()
        {
            lock (sync)
            {
                return instance ?? (instance = new CVideoWallUtility());
            }
        }

        public static void DeleteInstance()
        {
            lock (sync)
            {
                instance = null;
                SimWall.MonitorUpdated = null;
                SimWall.ShowProgress = null;
            }
        }

        /// <summary>
        /// Positions that stay in the wall keep their monitor (its picture state is the panel's);
        /// every connection has to be verified again.
        /// </summary>
        public bool CreateVideoWall(int rows, int columns)
        {
            if (rows < 1 || rows > 15 || columns < 1 || columns > 15)
            {
                return false;
            }
            lock (SimWall.Sync)
            {
                SimMonitor[] old = SimWall.Monitors;
                SimWall.Monitors = Enumerable.Range(0, rows * columns).Select(i => i < old.Length ? old[i] : new SimMonitor(i)).ToArray();
                foreach (SimMonitor m in SimWall.Monitors)
                {
                    m.Verified = false;
                }
                SimWall.Rows = rows;
                SimWall.Columns = columns;
            }
            return true;
        }

        /// <summary>The progress callback is kept but never raised (it must run on the UI thread).</summary>
        public void SetUpdateCallback(MonitorUpdatedCallback onMonitorUpdated, ShowProgressCallback onShowProgress)
        {
            SimWall.MonitorUpdated = onMonitorUpdated;
            SimWall.ShowProgress = onShowProgress;
        }

        public bool IsVideoWallCreated()
        {
            return SimWall.Monitors.Length > 0;
        }

        public bool IsMonitorVerified(int vwIndex)
        {
            SimMonitor m = SimWall.Get(vwIndex);
            return m != null && m.Verified;
        }

        public void UpdateMonitorID(int vwIndex, int monitorId)
        {
            SimMonitor m = SimWall.Get(vwIndex);
            if (m != null) m.Id = monitorId;
        }

        public void UpdateConnectionType(int vwIndex, ConnectionType type)
        {
            SimMonitor m = SimWall.Get(vwIndex);
            if (m != null) m.Ethernet = type == ConnectionType.Ethernet;
        }

        public void UpdateMonitorIPAddress(int vwIndex, IPAddress address)
        {
            SimMonitor m = SimWall.Get(vwIndex);
            if (m != null) m.Ip = address;
        }

        public void UpdateMonitorPort(int vwIndex, string comPort)
        {
            SimMonitor m = SimWall.Get(vwIndex);
            if (m != null) m.Port = comPort;
        }

        public void UpdateMonitorStatus(int vwIndex, bool connected)
        {
            SimMonitor m = SimWall.Get(vwIndex);
            if (m != null) m.Connected = connected;
        }

        /// <summary>A newly selected monitor becomes the last selected one, where the sensor rests.</summary>
        public void SetMonitorSelected(int vwIndex, bool selected)
        {
            SimMonitor m = SimWall.Get(vwIndex);
            if (m != null && selected && !m.Selected) m.SelectedAt = ++SimWall.Selections;
            if (m != null) m.Selected = selected;
        }

        public bool GetPowerStatus(int vwIndex)
        {
            SimMonitor m = Verified(vwIndex);
            return m != null && m.PowerOn;
        }

        public string GetSerialNumber(int vwIndex)
        {
            SimMonitor m = Verified(vwIndex);
            return m == null ? string.Empty : m.SerialNumber;
        }

        public string GetFirmwareVersion(int vwIndex)
        {
            SimMonitor m = Verified(vwIndex);
            return m == null ? string.Empty : m.FirmwareVersion;
        }

        public string GetModelCode(int vwIndex)
        {
            SimMonitor m = Verified(vwIndex);
            return m == null ? string.Empty : m.Profile.ModelCode.ToString("X2");
        }

        public string GetModelName(int vwIndex)
        {
            SimMonitor m = Verified(vwIndex);
            return m == null ? string.Empty : m.Profile.ModelName;
        }

        public int GetModelNumber(int vwIndex)
        {
            SimMonitor m = Verified(vwIndex);
            return m == null ? 0 : m.Profile.ModelNumber;
        }

        /// <summary>RJ45 monitors host the link.</summary>
        public bool GetIsHostLFD(int vwIndex)
        {
            SimMonitor m = Verified(vwIndex);
            return m != null && m.Ethernet;
        }

        /// <summary>1 (MAC protocol) over RJ45, 3 (UDE-B serial) over RS232, 0 when not verified.</summary>
        public int GetFWUpdateProtocolVersion(int vwIndex)
        {
            SimMonitor m = Verified(vwIndex);
            return m == null ? 0 : m.Ethernet ? 1 : 3;
        }

        /// <summary>Returns the number of video sources (non-zero) with the C4 record; 0 when not verified.</summary>
        public int GetC4CmdData(int vwIndex, ref bool flag, ref int v1, ref int v2, ref int v3)
        {
            SimMonitor m = Verified(vwIndex);
            if (m == null)
            {
                return 0;
            }
            HardwareProfile p = m.Profile;
            flag = p.C4Flag;
            v1 = p.C4[0];
            v2 = p.C4[1];
            v3 = p.C4[2];
            return p.VideoSources;
        }

        public void GetRedGainRange(int vwIndex, ref int min, ref int max)
        {
            Range(vwIndex, p => p.Gain, ref min, ref max);
        }

        public void GetGreenGainRange(int vwIndex, ref int min, ref int max)
        {
            Range(vwIndex, p => p.Gain, ref min, ref max);
        }

        public void GetBlueGainRange(int vwIndex, ref int min, ref int max)
        {
            Range(vwIndex, p => p.Gain, ref min, ref max);
        }

        public void GetContrastRange(int vwIndex, ref int min, ref int max)
        {
            Range(vwIndex, p => p.Contrast, ref min, ref max);
        }

        public void GetBrightnessRange(int vwIndex, ref int min, ref int max)
        {
            Range(vwIndex, p => p.Brightness, ref min, ref max);
        }

        private static void Range(int vwIndex, System.Func<HardwareProfile, int[]> which, ref int min, ref int max)
        {
            SimMonitor m = Verified(vwIndex);
            min = m == null ? 0 : which(m.Profile)[0];
            max = m == null ? 0 : which(m.Profile)[1];
        }

        private static SimMonitor Verified(int vwIndex)
        {
            SimMonitor m = SimWall.Get(vwIndex);
            return m != null && m.Verified ? m : null;
        }
    }
}
