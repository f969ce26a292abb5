/*
 * A startup window that decides whether the application may run, copies settings from the
 * configuration XML into static Logger and UIHelpers fields, and then either checks for an update
 * or opens MainWindow. All of this runs in the constructor. The privilege and single-instance
 * checks come first, and their outcome can end in shutdown. Each group of settings is read in its
 * own try block, so a bad entry only falls back to that group's defaults. GoToMainApp is the
 * common exit that shows MainWindow and closes this window, and CheckforUpdate reaches it on every
 * path except an accepted download.
 */
using DorveTra.Common;
using DorveTra.GUIHelpers;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System;
using System.Windows;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for StartUp.xaml
    /// </summary>
    public partial class StartUp : BasePopupWindow
    {
        string strUrl = string.Empty;
        const int SW_SHOW = 5;

        public StartUp()
        {
            InitializeComponent();

            bool shutdown = false;
            if (!ApplicationHelper.CheckForAdminPrivilege())
            {
                if (!ApplicationHelper.EnsureSingleInstance())
                {
                    shutdown = true;
                }
            }
            else
            {
                ACMMessageBox.Show("Administrator rights are needed to run this application. Terminating.");
                shutdown = true;
            }

            if (shutdown)
            {
                // Shutdown is requested only when an Application object exists. Either way the
                // constructor then returns without loading settings or opening another window.
                if (Application.Current != null)
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }
            else
            {

                XMLHelper helper = new XMLHelper();
                helper.LoadXmlFileInAppPath(DorveTra.Common.StringConstants.CONFIG_FILE);

                var configDoc = helper.XDoc;
                // The loaded document is serialised and parsed again, and the SelectElement
                // lookups below read this parsed copy, while the GetXmlElementValue calls still go
                // through helper.
                var doc = XMLHelper.Parse(configDoc.ToString());
                var loggingElement = XMLHelper.SelectElement(doc, StringConstants.CONFIG_LOGGING);

                // Logging is on only for the exact string "1"; "true", "01" or any other value
                // turns it off.
                DorveTra.Common.Logger.IsLogging = XMLHelper.GetAttribute(loggingElement, StringConstants.CONFIG_SHOULD_LOG_ELEMENT) == "1";

                var logger = CommonUtilityCLIWrapper.CommonUtilityCLIWrapper.GetInstance();
                // The wrapper singleton gets the same flag, so both loggers follow one setting.
                logger.SetLogging(DorveTra.Common.Logger.IsLogging);

                #region NUC Y-RATIO

                try
                {
                    //read ON or OFF values
                    var status = helper.GetXmlElementValue(StringConstants.CONFIG_NUC_DELTAE, "value");
                    // With the delta flag "1" and a Y-ratio value of "0.8", NUCYRatio becomes 0.8,
                    // parsed with the machine's current culture; any other flag gives -1.
                    if (status == "1")
                    {
                        DorveTra.Common.UIHelpers.NUCYRatio = double.Parse(helper.GetXmlElementValue(StringConstants.CONFIG_NUC_YRATIO,
                        "value"), System.Globalization.CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        DorveTra.Common.UIHelpers.NUCYRatio = -1;
                    }
                }
                catch (Exception ex1)
                {
                    // A missing element or an unparsable number also yields -1, the same as the
                    // switched-off case.
                    DorveTra.Common.UIHelpers.NUCYRatio = -1;
                }

                #endregion NUC Y_RATIO

                #region GammaVerification

                try
                {
                    var gammaVerification = XMLHelper.SelectElement(doc, StringConstants.CONFIG_GAMMAVERIFICATION_ELEMENT);
                    var gammaVerificationStatus = XMLHelper.GetAttribute(gammaVerification,
                        StringConstants.CONFIG_SHOULD_RUN_GAMMAVERIFICATION_ELEMENT);
                    DorveTra.Common.UIHelpers.IsGammaVerification = gammaVerificationStatus == "1" ? GammaVerificationStatus.Use : GammaVerificationStatus.NotUse;

                    //Picture Setting constant
                    var picturesetting = XMLHelper.SelectElement(doc, StringConstants.CONFIG_PICTUREMODE_ELEMENT);
                    var picturesettingStatus = XMLHelper.GetAttribute(picturesetting, StringConstants.CONFIG_PICTUREMODE_SETTINGS_ELEMENT);
                    // The comparison is case-sensitive: "true" gives General, while "True" or any
                    // other string gives Broadcasting.
                    DorveTra.Common.UIHelpers.PictureMode = picturesettingStatus == "true" ? PictureSettingMode.General : PictureSettingMode.Broadcasting;

                    #region Uniformity Setting

                    var uniformitysetting = XMLHelper.SelectElement(doc, StringConstants.CONFIG_UNIFORMITY_ELEMENT);
                    var uniformityVerificationStatus = XMLHelper.GetAttribute(uniformitysetting, StringConstants.CONFIG_UNIFORMITY_VER_ATTRIB, null) == "true";

                    var uniformityProceedStatus = XMLHelper.GetAttribute(uniformitysetting, StringConstants.CONFIG_UNIFORMITY_PROCEED_ATTRIB, null) == "true";

                    // Verification "true" selects Use. For the proceed attribute, "true" selects
                    // Manual and anything else Auto.
                    DorveTra.Common.UIHelpers.UniVerSetting = (uniformityVerificationStatus == true) 
                        ? UniformityVerificationSetting.Use 
                        : UniformityVerificationSetting.NotUse;
                    DorveTra.Common.UIHelpers.UniProceedSetting = (uniformityProceedStatus == true)
                       ? UniformityProceedSetting.Manual
                       : UniformityProceedSetting.Auto;

                    #endregion
                }
                catch (Exception ex)
                {
                    // This fallback overwrites gamma and picture mode even if they were read
                    // before the failure, and leaves both uniformity settings at whatever they
                    // held.
                    DorveTra.Common.UIHelpers.IsGammaVerification = GammaVerificationStatus.Use;
                    DorveTra.Common.UIHelpers.PictureMode = PictureSettingMode.General;
                }

                #endregion GammaVerification

                #region VerifyLicense

                try
                {
                    // The licence window is shown only when the value is "1"; a missing entry or
                    // a read failure shows none.
                    var verifyLicense = helper.GetXmlElementValue(StringConstants.CONFIG_CONFIGURATION + "/" + StringConstants.CONFIG_VERIFY_LICENSE, "value");
                    if (verifyLicense == "1")
                    {
                        // ShowDialog blocks here until the licence window closes, so the update
                        // check and MainWindow wait for it.
                        new License().ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                }

                #endregion VerifyLicense

                // This section has no try block, so an exception from these lookups leaves the
                // constructor before CheckforUpdate or GoToMainApp is reached.
                var updateConfig = XMLHelper.SelectElement(doc, StringConstants.CONFIG_UPDATECONFIG);

                var isCheckForUpdateStatus = XMLHelper.GetAttribute(updateConfig,
                    StringConstants.CHECK_FOR_UPDATE_ELEMENT);

                bool checkforupdate = isCheckForUpdateStatus == "1";

                if (checkforupdate == true)
                {
                    DorveTra.Common.UIHelpers.IsCheckForUpdate = true;
                    CheckforUpdate();
                }
                else
                {
                    this.GoToMainApp();
                }
            }
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            this.GoToMainApp();
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets the catch below also receive corrupted-state
        /// exceptions such as access violations, which .NET Framework otherwise does not deliver to
        /// managed catch blocks.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void CheckforUpdate()
        {
            string strURL = string.Empty;

            ProgressBarIndeterminate progressWindow = new ProgressBarIndeterminate();

            progressWindow.lblMessage.Content =
                "Checking for Update..Please wait.";
            progressWindow.Show();
            string fileversion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            string m_strFileVersion = fileversion.Replace(".", "");
            string outputversion = string.Empty;
            string fileSize = string.Empty;

            try
            {

                // A true result means an update is offered. The URL and file size written through
                // the ref parameters feed the download, while outputversion is not read here.
                if (DorveTra.Common.UIHelpers.GetNewVersionDetails(m_strFileVersion, ref strURL, ref outputversion, ref fileSize))
                {
                    progressWindow.Close();

                    //messagebox to ask whether or not to download the setup file
                    string message = "A newer version of this software is available.\nDo you want to install?";
                    ACMMessageBoxResult res = ACMMessageBox.Show(message, ACMMessageBoxType.YesNo);
                    if (res == ACMMessageBoxResult.Yes)
                    {
                        // After a download the method ends without calling GoToMainApp, so
                        // MainWindow is not opened and this window stays.
                        DorveTra.Common.UIHelpers.DownloadBinaryFromURL(strURL, fileSize);
                        DorveTra.Common.UIHelpers.IsCheckForUpdate = true;
                    }
                    else
                    {
                        this.GoToMainApp();
                    }
                }
                else
                {
                    progressWindow.Close();
                    this.GoToMainApp();
                }
            }
            catch (Exception ex)
            {
                // Any failure during the check is logged, and start-up continues to MainWindow.
                progressWindow.Close();
                DorveTra.Common.Logger.Log(ex);
                this.GoToMainApp();
            }
        }
        private void GoToMainApp()
        {
            try
            {
                // MainWindow is shown before this window closes, so one window is always open;
                // this matters under WPF's default OnLastWindowClose shutdown mode.
                MainWindow window = new MainWindow();
                window.Show();
                this.Close();
            }
            catch (Exception ex)
            {
                // If MainWindow cannot be created or shown, the user is told, the error is logged,
                // and the application shuts down after a three-second pause.
                ACMMessageBox.Show(StringConstants.APP_LOAD_ERROR, StringConstants.ERROR_TEXT,
                     ACMMessageBoxType.OK, false, false);
                //Log exception
                Logger.Log(ex);
                System.Threading.Thread.Sleep(3000);
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            // Closes only this window, without opening MainWindow.
            this.Close();
        }
    }
}
