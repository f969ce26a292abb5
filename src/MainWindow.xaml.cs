/*
 * Code-behind for the main WPF window, built around the shared settings model
 * LFDSettingsModel.Current. It binds that model as DataContext and handles New, Open, Save and
 * Save As by serializing the model to XML or deserializing it back. After the model object is
 * replaced, it asks each child control to refresh. Unsaved state is tracked by two flags,
 * IsAppDataChanged on the model and the static MonitorInfoModel.IsMonitorPropertyChanged; saving
 * clears both, and New, Open and Close prompt when either is set. Opening a file first creates the
 * video wall in the wrapper singleton, then loads the model and registers its callbacks. Closing
 * releases calibrators and wrapper singletons before shutting the application down.
 */
namespace DorveTra
{
    #region

    using DorveTra.UserControls;

    #endregion

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using System.Linq;
    using System.Threading;
    using Forms = System.Windows.Forms;
    using QuavilorVD.CommonMiddleware.CommonUtility.Net;
    using DorveTra.Common;
    using DorveTra.GUIHelpers;
    using DorveTra.MCE;
    using Logger = DorveTra.Common.Logger;
    using DorveTra.ViewModel.Monitors;
    using ACMWorkflowCLIWrapper;
    using VideoWallUtilityCLIWrapper;
    using DorveTra.ViewModel;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Single-instance measure window: Measure_Click creates it, and its Closed handler sets it
        /// back to null so the next click builds a new one.
        /// </summary>
        public UserControls.MeasureWindow MeasureWnd = null;
        /// <summary>
        /// Single-instance internal pattern dialog, managed the same way by InternalPattern_Click.
        /// </summary>
        public UserControls.InternalPatterndialog InternalPatternDlg = null;
        /// <summary>
        /// Delivers USB add and remove notifications to calibratorHelper; the constructor attaches
        /// the handlers and MainWindow_Closing detaches them.
        /// </summary>
        private WMIHelper wmiHelper;
        private CalibratorHelper calibratorHelper;

        /// <summary>
        /// ONE to FIVE are passed to ShowToolbarMonitorDlg, which hands them to
        /// MonitorSettings.SetTabcontrolIndex to pick the dialog's tab.
        /// </summary>
        private const int ONE = 1;
        private const int TWO = 2;
        private const int THREE = 3;
        private const int FOUR = 4;
        private const int FIVE = 5;
        /// <summary>
        /// Width margin in pixels used by Window_SizeChanged.
        /// </summary>
        private const int TWENTY = 20;
        /// <summary>
        /// Device number passed to IsDeviceInitialized and UnInitializeCalibrator during closing.
        /// </summary>
        private const int X_CALIBRATOR = 4;

        /// <summary>
        /// Backing field for CanMainWindowBeClosed.
        /// </summary>
        bool _CanMainWindowBeClosed = false;

        public MainWindow()
        {
            // Registered as the application's main window before anything else, because
            // ShowToolbarMonitorDlg uses Application.Current.MainWindow as dialog owner and
            // MainWindow_Closing compares against it to skip this window.
            Application.Current.MainWindow = this;
            InitializeComponent();

            // Rebound by RefreshDataContext whenever LFDSettingsModel.Current is replaced, so the
            // window never keeps showing a stale model.
            DataContext = DorveTra.ViewModel.LFDSettingsModel.Current;
            this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
            this.PreviewKeyDown += MainWindow_PreviewKeyDown;
            wmiHelper = new WMIHelper();
            calibratorHelper = new CalibratorHelper();
            // Must come after InitializeComponent, because it touches named XAML elements such as
            // the tab headers and grd.
            SetDpiSafeResolution();
            // Both registrations use the DelegateUSBAdded delegate type: arrivals go to USBAdded
            // and removals go to USBRemoved.
            wmiHelper.AddUSBHandler(new WMIHelper.DelegateUSBAdded(calibratorHelper.USBAdded));
            wmiHelper.RemoveUSBHandler(new WMIHelper.DelegateUSBAdded(calibratorHelper.USBRemoved));
            ApplicationHelper.PreventMonitorSleep();
            // True once construction has finished; MainWindow_Closing sets it to false at the
            // start and back to true only after its cleanup completes.
            CanMainWindowBeClosed = true;

            // Static calibrator flags start cleared; HandleOpenClick later copies them into the
            // loaded model.
            UIHelpers.bIsCACalibratorIntialize = false;
            UIHelpers.bIsColorMunkiCalibratorIntialize = false;
            UIHelpers.bIsI1ProCalibratorIntialize = false;
        }

