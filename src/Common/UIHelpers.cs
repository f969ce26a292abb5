/*
 * Gathers static helpers for the WPF client: process-wide settings kept in static properties,
 * visual-tree searches, license validation and activation, an application update flow, and XML
 * file and copy utilities. License, MAC and update queries go through the CACMSWUpdateUtility
 * singleton, and activation and the update check first test ApplicationHelper.IsNetworkAvailable.
 * The update flow runs in a fixed order: GetNewVersionDetails supplies a URL and size, then
 * DownloadBinaryFromURL creates the shared progressDialog and downloads into a temp .exe. The
 * WebClient handlers then update that dialog and, on success, hand it UpdateCompleted, which
 * writes UpdaterArguments through WriteToXML, starts the updater and shuts the application down.
 * The file helpers catch their own exceptions and report through message boxes, the log or a
 * false/null/default result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Collections.Concurrent;
using System.Windows.Input;
using System.Net;
using DorveTra.UserControls;
using DorveTra.GUIHelpers;
using CommonUtilityCLIWrapper;
using ACMApplicationUpdater;
using ACMApplicationUpdater.Model;
using VideoWallUtilityCLIWrapper;
using System.Reflection;
using ACMSWUpdateCLIWrapper;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System.Windows.Documents;
using System.Xml.Linq;

namespace DorveTra.Common
{
    /// <summary>
    /// Must stay static and non-generic because it declares the FindAncestor extension method.
    /// </summary>
    public static class UIHelpers
    {
        /// <summary>
        /// to fetch configured flag details.
        /// </summary>
       public static bool IsCheckForUpdate
        {
            // When this is false, UpdateCompleted asks for confirmation before closing the program
            // to run the updater; when true it proceeds without asking.
            get;
            set;
        }

        /// <summary>
        /// To fetch NUCYRatio from the config file
        /// </summary>
        public static double NUCYRatio
        {
            get;
            set;
        }

        /// <summary>
        /// Static auto-property: a single value shared by the whole process that holds its type's
        /// default until a caller assigns it; the settings properties around it work the same way.
        /// </summary>
        public static GammaVerificationStatus IsGammaVerification
        {
            get;
            set;
        }

        public static PictureSettingMode PictureMode
        {
            get;
            set;
        }

        public static UniformityProceedSetting UniProceedSetting
        {
            get;
            set;
        }

        public static UniformityVerificationSetting UniVerSetting
        {
            get;
            set;
        }

        /// <summary>
        /// To Check whethe the license is valid
        /// </summary>
        public static bool IsLicenseValid
        {
            get;
            set;
        }

        private const int THREE = 3;
        private const int FIVE = 5;
        private const int SEVEN = 7;

        #region extension UIHelpers
        // walks up the visual tree to obtain the nearest ancestor of the given type
        public static T FindAncestor<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            // Starts with the object itself, so an object already of type T gets itself back;
            // otherwise it climbs one visual parent per pass and returns null once the root's null
            // parent is reached.
            DependencyObject target = dependencyObject;
            do
            {
                if (target is T)
                {
                    return (T)target;
                }
                target = VisualTreeHelper.GetParent(target);
            }
            while (target != null);
            return null;
        }

        public static T GetFirstChildOfType<T>(DependencyObject visual) where T : DependencyObject
        {
            //To find the first child of particular type in WPF visual tree
            int totalCount = VisualTreeHelper.GetChildrenCount(visual);

            // An element with no children ends this branch of the search at once.
            if (totalCount < 1)
            {
                return null;
            }

            // All direct children are checked before any recursion, so a match one level down
            // beats a deeper one inside an earlier child: with children A (a Grid holding a
            // TextBox) and B (a TextBox), searching for TextBox returns B.
            for (int i = 0; i < totalCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(visual, i);
                if (child is T)
                {
                    return (T)child;
                }
            }

            // Only when no direct child matches does the search go depth-first into each child in
            // order, returning the first non-null result.
            for (int i = 0; i < totalCount; i++)
            {
                T obj = GetFirstChildOfType<T>(VisualTreeHelper.GetChild(visual, i));
                if (obj != null)
                {
                    return obj;
                }
            }

            return null;
        }
        #endregion extension UIHelpers

        public static int[] GetMonitorIDCollection(int min, int max)
        {
            // Fills consecutive IDs from min through max inclusive, e.g. min 1 and max 4 give [1,
            // 2, 3, 4]. A max of min - 1 gives an empty array, a smaller max makes the length
            // negative and the allocation throws, and incrementing min changes only the local
            // copy.
            int[] listId = new int[max - min + 1];
            for (int i = 0; i < listId.Length; i++)
            {
                listId[i] = min;
                min++;
            }
            return listId;
        }
        public static string ValidateFreeLicense(string strKeyFilePath, string strLicenseKey)
        {
            // Only an empty result from ValidateActivationKeyFile leads to storing the key; any
            // other string is returned unchanged without touching the disk.
            string retString = CACMSWUpdateUtility.GetInstance().ValidateActivationKeyFile(strKeyFilePath, strLicenseKey);
            if (retString == String.Empty)
            {
                // Any failure while creating the folder or copying is swallowed, so the caller
                // gets the same validation result whether or not the key was stored.
                try
                {
                    string actKeyPath = System.Environment.GetEnvironmentVariable("APPDATA");
                    // The key is kept under the APPDATA folder in ColorExpert\Key\, the same
                    // folder ActivateFreeLicense creates.
                    actKeyPath += "\\ColorExpert\\Key\\";
                    if (!System.IO.Directory.Exists(actKeyPath))
                        System.IO.Directory.CreateDirectory(actKeyPath);

                    string actName = actKeyPath + "act.key";

                    // An existing act.key is never overwritten; the copy's name is act plus the
                    // source file's extension, so lic.key is stored as act.key in that folder.
                    if (!System.IO.File.Exists(actName))
                    {
                        FileInfo finfo = new FileInfo(strKeyFilePath);
                        if (finfo.Exists)
                        {
                            string sKeyPath = "act";
                            finfo.CopyTo(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}{1}{2}", actKeyPath, sKeyPath, finfo.Extension));
                        }
                    }
                }
                catch
                { }

            }
            return retString;
        }

        public static string ActivateFreeLicense(string strfreeLicenseKey, string companyName, string division, string address, string phoneNo, string emailAddress)
        {
            string retString = String.Empty;
            // Without a network no activation is attempted and a fixed message is returned.
            // Otherwise the key folder is created before the online call, any exception from
            // either step yields the fixed "Some Problem Occur" text, and on success the utility's
            // return string is passed through.
            if (ApplicationHelper.IsNetworkAvailable())
            {
                try
                {

                    string keyFolderPath = System.Environment.GetEnvironmentVariable("APPDATA");
                    keyFolderPath += "\\ColorExpert\\Key";
                    if (!System.IO.Directory.Exists(keyFolderPath))
                        System.IO.Directory.CreateDirectory(keyFolderPath);

                    retString = CACMSWUpdateUtility.GetInstance().FreeLicenseOnlineActivate(strfreeLicenseKey, companyName, division, address, phoneNo, emailAddress);
                }
                catch
                {
                    retString = "Some Problem Occur";
                }
            }
            else
            {
                retString = "Please check Connection";
            }

            return retString;
        }

        public static string getPCMACAdress()
        {
            return CACMSWUpdateUtility.GetInstance().GetMACaddress();
        }

        public static bool GetNewVersionDetails(string oldVers, ref string url, ref string newVers, ref string fileSize)
        {
            bool retVal = false;

            // With no network the method returns false and leaves url, newVers and fileSize as the
            // caller passed them.
            if (ApplicationHelper.IsNetworkAvailable())
            {
                // oldVers is handed on by reference, but it is a value parameter of this method,
                // so any change the utility makes to it never reaches the caller.
                retVal = CACMSWUpdateUtility.GetInstance().CheckForApplicationUpdate(ref url, ref oldVers, ref newVers, ref fileSize);
            }

            return retVal;
        }

        public static bool bIsCACalibratorIntialize { get; set; }
        public static bool bIsColorMunkiCalibratorIntialize { get; set; }
        public static bool bIsI1ProCalibratorIntialize { get; set; }

        public static bool DownloadBinaryFromURL(string remoteUri, string fileSize)
        {
            bool retVal = false;
            // The dialog is created and stored in the shared static field before the argument
            // check, so every call replaces the dialog the event handlers use, even when nothing
            // is downloaded.
            progressDialog = new DownloadProgress();
            if (remoteUri.Length > 0 && fileSize.Length > 0)
            {
                using (WebClient myWebClient = new WebClient())
                {
                    // The temp path is passed both as the target file and as the user token, which
                    // is how UpdateCompleted later gets it back from e.UserState; the new GUID
                    // gives each download its own file.
                    string tempFile = System.IO.Path.GetTempPath() + System.Guid.NewGuid().ToString() + ".exe";
                    myWebClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(myWebClient_DownloadFileCompleted);
                    myWebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(myWebClient_DownloadProgressChanged);
                    progressDialog.OnCancelling = delegate { myWebClient.CancelAsync(); };
                    myWebClient.DownloadFileAsync(new System.Uri(remoteUri), tempFile, tempFile);
                    // ShowDialog blocks until the dialog closes, and only then is the WebClient
                    // disposed. The method returns true whenever a download was started, whether
                    // it then succeeded, failed or was cancelled through OnCancelling.
                    progressDialog.ShowDialog();
                    retVal = true;
                }
            }
            return retVal;
        }

        public static void launch_UserGuide()
        {
            string strFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            // The guide path is built from the directory of the executing assembly's CodeBase plus
            // a HelpFiles subfolder.
            string sMenualPath = strFilePath + @"\HelpFiles\" + StringConstants.HELP_FILE_NAME;
            // Help.ShowHelp takes a Windows Forms control as parent, so a temporary TextBox serves
            // and is disposed when the block ends.
            using (System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox())
            {
                try
                {
                    System.Windows.Forms.Help.ShowHelp(textBox, sMenualPath);
                    return;
                }
                catch (Exception ex)
                {
                    // Failures are logged and shown to the user instead of being thrown.
                    Logger.Log(ex);
                    ACMMessageBox.Show(ex.Message, StringConstants.ERROR_TEXT, ACMMessageBoxType.OK);
                }
            }
        }

        /// <summary>
        /// DownloadBinaryFromURL sets this field and both WebClient handlers read it, so only one
        /// download dialog is tracked at a time.
        /// </summary>
        private static DownloadProgress progressDialog;

        static void myWebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                // Maximum is set directly from the event, while the byte count and percentage text
                // are captured into locals and applied through the dispatcher; e.g. 512000 of
                // 1024000 bytes sets Value to 512000 and the label to 50%.
                System.Windows.Controls.ProgressBar p = progressDialog.barPercentCompleted;
                p.Maximum = e.TotalBytesToReceive;
                var progressPercentage = e.ProgressPercentage.ToString(System.Globalization.CultureInfo.CurrentCulture);
                var bytesReceived = e.BytesReceived;

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    p.Value = bytesReceived;
                    progressDialog.lblPercentCompleted.Content = progressPercentage + "%";
                }));
            }
            catch (Exception ex)
            {
                // Errors in updating the progress display are only logged.
                Logger.Log(ex);
            }
        }

        static void myWebClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // A cancelled download returns quietly and leaves the dialog as it is.
            if (e.Cancelled)
            {
                return;
            }

            // A download error is shown and then ends the whole application, not just the dialog.
            if (e.Error != null)
            {
                ACMMessageBox.Show(e.Error.Message);
                Application.Current.Shutdown();
                return;
            }

            // On success the cancel button turns into a Close button, and the event args plus
            // UpdateCompleted are stored on the dialog; the update step runs only when that action
            // is invoked with those args.
            progressDialog.btnCancel.Content = "Close";
            progressDialog.txtStatus.Text = "Download Complete.";
            progressDialog.args = e;
            progressDialog.UpdateCompleted = new Action<System.ComponentModel.AsyncCompletedEventArgs>(UpdateCompleted);
        }

        private static void UpdateCompleted(System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // With update checking off, the user must answer Yes before the program closes; No or
            // Cancel abandons the update and leaves the downloaded file in the temp folder.
            if (IsCheckForUpdate == false)
            {
                var msgBoxResult = ACMMessageBox.Show(StringConstants.MSGBOX_TXT_CLOSE_CURR_PROG, StringConstants.MSGBOX_WARNING_TXT, ACMMessageBoxType.YesNoCancel, true);
                if (msgBoxResult != ACMMessageBoxResult.Yes)
                {
                    return;
                }
            }

            // The updater is expected next to the executing assembly; LocalPath already yields a
            // plain file path, and a leading file:\ prefix is still stripped if present.
            string progLoc = System.IO.Path.GetDirectoryName(new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            progLoc = progLoc + "\\" + ApplicationUpdaterStrings.UPDATER_APP_PATH;
            string updateExeLoc = "file:\\";
            if (progLoc.StartsWith(updateExeLoc))
            {
                progLoc = progLoc.Substring(updateExeLoc.Length, progLoc.Length - updateExeLoc.Length);
            }

            // Each precondition failure here shows a message and returns without shutting down: a
            // missing updater, an empty download path, or a downloaded file that no longer exists.
            if (!File.Exists(progLoc))
            {
                ACMMessageBox.Show("Application Updater Not Found. Please reinstall application."
                    + "Current path is: " + progLoc);
                return;
            }

            UpdaterArguments objMainApp = new UpdaterArguments();
            // UserState carries the temp file path that DownloadBinaryFromURL passed as the
            // download token.
            string exeFile = e.UserState as string;
            if (String.IsNullOrEmpty(exeFile))
            {
                ACMMessageBox.Show("System could not download Update at this time. Try again later.");
                return;
            }

            if (!File.Exists(exeFile))
            {
                ACMMessageBox.Show("Update not downloaded correctly. Try to update later. ");
                return;
            }

            objMainApp.ExecutablePath = exeFile;
            objMainApp.CommandLineArguments = ApplicationUpdaterStrings.INSTALLSHIELD_SILENT_MODE;
            objMainApp.MainApplicationExecutablePath = ApplicationUpdaterStrings.MAIN_APP_EXE_PATH;

            // User chose update. Pass arguments to Updater 
            string updaterXMLPath = System.IO.Path.GetTempPath() + AppDataContext.FILENAME;

            // The argument file must be written before the updater starts. WriteToXML logs and
            // swallows its own errors, so the updater is launched even if this write failed.
            WriteToXML<UpdaterArguments>(updaterXMLPath, objMainApp);

            // start the Updater exe
            Process.Start(new ProcessStartInfo()
            {
                FileName = progLoc
            }
            );

            // Shutdown comes after the launch, so the updater is already running while this
            // application exits.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// To Get the Available Cable Types as per calibrator
        /// </summary>
        /// <returns></returns>
        public static List<CableType> GetCableTypes()
        {
            // Returns a new list on each call, always RS232 then RJ45, so callers may change it
            // freely.
            List<CableType> cabletypes = new List<CableType>();
            cabletypes.Add(CableType.RS232);
            cabletypes.Add(CableType.RJ45);
            return cabletypes;
        }
    
        #region Serialize Deserialize Config file

        public static bool SerializeToXml(ViewModel.LFDSettingsModel obj, string fullPath)
        {
            try
            {
                if (File.Exists(fullPath))
                {
                    FileAttributes attributes = File.GetAttributes(fullPath);
                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        string[] tokensPath;
                        tokensPath = fullPath.Split(new char[] { '\\' });
                        // The message names only the last backslash-separated segment, e.g.
                        // C:\Data\wall.xml is shown as wall.xml.
                        string msgError = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}\n{1}", tokensPath[tokensPath.Length - 1], "File could not be modified as it set to readonly.");
                        ACMMessageBox.Show(msgError, "Error", ACMMessageBoxType.OK);
                        return false;
                    }
                }

                // Check if drive has less than 1 MB space, Don't save the file if less than required space.
                if (fullPath.Substring(0, 1) != @"\")
                {
                    // The first character is taken as the drive letter, and paths starting with a
                    // backslash skip the space check; saving is refused when fewer than
                    // NumericConstants.BYTES_IN_1_MB bytes are free.
                    DriveInfo destDrive = new DriveInfo(fullPath.Substring(0, 1));
                    long availableFreeSpace = destDrive.AvailableFreeSpace;
                    if (availableFreeSpace < NumericConstants.BYTES_IN_1_MB)
                    {
                        ACMMessageBox.Show(StringConstants.NOT_ENOUGH_SPACE_ON_DISK, StringConstants.ERROR_TEXT);
                        return false;
                    }
                }

                XmlSerializer serializer = new XmlSerializer(typeof(ViewModel.LFDSettingsModel));
                // FileMode.Create replaces any existing content of the file.
                FileStream stream = new FileStream(fullPath, FileMode.Create);
                serializer.Serialize(stream, obj);
                stream.Close();

                return true;
            }
            catch (Exception ex)
            {
                // IOException also matches subclasses such as DirectoryNotFoundException, so
                // missing folders or drives get the Save As hint and every other error gets the
                // generic message; both branches log and return false.
                if (ex is System.IO.IOException)
                    ACMMessageBox.Show("Requested drive/directory not found. Please choose 'Save As' option.", StringConstants.ERROR_TEXT);
                else
                    ACMMessageBox.Show("Error saving to file.", StringConstants.ERROR_TEXT);

                Logger.Log(ex);
                return false;
            }
        }
        public static void WriteToXML<T>(string fileName, T obj)
        {
            try
            {
                // Check if drive has less than 1 MB space, Don't save the file if less than required space.
                if (fileName.Substring(0, 1) != @"\")
                {
                    // Unlike in SerializeToXml, low space is raised as an exception into this
                    // method's own catch, so it only reaches the log.
                    DriveInfo destDrive = new DriveInfo(fileName.Substring(0, 1));
                    if (destDrive.AvailableFreeSpace < NumericConstants.BYTES_IN_1_MB)
                        throw new Exception("Insufficient drive space");
                }

                // File.Create overwrites any existing file, and the using block closes the stream
                // even when serialization fails.
                using (FileStream stream = File.Create(fileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(stream, obj);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error while writing to XML", LoggingType.Fatal);
                Logger.Log(ex);
            }
        }

        public static bool GetVideoWallRowsAndColsCount(string filename, ref int nRows, ref int nCols)
        {
            // A null or empty name returns false and leaves nRows and nCols as passed.
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }

            try
            {
                XDocument xDoc = XDocument.Load(filename);

                XElement xRoot = xDoc.Root;

                // ConnectionObj is looked for directly under the root, and MatrixRows and
                // MatrixColumns under it; values 2 and 3 give true with nRows 2 and nCols 3.
                XElement xconnObj = xRoot.Element("ConnectionObj");
                if (xconnObj != null)
                {
                    bool bParsedRows = false;
                    bool bParsedCols = false;
                    XElement xmatrows = xconnObj.Element("MatrixRows");
                    if (xmatrows != null)
                    {
                        // TryParse sets its out value to 0 on failure, so an element that is
                        // present but not a number overwrites the caller's value with 0 even
                        // though false is returned.
                        bParsedRows = Int32.TryParse(xmatrows.Value, out nRows);
                    }

                    XElement xmatcols = xconnObj.Element("MatrixColumns");
                    if (xmatcols != null)
                    {
                        bParsedCols = Int32.TryParse(xmatcols.Value, out nCols);
                    }

                    // True only when both elements exist and both parse.
                    return (bParsedRows == false) || (bParsedCols == false) ? false : true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return false;
            }

            // Reached when the root has no ConnectionObj element; nRows and nCols stay as passed.
            return false;
        }
   
        #region Copy an object by value

        public static T DeepCopy<T>(T source)
        {
            // Copies by serializing to memory and reading back, so only what XmlSerializer
            // handles, such as public read/write properties and public fields, is copied. Any
            // failure, including a type XmlSerializer cannot handle, yields default(T), which is
            // null for reference types.
            T result = default(T);

            try
            {
                using (Stream stream = new MemoryStream())
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(stream, source);
                    // Rewinding is needed because Serialize leaves the position at the end of the
                    // stream.
                    stream.Position = 0;
                    result = (T)serializer.Deserialize(stream);
                }
            }
            catch (Exception)
            {
                result = default(T);
            }

            return result;
        }
        #endregion Copy an object by value

        public static void DeleteFile(String filePath)
        {
            try
            {
                // File.Delete does nothing for a file that does not exist, and the catch ignores
                // every other failure, such as a locked file.
                System.IO.File.Delete(filePath);
            }
            catch (Exception)
            {
                //ignore it
            }
        }

        /// <summary>
        /// Deserializes the settings file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static object Deserialize(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return null;
            }

            try
            {
                // Always reads an LFDSettingsModel but returns it as object, so callers must cast.
                XmlSerializer deserializer = new XmlSerializer(typeof(ViewModel.LFDSettingsModel));
                Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                Object obj = deserializer.Deserialize(stream);
                stream.Close();
                return obj;
            }
            catch (Exception ex)
            {
                // A failed read is logged and also calls Clear on LFDSettingsModel.Current before
                // returning null.
                Logger.Log(ex);
                ViewModel.LFDSettingsModel.Current.Clear();
                return null;
            }
        }
        #endregion Serialize Deserialize Config file

        /// <summary>
        /// Formats the version for displaying
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FormatVersion(string str)
        {
            string NetStr = String.Empty;
            foreach (char ch in str)
            {
                NetStr = NetStr + ch;
                NetStr += ".";
            }
            if (NetStr.Length > 0)
            {
                NetStr = NetStr.Remove(NetStr.Length - 1);
            }

            return NetStr;
        }
   }
}
