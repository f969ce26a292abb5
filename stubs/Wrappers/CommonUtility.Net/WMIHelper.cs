// Stand-in for the maker's common helper library: USB arrival and removal notifications through
// WMI event watchers on Win32_USBControllerDevice.
using System;
using System.Management;

namespace QuavilorVD.CommonMiddleware.CommonUtility.Net
{
    public class WMIHelper
    {
        private const string UsbCondition = "TargetInstance ISA 'Win32_USBControllerDevice'";
        private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(2);

        private ManagementEventWatcher arrivalWatcher;
        private ManagementEventWatcher removalWatcher;

        public delegate void DelegateUSBAdded(object sender, EventArgs e);

        /// <summary>
        /// Calls handler on every USB arrival.
        /// </summary>
        public void AddUSBHandler(DelegateUSBAdded handler)
        {
            arrivalWatcher = Watch(arrivalWatcher, "__InstanceCreationEvent", handler);
        }

        /// <summary>
        /// Calls handler on every USB removal.
        /// </summary>
        public void RemoveUSBHandler(DelegateUSBAdded handler)
        {
            removalWatcher = Watch(removalWatcher, "__InstanceDeletionEvent", handler);
        }

        /// <summary>
        /// Stops and disposes both watchers.
        /// </summary>
        public void DetachUSBHandler()
        {
            foreach (ManagementEventWatcher watcher in new[] { arrivalWatcher, removalWatcher })
            {
                if (watcher != null)
                {
                    watcher.Stop();
                    watcher.Dispose();
                }
            }
            arrivalWatcher = null;
            removalWatcher = null;
        }

        private ManagementEventWatcher Watch(ManagementEventWatcher watcher, string eventClass, DelegateUSBAdded handler)
        {
            bool isNew = watcher == null;
            if (isNew)
            {
                watcher = new ManagementEventWatcher(new WqlEventQuery(eventClass, PollInterval, UsbCondition));
            }
            watcher.EventArrived += (sender, e) => handler(this, EventArgs.Empty);
            if (isNew)
            {
                watcher.Start();
            }
            return watcher;
        }
    }
}