        /// <summary>
        /// Passes the window, four tab headers and the grd grid through ApplicationHelper's DPI
        /// resolution helper.
        /// </summary>
        private void SetDpiSafeResolution()
        {
            ApplicationHelper.SetDpiSafeResolution(this);
            ApplicationHelper.SetDpiSafeResolution(this.tabHeaderCalibration);
            ApplicationHelper.SetDpiSafeResolution(this.tabHeaderConnection);
            ApplicationHelper.SetDpiSafeResolution(this.tabHeaderFineTune);
            ApplicationHelper.SetDpiSafeResolution(this.tabHeaderPic);
            ApplicationHelper.SetDpiSafeResolution(this.grd);
        }

        /// <summary>
        /// The setter is private, so only this window's constructor and closing logic change the
        /// value that other code reads.
        /// </summary>
        public bool CanMainWindowBeClosed
        {
            get
            {
                return _CanMainWindowBeClosed;
            }
            private set
            {
                _CanMainWindowBeClosed = value;
            }
        }

        /// <summary>
        /// Rebinds the window to the current model and refreshes every child control in a fixed
        /// order. bCalledForSavedFile is forwarded only to ConnectionControl. Any exception is
        /// logged and swallowed, so a control that throws stops the refresh of the controls after
        /// it.
        /// </summary>
        public void RefreshDataContext(bool bCalledForSavedFile)
        {
            try
            {
                this.DataContext = LFDSettingsModel.Current;
                ConnectionControl.RefreshDataContext(bCalledForSavedFile);
                FineTuneControl.RefreshDataContext();
                CalibrationControl.RefreshDataContext();
                PictureSettingsControl.RefreshDataContext();
                GridMonitors.RefreshDataContext();
                MatrixControl.RefreshDataContext();
               
                // A single matrix item keeps its selection; any other count clears it, so for
                // example 0 or 4 items end with SelectedIndex -1.
                if(MatrixControl.lstContainer.Items.Count != 1)
                {
                    MatrixControl.lstContainer.SelectedIndex = -1;
                }
  
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Shows a save dialog. Returns true whenever the user picks a file name and the write does
        /// not throw. Returns false on cancel, on an empty name, or on an exception, which is
        /// logged.
        /// </summary>
        private static bool SaveAs(string dialogTitle)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = dialogTitle;
            dlg.Filter = "XML File (.xml) |*.xml";
            try
            {
                // ShowDialog returns a nullable bool, and comparing with true treats both null and
                // false as a cancel.
                if (dlg.ShowDialog() == true && !string.IsNullOrEmpty(dlg.FileName))
                {
                    if (SaveLFDSettingsToFile(dlg.FileName))
                    {
                        // The chosen path is stored only after a successful write; Save and Close
                        // later reuse it without asking again.
                        DorveTra.ViewModel.LFDSettingsModel.Current.SaveFilePath = dlg.FileName;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return false;
            }
        }

        /// <summary>
        /// Writes the current model as XML to fileName. Either returns true or lets the
        /// serializer's exception propagate; SaveAs and SaveConnectionToFile catch it.
        /// </summary>
        private static bool SaveLFDSettingsToFile(string fileName)
        {
            // Connection-tab updates are blocked while the model is serialized so the model does
            // not change mid-write; the block is lifted straight after, also when the serializer
            // throws.
            DorveTra.ViewModel.LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked = true;
            try
            {
                UIHelpers.SerializeToXml(DorveTra.ViewModel.LFDSettingsModel.Current, fileName);
            }
            finally
            {
                DorveTra.ViewModel.LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked = false;
            }
            // Both unsaved-change flags are cleared only after the write succeeded, because an
            // exception skips these lines.
            DorveTra.ViewModel.LFDSettingsModel.Current.IsAppDataChanged = false;
            MonitorInfoModel.IsMonitorPropertyChanged = false;
            return true;
        }

        /// <summary>
        /// New command: if nothing is unsaved, the model resets at once. Otherwise Yes saves (to
        /// the known path or through Save As) and resets only if the save succeeded, No resets
        /// without saving, and Cancel marks the command handled and keeps everything.
        /// </summary>
        private void NewCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (LFDSettingsModel.Current.IsAppDataChanged || MonitorInfoModel.IsMonitorPropertyChanged)
            {
                switch (ACMMessageBox.Show(StringConstants.SAVE_ON_NEW_WARNING, StringConstants.MSGBOX_WARNING_TXT, ACMMessageBoxType.YesNoCancel))
                {
                    case ACMMessageBoxResult.Yes:
                        bool bFileSaveStatus = SaveConnectionToFile();
                        if (bFileSaveStatus)
                        {
                            OpenNew();
                        }
                        break;
                    case ACMMessageBoxResult.No:
                        OpenNew();
                        break;
                    case ACMMessageBoxResult.Cancel:
                        e.Handled = true;
                        break;
                }
            }
            else
            {
                OpenNew();
            }
        }

        private void OpenCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            HandleOpenClick();
        }

        /// <summary>
        /// Public entry point for opening a file. It offers to save unsaved changes and stops if
        /// the user declines or the save fails, then runs the open dialog. After a successful load
        /// it resets monitors, syncs COM ports, refreshes controls, clears the unsaved flags and
        /// copies the calibrator init flags into the new model.
        /// </summary>
        public void HandleOpenClick()
        {
            bool bIsDataChanged = LFDSettingsModel.Current.IsAppDataChanged || MonitorInfoModel.IsMonitorPropertyChanged;
            if (bIsDataChanged)
            {
                bool bShouldWeProceedToOpen = SaveDataContextToFile();
                if (!bShouldWeProceedToOpen)
                {
                    return;
                }
                else
                {
                    // Once the data is saved or deliberately discarded, the flag is cleared so the
                    // open step below runs.
                    bIsDataChanged = false;
                }
            }

            // Snapshot of the monitor-change flag taken before the file dialog, so a cancelled or
            // failed open restores it to this value.
            bool bMonitorParmsChangedWhileOpening = MonitorInfoModel.IsMonitorPropertyChanged;

            if (!bIsDataChanged)
            {
                // Connection-tab updates stay blocked while the model is being replaced by the
                // file's contents.
                DorveTra.ViewModel.LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked = true;
                bool bFileOpenStatus = OpenConnectionFromFile();
                DorveTra.ViewModel.LFDSettingsModel.Current.IsUpdateFromConnectionTabBlocked = false;
                if (!bFileOpenStatus)
                {
                    MonitorInfoModel.IsMonitorPropertyChanged = bMonitorParmsChangedWhileOpening;
                    return;
                }
            }

            // Each monitor of the newly loaded model is reset before the controls rebind to it.
            foreach (var monitor in DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection)
            {
                monitor.ResetMonitor();
            }

            // Only the index changes here; whether the tab is then left on Connection depends on
            // TabControl_SelectionChanged.
            tabContainer.SelectedIndex = 0; // ConnectionTab is always selected first.
            // Ports are fixed up before the refresh so the controls bind to ports that exist on
            // this machine.
            synchronizeCOMPorts();
            RefreshDataContext(true);
            // Cleared after the port sync and refresh, so the freshly opened file starts out as
            // unmodified.
            DorveTra.ViewModel.LFDSettingsModel.Current.IsAppDataChanged = false;
            MonitorInfoModel.IsMonitorPropertyChanged = false;
            DorveTra.ViewModel.LFDSettingsModel.Current.CACalibratorInitDone = UIHelpers.bIsCACalibratorIntialize;
            DorveTra.ViewModel.LFDSettingsModel.Current.ColorMunkiCalibratorInitDone = UIHelpers.bIsColorMunkiCalibratorIntialize;
            DorveTra.ViewModel.LFDSettingsModel.Current.I1ProCalibratorInitDone = UIHelpers.bIsI1ProCalibratorIntialize;
        }

        /// <summary>
        /// Any monitor whose saved port is not among the machine's current COM ports is moved to
        /// the first listed port, or to an empty string when there are none. Example: with ports
        /// COM3 and COM5, a monitor on COM1 becomes COM3 and one on COM5 is left alone.
        /// </summary>
        private static void synchronizeCOMPorts()
        {
            IList<string> comPorts = ApplicationHelper.GetCOMPorts();
            foreach (MonitorInfoModel monitor in DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection)
            {
                if (!comPorts.Contains(monitor.Port))
                {
                    // update to first port available
                    if (comPorts.Count > 0)
                    {
                        monitor.Port = comPorts[0];
                    }
                    else
                    {
                        monitor.Port = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Yes returns the result of the save, No returns true, and any other dialog result leaves
        /// false, so the open is abandoned.
        /// </summary>
        private static bool SaveDataContextToFile()
        {
            bool bShouldWeProceedToOpen = false;
            switch (ACMMessageBox.Show("Settings have been changed, do you wish to save before opening another connection?", "Alert", ACMMessageBoxType.YesNo))
            {
                case ACMMessageBoxResult.Yes:
                    bShouldWeProceedToOpen = SaveConnectionToFile();
                    break;
                case ACMMessageBoxResult.No:
                    bShouldWeProceedToOpen = true;
                    break;
            }
            return bShouldWeProceedToOpen;
        }

        /// <summary>
        /// Returns false without any message when the dialog is cancelled. Otherwise reads the
        /// wall's row and column counts, creates the video wall with them, deserializes the model
        /// and registers callbacks; any failure refreshes the UI and shows an error.
        /// </summary>
        private bool OpenConnectionFromFile()
        {
            bool status = false;

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = "Open Connection";

            dlg.Filter = "XML File (.xml) |*.xml";
            if (dlg.ShowDialog() == true && !string.IsNullOrEmpty(dlg.FileName))
            {
                int iRowsFromFile = 0;
                int iColsFromFile = 0;

                status = UIHelpers.GetVideoWallRowsAndColsCount(dlg.FileName, ref iRowsFromFile, ref iColsFromFile);
                if (status)
                {
                    // For getting hold of CLI wrapper lib's object. This object is supposed to be used as global (static) access object.
                    VideoWallUtilityCLIWrapper.CVideoWallUtility oVideoWallUtilityCLIWrapper = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
                    // The wall is created from the file's dimensions before the model is loaded,
                    // so this happens even when deserialization fails afterwards.
                    oVideoWallUtilityCLIWrapper.CreateVideoWall(iRowsFromFile, iColsFromFile);

                    var obj = UIHelpers.Deserialize(dlg.FileName);
                    if (null == obj)
                    {
                        status = false;
                    }
                    else
                    {
                        // The as cast yields null for an object of another type; Current is
                        // assigned either way, and the failure branch below then refreshes the
                        // controls against it.
                        LFDSettingsModel.Current = obj as LFDSettingsModel;
                        if (null == LFDSettingsModel.Current)
                            status = false;
                        else
                        {
                            status = true;
                            LFDSettingsModel.Current.SaveFilePath = dlg.FileName;
                            // Progress and update callbacks from the video wall wrapper are routed
                            // to the new model's ConnectionObj.
                            oVideoWallUtilityCLIWrapper.SetUpdateCallback(LFDSettingsModel.Current.ConnectionObj.UpdateCallbackHandler, LFDSettingsModel.Current.ConnectionObj.ShowProgressBarCallback);
                        }
                    }
                }

                // Also reached when the rows and columns could not be read, in which case no wall
                // was created.
                if (!status)
                {
                    RefreshDataContext(false);
                    // reset UI back

                    ACMMessageBox.Show("Error opening file. Please check and try again.", "Error", ACMMessageBoxType.OK);
                }
            }
            return status;
        }

        /// <summary>
        /// Saves to the remembered path, logging any exception and returning false. When no path
        /// exists yet, it falls back to the Save As dialog.
        /// </summary>
        private static bool SaveConnectionToFile()
        {
            bool bFileSaveStatus = false;
            if (!string.IsNullOrEmpty(LFDSettingsModel.Current.SaveFilePath))
            {
                try
                {
                    bFileSaveStatus = SaveLFDSettingsToFile(LFDSettingsModel.Current.SaveFilePath);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
            //If SaveFilePath is empty (User has opened a new instance of ACM and did not save anything. Should open Save As dialog box.
            else
            {
                bFileSaveStatus = SaveAs("Save");
            }
            return bFileSaveStatus;
        }

        /// <summary>
        /// The results are ignored here; the model's unsaved flags show whether the save happened.
        /// </summary>
        private void SaveCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(LFDSettingsModel.Current.SaveFilePath))
                SaveAs("Save"); // No file path available
            else
                SaveConnectionToFile();
        }

        private void SaveAsCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveAs("Save as");
        }

        /// <summary>
        /// Restores the matrix control, drops the current model and rebinds the controls, then
        /// clears both unsaved flags so the new session starts unmodified.
        /// </summary>
        private void OpenNew()
        {
            MatrixControl.Restore();
            LFDSettingsModel.Current = null;
            RefreshDataContext(false);
            LFDSettingsModel.Current.IsAppDataChanged = false;
            MonitorInfoModel.IsMonitorPropertyChanged = false;
            tabContainer.SelectedIndex = 0;
        }

        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the help file through the same handler as the menu; Handled stops the key
            // from being processed further.
            if (e.Key == System.Windows.Input.Key.F1)
            {
                UserGuide_Click(null, null);
                e.Handled = true;
            }

            // Alt combinations arrive as system keys, so the pressed key is read from SystemKey
            // rather than Key. Close raises MainWindow_Closing, so the usual save prompt still
            // applies.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                this.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Prompts when either unsaved flag is set. Yes saves (Save As when there is no path) and
        /// cancels the close if the save fails or is cancelled, No closes without saving, and
        /// Cancel keeps the window open. Cleanup runs only when the close is not cancelled.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CanMainWindowBeClosed = false;

            if (LFDSettingsModel.Current.IsAppDataChanged || MonitorInfoModel.IsMonitorPropertyChanged)
            {
                switch (ACMMessageBox.Show(StringConstants.CLOSE_WARNING, StringConstants.MSGBOX_WARNING_TXT, ACMMessageBoxType.YesNoCancel))
                {
                    case ACMMessageBoxResult.Yes:
                        if (string.IsNullOrEmpty(LFDSettingsModel.Current.SaveFilePath))
                        {
                            bool isDialogResultOK = SaveAs("Save");
                            e.Cancel = !isDialogResultOK;
                        }
                        else
                            e.Cancel = !SaveConnectionToFile();
                        break;
                    case ACMMessageBoxResult.No:
                        break;
                    case ACMMessageBoxResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }

            if (e.Cancel == false)
            {
                // Every other open window, such as the measure or internal pattern windows, is
                // closed before the wrappers are torn down.
                foreach (Window item in Application.Current.Windows)
                {
                    if (item != Application.Current.MainWindow)
                    {
                        item.Close();
                    }
                }
                // Calibrators are uninitialized, and X_CALIBRATOR separately if still initialized,
                // before the calibrator wrapper instance is deleted along with the other
                // singletons.
                CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().UnInitializeCalibrators();
                if (CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().IsDeviceInitialized(X_CALIBRATOR))
                {
                    CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().UnInitializeCalibrator(X_CALIBRATOR);
                }
                CommonUtilityCLIWrapper.CommonUtilityCLIWrapper.DeleteInstance();
                ACMWorkflowCLIWrapper.WorkflowCLIWrapper.DeleteInstance();
                CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.DeleteInstance();
                VideoWallUtilityCLIWrapper.CVideoWallUtility.DeleteInstance();
                
                // The USB handler is detached on a separate thread, and Join makes closing wait
                // until that has finished.
                Thread t = new Thread(new ThreadStart(() =>
                {
                    wmiHelper.DetachUSBHandler();
                }));
                t.Start();
                t.Join();

                CanMainWindowBeClosed = true;

                System.Windows.Application.Current.Shutdown();
            }
        }

        #region Event Handlers

        private void MonitorSettings_Click(object sender, RoutedEventArgs e)
        {
            MonitorSettings settingsDialog = new MonitorSettings();
            settingsDialog.Owner = this;
            settingsDialog.ShowDialog();
        }

        private void Measure_Click(object sender, RoutedEventArgs e)
        {

            // Reuses the existing window instead of creating a second one.
            if (null == MeasureWnd)
            {
                MeasureWnd = new MeasureWindow();
                MeasureWnd.Owner = this;
                // On close, both this reference and MeasureUniformityViewModel.UniformityDialog
                // are cleared.
                MeasureWnd.Closed += (s, args) => { MeasureWnd = null; MeasureUniformityViewModel.UniformityDialog = null; };
            }

            // A hidden window is shown; a visible one is only brought to focus.
            if (!MeasureWnd.IsVisible)
            {
                MeasureWnd.Show();
            }
            else
            {
                MeasureWnd.Focus();
            }
        }

        private void ImportICC_Click(object sender, RoutedEventArgs e)
        {

            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Title = "Import ICC Profile";
            ofd.Filter = "ICC Profile File (.icc) |*.icc";
            if (ofd.ShowDialog() == true && !string.IsNullOrEmpty(ofd.FileName))
            {
                // The import dialog opens only if the selected profile could be loaded; otherwise
                // a message is shown.
                ImportICCDialog importICCDialog = new ImportICCDialog();
                if (importICCDialog.LoadICCData(ofd.FileName))
                {
                    importICCDialog.Owner = this;
                    importICCDialog.ShowDialog();
                }
                else
                {
                    ACMMessageBox.Show("Could not read the ICC Profile.");
                }
            }
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            AboutView aboutDialog = new AboutView();
            aboutDialog.Owner = this;
            aboutDialog.ShowDialog();
        }

        private void CalibrationSettings_Click(object sender, RoutedEventArgs e)
        {
            // The display monitor's type decides the outcome: only ACM monitors get the modal
            // settings dialog.
            MonitorInfoModel monitorInfoModel = LFDSettingsModel.Current.DisplayMonitor;

            switch (monitorInfoModel.MonitorType)
            {
                case MonitorTypeEnum.ACM:
                    CalibrationSettings calibrationSettings = new CalibrationSettings();
                    calibrationSettings.Owner = this;
                    calibrationSettings.ShowDialog();
                    break;
                default:
                    ACMMessageBox.Show("The connected display does not support this feature.", "Calibration Settings");
                    break;
            }
        }

        public void UserGuide_Click(object sender, RoutedEventArgs e)
        {
            // The directory comes from the assembly's CodeBase, which is a URI string, and the
            // help path is built by appending HelpFiles and the help file name to it.
            string currentExePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            // Help.ShowHelp needs a Windows Forms control as parent, so a throwaway TextBox serves
            // and is disposed afterwards.
            using (Forms.TextBox txtBox = new Forms.TextBox())
            {
                try
                {
                    Forms.Help.ShowHelp(txtBox, currentExePath + "\\HelpFiles\\" + StringConstants.HELP_FILE_NAME);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    ACMMessageBox.Show(ex.Message, StringConstants.ERROR_TEXT, ACMMessageBoxType.OK);
                }
            }
        }

        /// <summary>
        /// Any exception from building or showing the dialog is reported in a message box only,
        /// without logging.
        /// </summary>
        private void UpdateMonitor_Click(object sender, RoutedEventArgs e)
        {        
            try
            {
                UpdateMonitor Update = new UpdateMonitor();
                Update.Owner = this;
                Update.ShowDialog();
            }
            catch (Exception ex)
            {
                ACMMessageBox.Show(ex.Message);
            }

        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When no monitor is connected, selecting any other tab is forced back to the
            // Connection tab. Example: with three NotConnected monitors, clicking the FineTune
            // header reselects Connection. An empty collection counts the same way.
            if ((from m in LFDSettingsModel.Current.MonitorCollection where m.MonitorStatus != Status.NotConnected select m).Count() == 0 && tabHeaderConnection.IsSelected == false)
            {
                //always keep the connections tab as current if there are no connected monitors.
                tabHeaderConnection.IsSelected = true;
                e.Handled = true;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: with UIContainer 1000 wide, a window width of 1015 is below 1020, so the
            // side columns are reset.
            if (this.ActualWidth < (UIContainer.ActualWidth + TWENTY))
                resetUI();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Public so other code can unlock the Calibration, Picture and FineTune tabs; the
        /// Connection tab is never disabled here.
        /// </summary>
        public void EnableTabs()
        {
            tabHeaderCalibration.IsEnabled = true;
            tabHeaderPic.IsEnabled = true;
            tabHeaderFineTune.IsEnabled = true;
        }

        #endregion Event Handlers

        private void Window_StateChanged(object sender, EventArgs e)
        {
        }

        private void resetUI()
        {
            // Columns 0 and 2 get equal star widths, so UIContainer must have at least three
            // columns.
            UIContainer.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            UIContainer.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
        }

        private void grd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void tabHeaderCalibration_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handled in the preview event, so a failed luminance check stops the mouse press from
            // selecting the Calibration tab.
            bool isLuminanceConditionMet = PictureSettings.CheckMaxLuminanceCondition();
            if (!isLuminanceConditionMet)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Recomputes IsMonitorMenuEnabled on every hover. It starts as false and becomes true only
        /// when exactly one monitor is selected, the display monitor is connected, and either it is
        /// an RJ45 host or its firmware update protocol is SERIAL_STM32_PROTOCOL. Any exception
        /// leaves the menu disabled.
        /// </summary>
        private void MenuItem_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                LFDSettingsModel.Current.IsMonitorMenuEnabled = false;
                if ((from m in (LFDSettingsModel.Current.MonitorCollection) where m.IsMonitorSelected == true select m).Count() == 1)
                {
                    //if only 1 monitor is selected.
                    MonitorInfoModel monitor = LFDSettingsModel.Current.DisplayMonitor;
                    VideoWallUtilityCLIWrapper.CVideoWallUtility oVideoWallUtilityCLIWrapper = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
                    // For getting hold of CLI wrapper lib's object. This object is supposed to be used as global (static) access object.
                    var fwVersion = (FWUpdateProtocol)oVideoWallUtilityCLIWrapper.GetFWUpdateProtocolVersion(monitor.VideoWallDataIndex);
                    if (monitor.MonitorStatus != Status.NotConnected)
                    {
                        // item enabled only if the monitor is connected.
                        if (monitor.Cable == Common.CableType.RJ45 && oVideoWallUtilityCLIWrapper.GetIsHostLFD(monitor.VideoWallDataIndex))
                        {
                            //if connected to Host.
                            LFDSettingsModel.Current.IsMonitorMenuEnabled = true;
                        }
                        else if (fwVersion == FWUpdateProtocol.SERIAL_STM32_PROTOCOL )
                        {
                            //if connected via Serial.
                            LFDSettingsModel.Current.IsMonitorMenuEnabled = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                LFDSettingsModel.Current.IsMonitorMenuEnabled = false;
            }

        }


        private void RibbonExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Same overflow suppression as toolBarMain_Loaded and RibbonGrid_Loaded, which keeps
            // every tool bar item out of the overflow panel; in addition it records the expanded
            // state on the model.
            foreach (FrameworkElement item in toolBarMain.Items)
            {
                ToolBar.SetOverflowMode(item, OverflowMode.Never);
            }

            // FindName returns null when the template has no part of this name, and then hiding is
            // skipped.
            FrameworkElement overflowGrid = toolBarMain.Template.FindName("OverflowGrid", toolBarMain) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            LFDSettingsModel.Current.IsToolBarExpanded = true;
        }

        private void RibbonExpander_Collapsed(object sender, RoutedEventArgs e)
        {
            LFDSettingsModel.Current.IsToolBarExpanded = false;
        }
        /// <summary>
        /// Runs the same overflow suppression when the tool bar loads, without changing
        /// IsToolBarExpanded.
        /// </summary>
        private void toolBarMain_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (FrameworkElement item in toolBarMain.Items)
            {
                ToolBar.SetOverflowMode(item, OverflowMode.Never);
            }

            FrameworkElement overflowGrid = toolBarMain.Template.FindName("OverflowGrid", toolBarMain) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ACM monitors get the single-instance pattern dialog. For other types, an already open
        /// dialog is just focused; otherwise the user is told the feature is unsupported.
        /// </summary>
        private void InternalPattern_Click(object sender, RoutedEventArgs e)
        {
            MonitorInfoModel monitorInfoModel = LFDSettingsModel.Current.DisplayMonitor;

            switch (monitorInfoModel.MonitorType)
            {
                case MonitorTypeEnum.ACM:
                    if (null == InternalPatternDlg)
                    {
                        InternalPatternDlg = new InternalPatterndialog();
                        InternalPatternDlg.Owner = this;
                        InternalPatternDlg.Closed += (s, args) => InternalPatternDlg = null;
                    }

                    if (!InternalPatternDlg.IsVisible)
                    {
                        InternalPatternDlg.Show();
                    }
                    else
                    {
                        InternalPatternDlg.Focus();
                    }
                    break;
                default:
                    if (null == InternalPatternDlg)
                    {
                        ACMMessageBox.Show("The connected display does not support this feature.", "Internal Pattern");
                    }
                    else
                    {
                        InternalPatternDlg.Focus();
                    }
                    break;
            }
        }

        private void toolbarSource_Click(object sender, RoutedEventArgs e)
        {
            ShowToolbarMonitorDlg(ONE);
        }

        private void toolbarVolume_Click(object sender, RoutedEventArgs e)
        {
            ShowToolbarMonitorDlg(TWO);
        }

        private void toolbarIRControl_Click(object sender, RoutedEventArgs e)
        {
            ShowToolbarMonitorDlg(THREE);
        }

        private void toolbarRemoteControl_Click(object sender, RoutedEventArgs e)
        {
            ShowToolbarMonitorDlg(FOUR);
        }

        /// <summary>
        /// Only ACM monitors reach the uniformity tab of the monitor dialog; other types get a
        /// message.
        /// </summary>
        private void toolbarResetUniformity_Click(object sender, RoutedEventArgs e)
        {
            MonitorInfoModel monitorInfoModel = LFDSettingsModel.Current.DisplayMonitor;

            switch (monitorInfoModel.MonitorType)
            {
                case MonitorTypeEnum.ACM:
                    ShowToolbarMonitorDlg(FIVE);
                    break;
                default:
                    ACMMessageBox.Show("The connected display does not support this feature.", "Reset Uniformity");
                    break;
            }
        }

        /// <summary>
        /// Opens MonitorSettings modally, owned by the application's main window, on the tab chosen
        /// by iTabIndex.
        /// </summary>
        private static void ShowToolbarMonitorDlg(int iTabIndex)
        {
            MonitorSettings settingsDialog = new MonitorSettings();
            settingsDialog.Owner = Application.Current.MainWindow;
            settingsDialog.SetTabcontrolIndex(iTabIndex);
            settingsDialog.ShowDialog();
        }

        /// <summary>
        /// Runs the same overflow suppression again when the ribbon grid loads.
        /// </summary>
        private void RibbonGrid_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (FrameworkElement item in toolBarMain.Items)
            {
                ToolBar.SetOverflowMode(item, OverflowMode.Never);
            }

            FrameworkElement overflowGrid = toolBarMain.Template.FindName("OverflowGrid", toolBarMain) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

        }

        private void toolbarMce_Click(object sender, RoutedEventArgs e)
        {
            // The first monitor that is not connected stops the command, and its ID is shown to
            // the user.
            foreach (var m in DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection)
            {
                if (m.MonitorStatus == Status.NotConnected)
                {
                    ACMMessageBox.Show("The device connection is failed. Device ID : " + m.MonID, "Alert", ACMMessageBoxType.OK);
                    return;
                }
            }
            // The last monitor in the collection becomes the display monitor. With an empty
            // collection nothing is shown.
            int index = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection.Count - 1;
            if (index < 0)
            {
                return;
            }
            DorveTra.ViewModel.LFDSettingsModel.Current.DisplayMonitor = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection[index];
            // Opened modally without an Owner.
            MceMainV mce = new MceMainV();
            mce.ShowDialog();
        }
    }
}
