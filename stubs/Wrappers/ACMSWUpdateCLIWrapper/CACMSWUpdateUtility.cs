// Stand-in for the maker's licence and software-update library. Activation is always refused;
// the MAC address is read from this machine; the update check reads a local manifest file named
// by the UpdateManifest entry in the main program's .exe.config (default Update\manifest.xml
// beside the program), for example:
//   <ApplicationUpdate version="1010" url="file:///C:/Updates/Setup.exe" size="52428800" />
// version is the dot-less version, url a file: URL of the installer, size its size in bytes.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Xml.Linq;

namespace ACMSWUpdateCLIWrapper
{
    public class CACMSWUpdateUtility
    {
        private const string ManifestSetting = "UpdateManifest";
        private const string DefaultManifest = @"Update\manifest.xml";
        private const string ActivationRefused = "Activation refused: the licence library is a stand-in that accepts no key.";

        private static readonly object instanceLock = new object();
        private static CACMSWUpdateUtility instance;

        private CACMSWUpdateUtility()
        {
        }

        public static CACMSWUpdateUtility GetInstance()
        {
            lock (instanceLock)
            {
                return instance ?? (instance = new CACMSWUpdateUtility());
            }
        }

        /// <summary>
        /// Refuses every key file; an empty string would mean valid.
        /// </summary>
        public string ValidateActivationKeyFile(string keyFilePath, string licenseKey)
        {
            return ActivationRefused;
        }

        /// <summary>
        /// Refuses every activation; an empty string would mean success.
        /// </summary>
        public string FreeLicenseOnlineActivate(string freeLicenseKey, string companyName, string division, string address, string phoneNo, string emailAddress)
        {
            return ActivationRefused;
        }

        /// <summary>
        /// MAC address of the first operational non-loopback interface, or an empty string.
        /// </summary>
        public string GetMACaddress()
        {
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(nic =>
                nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return adapter == null ? string.Empty : adapter.GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// True, with url, newVersion and fileSize filled, only when the manifest names a newer
        /// version than oldVersion, an installer on this machine and its size.
        /// </summary>
        public bool CheckForApplicationUpdate(ref string url, ref string oldVersion, ref string newVersion, ref string fileSize)
        {
            string manifestPath = ConfigurationManager.AppSettings[ManifestSetting];
            if (string.IsNullOrEmpty(manifestPath))
                manifestPath = DefaultManifest;

            manifestPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, manifestPath.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(manifestPath))
                return false;

            XElement manifest = XElement.Load(manifestPath);
            string version = (string)manifest.Attribute("version");
            string installer = (string)manifest.Attribute("url");
            string size = (string)manifest.Attribute("size");
            long available, running;
            Uri installerUri;
            if (!long.TryParse(version, NumberStyles.None, CultureInfo.InvariantCulture, out available)
                || !long.TryParse(oldVersion, NumberStyles.None, CultureInfo.InvariantCulture, out running)
                || available <= running
                || !Uri.TryCreate(installer, UriKind.Absolute, out installerUri) || !installerUri.IsFile
                || string.IsNullOrEmpty(size))
                return false;

            url = installer;
            newVersion = version;
            fileSize = size;
            return true;
        }
    }
}
