/*
 * Shows version details in a popup and checks for an update on a BackgroundWorker so the window
 * stays responsive. CheckForUpdate writes the currentVersion and latestVersion fields and
 * _downloadURL directly, off the UI thread. The completion handler then pushes those fields
 * through the bound properties and shows the update button when the two values differ. The
 * constructor reads the check-for-update flag from the config file, and Cancel writes it back.
 */
namespace DorveTra.UserControls
{
    using DorveTra.GUIHelpers;
    using DorveTra.Common;
    using System;
    using System.Reflection;
    using System.Windows;
    using System.ComponentModel;
    using QuavilorVD.CommonMiddleware.CommonUtility.Net;
    using System.Security;
    using System.Runtime.ExceptionServices;
    
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : BasePopupWindow, INotifyPropertyChanged
    {
        #region Private Properties

        private string currentVersion;
        private string lastVersion;

        #endregion

        /// <summary>
        /// Starts false and is set true only by the completion handler when the two version strings
        /// differ.
        /// </summary>
        private bool isUpdateAvailable = false;

        /// <summary>
        /// True if update is available, False otherwise
        /// </summary>
        public bool IsUpdateAvailable
        { 
            get
            {
                return isUpdateAvailable;
            }
            set
            {
                isUpdateAvailable = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsUpdateAvailable"));
            }
        }

        /// <summary>
        /// Current version of ACMaven
        /// </summary>
        public string CurrentVersion
        { 
            get
            {
                return currentVersion;
            }
            set
            {
                currentVersion = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentVersion"));
            }
        }

        /// <summary>
        /// Latest version of ACMaven
        /// </summary>
        public string LastVersion
        { 
            get
            {
                return lastVersion;
            }
            set
            {
                lastVersion = value;
                OnPropertyChanged(new PropertyChangedEventArgs("LastVersion"));
            }
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Property change notification support
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires property change event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Raising with no subscribers is skipped, so property setters can run before bindings
            // attach.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        #endregion

        #region Private Properties
        /// <summary>
        /// Latest version of ACMaven
        /// </summary>
        private string latestVersion;

        #endregion

        #region Constructor

        /// <summary>
        /// Stays empty unless the update lookup succeeds, and is read when the update button is
        /// clicked.
        /// </summary>
        string _downloadURL = string.Empty;

        /// <summary>
        /// Default constructor
        /// </summary>
        public About()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Loaded += About_Loaded;

            //Hide the download button if update is unavailable
            btnUpdate.Visibility = IsUpdateAvailable ? Visibility.Visible : Visibility.Collapsed;
            // Only the value "1" ticks the box; any other value, including a missing one, leaves
            // it unchecked.
            XMLHelper xmlHelper = new XMLHelper();
            xmlHelper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
            chkUpdate.IsChecked = (xmlHelper.ReadFromConfig(StringConstants.CHECK_FOR_UPDATE_ELEMENT) == "1" ? true : false);
        }

        #endregion

        #region Events

        private void About_Loaded(object sender, RoutedEventArgs e)
        {
            string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Until the worker finishes, CurrentVersion shows a placeholder and LastVersion shows
            // the running assembly version.
            CurrentVersion = "Checking for Update..";
            LastVersion = assemblyVersion;

            BackgroundWorker workerThread = new BackgroundWorker();
            workerThread.RunWorkerCompleted += workerThread_RunWorkerCompleted;

            workerThread.DoWork += workerThread_DoWork;
            // Disposing the worker from the completion handler raises Disposed, which clears this
            // captured local.
            workerThread.Disposed += (o, ex) => workerThread = null;
            workerThread.RunWorkerAsync();
        }

        private void workerThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The sender is the BackgroundWorker created in About_Loaded.
            IDisposable disposable = sender as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }

            // The worker wrote only the backing fields, so assigning each one back through its
            // property is what raises PropertyChanged for the bindings.
            CurrentVersion = currentVersion;
            LastVersion = latestVersion;

            // When the lookup fails or throws, both fields hold the assembly version, so they
            // match and the button stays collapsed.
            if (currentVersion !=latestVersion)
            {
                IsUpdateAvailable = true;
                btnUpdate.Visibility = Visibility.Visible;
            }
        }

        private void workerThread_DoWork(object sender, DoWorkEventArgs e)
        {
           CheckForUpdate();
        }

        private void Update_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Uses the URL stored by CheckForUpdate after the window is already closed.
            UIHelpers.DownloadBinaryFromURL(_downloadURL, "1000");
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            XMLHelper xmlHelper = new XMLHelper();
            xmlHelper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
            // Writes "1" or "0", the same values the constructor reads. The flag is saved only on
            // this path, not when Update is clicked.
            xmlHelper.UpdateConfig(StringConstants.CHECK_FOR_UPDATE_ELEMENT, chkUpdate.IsChecked.Value ? "1" : "0");
            this.Close();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// With this attribute, the catch block below can also receive corrupted-state exceptions
        /// under .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void CheckForUpdate()
        {
            string downloadURL = string.Empty;
            string fileSize = string.Empty;
            latestVersion = string.Empty;
            string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            currentVersion = assemblyVersion.Replace(".", string.Empty);
            try
            {
                if (UIHelpers.GetNewVersionDetails(currentVersion, ref downloadURL, ref latestVersion, ref fileSize))
                {
                    _downloadURL = downloadURL;
                    // On success, currentVersion takes the formatted version returned by the
                    // lookup and latestVersion takes the assembly version.
                    currentVersion = UIHelpers.FormatVersion(latestVersion);
                    latestVersion = assemblyVersion;
                }
                else
                {
                    currentVersion = assemblyVersion;
                    latestVersion = assemblyVersion;
                }
            }
            catch (Exception ex)
            {
                currentVersion = assemblyVersion;
                latestVersion = assemblyVersion;
                Logger.Log(ex);
            }

        }

        #endregion

    }
}
