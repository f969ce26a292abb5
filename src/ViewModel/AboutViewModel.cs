/*
 * Holds the state and commands of the About dialog. It shows the running assembly version, checks
 * for a newer release on a BackgroundWorker, and persists the user's check-for-update choice. The
 * constructor wires three commands, then UpdateAvailable shows a placeholder, starts the worker
 * and loads the saved choice from the config file. The worker's CheckForUpdate fills
 * CurrentVersion, LastVersion and downloadURL. The completion handler compares the two versions
 * and, when they differ, flags an update and moves the dialog's buttons. OnClose writes the choice
 * back and closes the window, and OnUpdate does the same before downloading from downloadURL.
 */
using DorveTra.Common;
using DorveTra.UserControls;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace DorveTra.ViewModel
{
    public class AboutViewModel : ViewModelBase
    {
        private string currentVersion;
        /// <summary>
        /// Passed by ref to the version lookup, which can write it directly without a change
        /// notification; the LastVersion setter is used afterwards to publish the shown value.
        /// </summary>
        private string lastVersion;
        private bool isUpdateAvailble;
        private bool isCheckForUpdate;
        /// <summary>
        /// Stays empty until a successful version check writes it by ref, so OnUpdate run before
        /// that passes an empty URL.
        /// </summary>
        private string downloadURL = string.Empty;
        private ICommand openLicenseCommmand;
        private ICommand updateCommand;
        private ICommand closeCommand;
        /// <summary>
        /// Used only to reach btnUpdate and btnClose when an update is found; a null dialog skips
        /// that layout change.
        /// </summary>
        private readonly AboutView parentDialog = null;

        public AboutViewModel(AboutView parentDialog)
        {
            this.parentDialog = parentDialog;

            OpenLicenseCommmand = new DelegateCommand<object>(OpenLicense_ViewDetails_Click);
            CloseCommand = new DelegateCommand<object>(OnClose);
            UpdateCommand = new DelegateCommand<object>(OnUpdate);

            // Overwritten moments later by UpdateAvailable with the value read from the config
            // file.
            IsCheckForUpdate = true;
            UpdateAvailable();
        }

        private void OpenLicense_ViewDetails_Click(object win)
        {
            OpenLicense license = new OpenLicense();
            // The command parameter is expected to be the owning window; any other object leaves
            // Owner null.
            license.Owner = win as Window;
            license.ShowDialog();
        }

        private void OnUpdate(object win)
        {
            // Closing first persists the check-for-update setting before the download starts.
            OnClose(win);
            UIHelpers.DownloadBinaryFromURL(downloadURL, "1000");
        }

        private void OnClose(object win)
        {
            var configXML = new QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper();
            configXML.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
            var xDoc = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.Parse(configXML.XDoc.ToString());
            var xUpdateElement = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SelectElement(xDoc, StringConstants.CONFIG_UPDATECONFIG);
            // Stored as "1" or "0"; UpdateAvailable reads back only "1" as true.
            QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SetAttribute(xUpdateElement, StringConstants.CHECK_FOR_UPDATE_ELEMENT, IsCheckForUpdate ? "1" : "0");
            // Saves the edited document over the file it was loaded from, with only this attribute
            // changed.
            xDoc.Save(configXML.FilePath);

            // A parameter that is not a Window leaves the window open, though the setting has
            // already been saved.
            var parentWin = win as Window;
            if (parentWin != null)
                parentWin.Close();
        }

        #region Properties

        public string CurrentVersion
        {
            get
            {
                return this.currentVersion;
            }

            set
            {
                this.currentVersion = value;
                this.OnPropertyChanged("CurrentVersion");
            }
        }

        public string LastVersion
        {
            get
            {
                return this.lastVersion;
            }

            set
            {
                this.lastVersion = value;
                this.OnPropertyChanged("LastVersion");
            }
        }

        public bool IsUpdateAvailable
        {
            get
            {
                return this.isUpdateAvailble;
            }

            set
            {
                this.isUpdateAvailble = value;
                this.OnPropertyChanged("IsUpdateAvailable");
            }
        }

        public bool IsCheckForUpdate
        {
            get
            {
                return this.isCheckForUpdate;
            }

            set
            {
                this.isCheckForUpdate = value;
                this.OnPropertyChanged("IsCheckForUpdate");
            }
        }

        public ICommand OpenLicenseCommmand
        {
            get
            {
                return this.openLicenseCommmand;
            }

            set
            {
                this.openLicenseCommmand = value;
                this.OnPropertyChanged("OpenLicenseCommmand");
            }
        }

        public ICommand UpdateCommand
        {
            get
            {
                return this.updateCommand;
            }

            set
            {
                this.updateCommand = value;
                this.OnPropertyChanged("UpdateCommand");
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }

            set
            {
                this.closeCommand = value;
                this.OnPropertyChanged("CloseCommand");
            }
        }
        #endregion

        private void UpdateAvailable()
        {
            string osVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Placeholder shown until the worker replaces CurrentVersion with a real version
            // string.
            CurrentVersion = "Checking for Update..";
            LastVersion = osVersion;
            var workerThread = new BackgroundWorker();
            workerThread.RunWorkerCompleted += workerThread_RunWorkerCompleted;
            workerThread.DoWork += workerThread_DoWork;
            // Clears the captured local once RunWorkerCompleted disposes the worker.
            workerThread.Disposed += (o, e) =>
            {
                workerThread = null;
            };

            workerThread.RunWorkerAsync();
            var configXML = new QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper();
            configXML.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
            var xDoc = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.Parse(configXML.XDoc.ToString());
            var xUpdateElement = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SelectElement(xDoc, StringConstants.CONFIG_UPDATECONFIG);
            // Any attribute value other than "1" yields false.
            IsCheckForUpdate = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.GetAttribute(xUpdateElement, StringConstants.CHECK_FOR_UPDATE_ELEMENT) == "1";
        }

        private void workerThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var cleanable = sender as IDisposable;
            if (cleanable != null)
            {
                cleanable.Dispose();
            }

            // A failed or empty check sets both to the running version, so only a found newer
            // version makes them differ.
            if (CurrentVersion != LastVersion)
            {
                IsUpdateAvailable = true;

                if (null != parentDialog)
                {
                    // Margins change only when an update is found; otherwise the layout set by the
                    // view stays as it is.
                    parentDialog.btnUpdate.Margin = new Thickness(0, 0, 0, 0);
                    parentDialog.btnClose.Margin = new Thickness(4, 0, 0, 0);
                }
            }
        }

        void workerThread_DoWork(object sender, DoWorkEventArgs e)
        {
            CheckForUpdate();
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets the catch below also receive corrupted-state
        /// exceptions such as access violations, so a failure inside the lookup is logged instead
        /// of ending the process.
        /// </summary>
        [System.Security.SecurityCritical]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        private void CheckForUpdate()
        {
            string fileSize = string.Empty;
            string osVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string osversionzip = osVersion.Replace(".", "");
            LastVersion = osVersion;
            try
            {
                // On success the call fills downloadURL, the lastVersion field and fileSize
                // through ref; fileSize is not used afterwards.
                if (UIHelpers.GetNewVersionDetails(osversionzip, ref downloadURL, ref lastVersion, ref fileSize))
                {
                    // CurrentVersion takes the formatted newest version and LastVersion the
                    // running one, so the completion handler sees them differ unless FormatVersion
                    // returns exactly the running version's text.
                    CurrentVersion = UIHelpers.FormatVersion(lastVersion);
                    LastVersion = osVersion;
                }
                else
                {
                    // No newer version: both are equal, so no update is offered.
                    CurrentVersion = osVersion;
                    LastVersion = osVersion;
                }
            }
            catch (Exception ex)
            {
                // Any failure is treated like no update and logged.
                CurrentVersion = osVersion;
                LastVersion = osVersion;
                Logger.Log(ex);
            }
        }
    }

}
