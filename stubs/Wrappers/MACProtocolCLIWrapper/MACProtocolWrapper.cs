// Stand-in for the maker's LAN firmware-update (MAC protocol) library. It answers from the
// simulated RJ45 monitors of the wall and simulates the firmware update; nothing leaves the machine.
using System.Linq;
using System.Net;
using WrapperSimulation;

namespace MACProtocolCLIWrapper
{
    public class MACProtocolWrapper
    {
        public delegate void ShowFwUpdateProgress(string ip, int percentage);

        public event ShowFwUpdateProgress OnShowFwUpdateProgress;

        private static readonly object sync = new object();
        private static MACProtocolWrapper instance;

        private MACProtocolWrapper()
        {
        }

        public static MACProtocolWrapper GetInstance()
        {
            lock (sync)
            {
                return instance ?? (instance = new MACProtocolWrapper());
            }
        }

        public bool FetchInitialData(string ip, ref string firmwareCode, ref string modelName, ref string firmware, ref string serialNumber)
        {
            SimMonitor m = Find(ip);
            if (m == null)
            {
                return false;
            }
            firmwareCode = m.FirmwareVersion;
            modelName = m.Profile.ModelName;
            firmware = m.FirmwareVersion;
            serialNumber = m.SerialNumber;
            return true;
        }

        /// <summary>
        /// Succeeds when a verified RJ45 monitor has this IP and the file can be read; the new
        /// firmware version is the package's (info.txt). Safe to call for several IPs at once.
        /// </summary>
        public bool UpdateLFDFirmware(int protocol, string ip, string firmwarePath, string currentVersion)
        {
            SimMonitor m = Find(ip);
            bool ok = m != null && global::MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.CanRead(firmwarePath);
            for (int percentage = 0; percentage <= 100; percentage += 25)
            {
                var handler = OnShowFwUpdateProgress;
                if (handler != null && (ok || percentage == 0))
                {
                    handler(ip, percentage);
                }
            }
            if (ok)
            {
                m.Firmware = global::MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.PackageVersion(firmwarePath) ?? m.Firmware;
            }
            return ok;
        }

        private static SimMonitor Find(string ip)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip ?? string.Empty, out address))
            {
                return null;
            }
            return SimWall.Monitors.FirstOrDefault(m => m.Verified && m.Ethernet && address.Equals(m.Ip));
        }
    }
}
