/*
 * Runs calibration for the monitors in LFDSettingsModel.Current.MonitorCollection through a lazily
 * created shared instance reached via Current. CalibrateMonitors first validates connection,
 * selection and calibrator presence, then registers connected monitors with the video wall in grid
 * order. It then walks the chosen monitors by MonitorID and picks gamma, uniformity, white
 * balance, emulation or DICOM runs for each from its picture settings. Every run goes through
 * startCalibration, which on success marks the monitor calibrated and adds a short tag to its
 * label text. Before white balance, a max-luminance precondition may measure every connected
 * monitor, and the result is reused for the rest of the pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorveTra.Common;
using System.Management;
using System.Collections.ObjectModel;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;
using DorveTra.UserControls;
using MDCUtilityCLIWrapper;
using System.Globalization;
using VideoWallUtilityCLIWrapper;
using System.Windows.Controls;
using System.Threading;
using DorveTra.ViewModel.Calibration;

namespace DorveTra.Calibration
{
    /// <summary>
    /// Per-run state (device type, result dialog, measurement flag) lives on the shared instance,
    /// while the emulation targets are static and so stay the same when Current is replaced.
    /// </summary>
    public class CalibrationMethods
    {
        private const int TWO = 2;
        /// <summary>
        /// Position limit used when tagging LFDPropertyText: a tag that already occurs beyond this
        /// index is not added again.
        /// </summary>
        private const int TEN = 10;
        /// <summary>
        /// Per-model minimum firmware versions that DetermineIfFutureMarsModel passes to
        /// IsGammaSupported.
        /// </summary>
        private const int FW_VER_THOUSAND_THREE = 1003;
        private const int FW_VER_THOUSAND_TWO = 1002;
        private const int FW_VER_THOUSAND_NINE = 1009;
        private const int FW_VER_THOUSAND_SEVEN = 1007;
        private const int FW_VER_THOUSAND_TEN = 1010;
        private const int FW_VER_THOUSAND_FOUR = 1004;
        /// <summary>
        /// Model numbers from CVideoWallUtility.GetModelNumber for which CalibrateMonitors switches
        /// the source OSD status on before calibrating and back off afterwards.
        /// </summary>
        private const int UDE_B_MODEL_NUMBER = 86;
        private const int UHF_MODEL_NUMBER = 97;

        /// <summary>
        /// Reset to eNoDevice after every monitor in CalibrateMonitors.
        /// </summary>
        private ACMCalibratorDeviceType deviceType = ACMCalibratorDeviceType.eNoDevice;
        /// <summary>
        /// Result dialog for the monitor currently being calibrated; it is recreated per monitor
        /// and shown only when results were added to it.
        /// </summary>
        private CalibrationResultDialog calibResultDlg = null;
        /// <summary>
        /// Emulation targets are static, so all instances share them; Emulation stores the measured
        /// x, y, colour temperature and luminance of the source monitor here.
        /// </summary>
        private static double emulationVal_xCoordTarget = 0;
        private static double emulationVal_yCoordTarget = 0;
        private static int emulationVal_ColorTemperatureTarget = 0;
        private static double emulationVal_LuminanceTarget = 0;
        /// <summary>
        /// Reset to NotMeasured at the start of each CalibrateMonitors pass.
        /// </summary>
        private EmulationMeasureStatus measureTheMonitorDone = EmulationMeasureStatus.NotMeasured;
        private static CalibrationMethods current;

        private CalibrationMethods()
        {
        }

        /// <summary>
        /// Lazily creates the shared instance on first read. The setter can replace it, and setting
        /// null makes the next read build a fresh one.
        /// </summary>
        public static CalibrationMethods Current
        {
            get
            {
                if (current == null)
                    current = new CalibrationMethods();
                return current;
            }
            set
            {
                current = value;
            }
        }

        /// <summary>
        /// When true, every connected monitor is calibrated whatever its selection, and the same
        /// source/target emulation message is suppressed.
        /// </summary>
        public bool CalibrateAll { get; set; }

        public ACMCalibratorDeviceType DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        public CalibrationResultDialog CalibResultDlg
        {
            get { return calibResultDlg; }
            set { calibResultDlg = value; }
        }

        public static double EmulationVal_xCoordTarget
        {
            get { return emulationVal_xCoordTarget; }
            set { emulationVal_xCoordTarget = value; }
        }

        public static double EmulationVal_yCoordTarget
        {
            get { return emulationVal_yCoordTarget; }
            set { emulationVal_yCoordTarget = value; }
        }

        public static int EmulationVal_ColorTemperatureTarget
        {
            get { return emulationVal_ColorTemperatureTarget; }
            set { emulationVal_ColorTemperatureTarget = value; }
        }

        public static double EmulationVal_LuminanceTarget
        {
            get { return emulationVal_LuminanceTarget; }
            set { emulationVal_LuminanceTarget = value; }
        }

        public EmulationMeasureStatus MeasureTheMonitorDone
        {
            get { return measureTheMonitorDone; }
            set { measureTheMonitorDone = value; }
        }

        /// <summary>
        /// Entry point for a calibration pass; if validateStatusBeforeCalibration fails, only its
        /// message is shown. The order for each monitor is: source OSD on for some models,
        /// SetSource, gamma or uniformity runs, white balance or emulation, DICOM, then OSD off and
        /// the result dialog.
        /// </summary>
        public void CalibrateMonitors()
        {
            if (validateStatusBeforeCalibration(CalibrateAll))
            {
                //Get instance of Workflow
                WorkflowCLIWrapper workflow = WorkflowCLIWrapper.GetInstance();
                LFDSettingsModel.Current.SetVirtualScreenRects();
                ConnectionModel.LastMessageType = MessageType.CalibrationOver;
                //Disable video wall screen selection
                for (int videoWallLoop = 1; videoWallLoop <= LFDSettingsModel.Current.MonitorCollection.Count; videoWallLoop++)
                {
                    // this will chenge while processing the response , so need to create local copy
                    MonitorInfoModel tempMonitor = LFDSettingsModel.Current.MonitorCollection.FirstOrDefault(m => m.GridPosition == videoWallLoop);

                    // Grid positions run from 1 to the collection count, so a position with no
                    // matching monitor is skipped. Disconnected monitors are not passed to the
                    // video wall.
                    if (tempMonitor != null)
                    {
                        if (tempMonitor.MonitorStatus != Status.NotConnected)
                        {
                            workflow.SetVideoWallStatus(tempMonitor.VideoWallDataIndex);
                        }
                    }
                }

                Current.MeasureTheMonitorDone = EmulationMeasureStatus.NotMeasured;
                VideoWallUtilityCLIWrapper.CVideoWallUtility objVideoWallUtility = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
                // An ordered copy, so calibration proceeds in ascending MonitorID whatever the
                // grid layout, and the loop does not walk the live collection.
                ObservableCollection<MonitorInfoModel> orderedMonitorCollection = new ObservableCollection<MonitorInfoModel>(LFDSettingsModel.Current.MonitorCollection.OrderBy(i => i.MonitorID));
                //All monitor needed whitebalance in the list
                bool determineAutoCalbPrecondtion = false;
                // The max-luminance precondition runs at most once per pass, on the first monitor
                // that needs white balance, and its result is reused. If it fails, white balance
                // is skipped for every later monitor in the pass too.
                bool maxLuminancecheckStatus = true;

                foreach (MonitorInfoModel monitor in orderedMonitorCollection)
                {
                    // Only connected monitors that are selected, or every connected one when
                    // CalibrateAll is set.
                    if (monitor.MonitorStatus != Status.NotConnected && (CalibrateAll || monitor.IsMonitorSelected))
                    {
                        monitor.CalibrationObj.IsGammaRunValidForICCProfile = false;
                        monitor.CalibrationObj.IsWBRunValidForICCProfile = false;

                        ConnectionModel.LastMessageType = MessageType.CalibrationOver;
                        // Stays -1 unless the OSD source status was switched on; only a positive
                        // index leads to switching it off at the end of this monitor.
                        int msgIndex = -1;
                        if (objVideoWallUtility.GetModelNumber(monitor.VideoWallDataIndex) == UDE_B_MODEL_NUMBER || objVideoWallUtility.GetModelNumber(monitor.VideoWallDataIndex) == UHF_MODEL_NUMBER)
                        {
                            msgIndex = workflow.SourceOSDStatusChange(true, monitor.VideoWallDataIndex);
                        }
                        workflow.SetSource(monitor.VideoWallDataIndex);
                        // A fresh dialog per monitor, keyed by its video wall index, collects that
                        // monitor's results.
                        CalibResultDlg = new CalibrationResultDialog(monitor.VideoWallDataIndex);
                        // ACM monitors get gamma and/or uniformity in RunCalibrationforACM; other
                        // monitors get a gamma run only when Gamma Curve is chosen.
                        if (monitor is ACMMonitorInfoModel)
                        {
                            RunCalibrationforACM(monitor);
                        }
                        else if (monitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
                        {
                            monitor.CalibrationObj.CalibratingType = CalibrationType.Gamma;
                            startCalibration(monitor);
                        }
                        else
                        {
                        }
                        //Added check for x,y calibration to be done for all monitors when uniformity is none and gamma curve is use 
                        // whether it is LFD or ACM
                        //Run WB on all.
                        bool isSkipWB = false;
                        // For an ACM monitor with Gamma Curve and no uniformity, white balance is
                        // not run here. SetMonitorStatusAfterCalibration adds the WB tag for such
                        // monitors, and RunCalibrationforACM has already checked the precondition
                        // for them.
                        if (monitor is ACMMonitorInfoModel
                            && monitor.PictureSettingsObj.UniformitySelection == UniformityOption.NotUse
                            && monitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
                        {
                            isSkipWB = true;
                        }
                        else
                        {
                            isSkipWB = false;
                        }
                        if (!isSkipWB)
                        {
                            if (!determineAutoCalbPrecondtion)
                            {
                                maxLuminancecheckStatus = CheckAutoCalibrationPreCondition();
                                determineAutoCalbPrecondtion = true;
                            }
                            if (maxLuminancecheckStatus)
                            {
                                RunWhiteBalance(CalibrateAll, monitor);
                            }
                        }
                        // DICOM runs after white balance and only for ACM monitors.
                        if (monitor is ACMMonitorInfoModel && monitor.PictureSettingsObj.GammaSelection == GammaOption.DICOMCurve)
                        {
                            monitor.CalibrationObj.CalibratingType = CalibrationType.DICOM;
                            startCalibration(monitor);
                        }
                        if (msgIndex > 0)
                        {
                            workflow.SourceOSDStatusChange(false, monitor.VideoWallDataIndex);
                        }
                    }
                    // These steps run for every monitor in the list, including skipped ones, so
                    // each result dialog is shown at most once and cleared before the next
                    // monitor.
                    DeviceType = ACMCalibratorDeviceType.eNoDevice;

                    if (CalibResultDlg != null && CalibResultDlg.IsResultAdded)
                        CalibResultDlg.ShowDialog();

                    CalibResultDlg = null;
                }
            }
        }

        /// <summary>
        /// Emulation needs a source monitor other than the one being calibrated. When
        /// MonitorIDSelected equals its MonitorID the run is skipped, with a message only when
        /// monitors were picked individually. Any WB option other than Emulation or Use leaves the
        /// monitor without white balance.
        /// </summary>
        private static void RunWhiteBalance(bool calibrateAll, MonitorInfoModel monitor)
        {
            switch (monitor.PictureSettingsObj.WBSelection)
            {
                case WhiteBalanceOption.Emulation:
                    if (monitor.MonitorID != monitor.PictureSettingsObj.MonitorIDSelected || monitor.MonitorID == null)
                    {
                        monitor.CalibrationObj.CalibratingType = CalibrationType.Emulation;
                        startCalibration(monitor);
                    }
                    else if (!calibrateAll)
                    {
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "The source and target monitors can not be same.\nSkipping calibration for monitor {0}", monitor.PictureSettingsObj.MonitorIDSelected), "Emulation");
                    }
                    break;
                case WhiteBalanceOption.Use:
                    monitor.CalibrationObj.CalibratingType = CalibrationType.WhiteBalance;
                    startCalibration(monitor);
                    break;
            }
        }

        /// <summary>
        /// Runs gamma, then uniformity; for example, Gamma Curve plus uniformity Use gives a Gamma
        /// run followed by a LocalUniformity run. For Gamma Curve without uniformity, the
        /// max-luminance precondition is checked on every call rather than cached, and a failure
        /// returns before the gamma run.
        /// </summary>
        private static void RunCalibrationforACM(MonitorInfoModel monitor)
        {
            if (monitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
            {
                if (monitor is ACMMonitorInfoModel
                  && monitor.PictureSettingsObj.UniformitySelection == UniformityOption.NotUse
                  && monitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
                {
                    //If precondition for Auto calibration fails then skip calibration for this monitor.
                    if (!CheckAutoCalibrationPreCondition())
                        return;
                }
                monitor.CalibrationObj.CalibratingType = CalibrationType.Gamma;
                startCalibration(monitor);
            }
            if (monitor.PictureSettingsObj.UniformitySelection == UniformityOption.Use)
            {
                monitor.CalibrationObj.CalibratingType = CalibrationType.LocalUniformity;
                startCalibration(monitor);
            }
        }

        /// <summary>
        /// Calls appropriate functions to perform calibration based on the selected option in UI.
        /// </summary>
        /// <param name="calibratingMonitor">Monitor to be Calibrated.</param>
        private static void startCalibration(MonitorInfoModel calibratingMonitor)
        {
            // Status and label change only when Calibrate reports success; a failed run leaves
            // them unchanged.
            if (calibratingMonitor.Calibrate())
                SetMonitorStatusAfterCalibration(calibratingMonitor);
        }

        /// <summary>
        /// Sets a monitor status after calibration.
        /// </summary>
        /// <param name="monitor">Monitor to be Calibrated.</param>
        public static void SetMonitorStatusAfterCalibration(MonitorInfoModel monitor)
        {
            // Maps the run type to a short label tag; types not listed leave it empty.
            String calibrationStatus = String.Empty;
            switch (monitor.CalibrationObj.CalibratingType)
            {
                case CalibrationType.Emulation:
                case CalibrationType.WhiteBalance:
                    calibrationStatus = "WB";
                    break;
                case CalibrationType.Gamma:
                case CalibrationType.MGAAlgorithm:
                    calibrationStatus = "G";
                    break;
                case CalibrationType.DICOM:
                    calibrationStatus = "D";
                    break;
                case CalibrationType.LocalUniformity:
                    calibrationStatus = "U";
                    break;
            }
            if (monitor.MonitorStatus != Status.Calibrated)
            {
                monitor.MonitorStatus = Status.Calibrated;
            }
            // With no ')' in the label, the tag is appended in new parentheses, so 'Monitor 1'
            // becomes 'Monitor 1 (G)'. Otherwise the tag goes before the first ')' unless it
            // already occurs past index 10. For 'Monitor 1 (G)', a WB run gives 'Monitor 1 (G,
            // WB)' because LastIndexOf returns -1, while another gamma run finds 'G' at index 11
            // and leaves the text unchanged.
            int indexOfParanthesis = monitor.LFDPropertyText.IndexOf(")");
            if (indexOfParanthesis == -1)
            {
                monitor.LFDPropertyText = monitor.LFDPropertyText + " (" + calibrationStatus + ")";
            }
            else if (monitor.LFDPropertyText.LastIndexOf(calibrationStatus) <= TEN)
                monitor.LFDPropertyText = monitor.LFDPropertyText.Insert(indexOfParanthesis, ", " + calibrationStatus);

            // These monitors skip the separate white balance run in CalibrateMonitors, so the WB
            // tag is added alongside the gamma tag. The ')' is looked up again because the text
            // may just have changed; by this point it always contains one.
            if (monitor is ACMMonitorInfoModel
                 && monitor.PictureSettingsObj.UniformitySelection == UniformityOption.NotUse
                 && monitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
            {
                indexOfParanthesis = monitor.LFDPropertyText.IndexOf(")");
                calibrationStatus = "WB";
                if (monitor.LFDPropertyText.LastIndexOf(calibrationStatus) <= TEN)
                {
                    monitor.LFDPropertyText = monitor.LFDPropertyText.Insert(indexOfParanthesis, ", " + calibrationStatus);
                }
            }

            ConnectionModel.LastMessageType = MessageType.CalibrationOver;
           
        }

        /// <summary>
        /// Validate status of monitor before calibration process starts.
        /// </summary>
        /// <param name="calibrateAll">true for all monitors</param>
        /// <returns>true for successful validation</returns>
        private static bool validateStatusBeforeCalibration(bool calibrateAll)
        {
            // Three checks, each with its own message: at least one monitor is connected; for a
            // selective run, at least one is selected and no selected monitor is disconnected; and
            // a calibrator is present.
            if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.MonitorStatus != Status.NotConnected) == 0)
            {
                ACMMessageBox.Show("At least one monitor should be connected in order to start the Calibration Process. Please verify the monitors and try again.", "Error", ACMMessageBoxType.OK);
                return false;
            }
            else
            {
                if (!calibrateAll)
                {
                    if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
                    {
                        ACMMessageBox.Show("Please select monitors to calibrate.");
                        return false;
                    }
                    if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected && m.MonitorStatus == Status.NotConnected) > 0)
                    {
                        ACMMessageBox.Show("Please verify all monitors you wish to Calibrate.", "Error", ACMMessageBoxType.OK);
                        return false;
                    }
                }
                if (!CalibratorHelper.IsCalibratorAvailable())
                {
                    ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "No Calibrators detected."), StringConstants.MSGBOX_WARNING_TXT);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns monitor object based on monitor ID.
        /// </summary>
        /// <param name="monitorID">Monitor number of a monitor.</param>
        /// <returns>Monitor object.</returns>
        public static MonitorInfoModel GetMonitorFromMonitorID(int monitorID)
        {
            // Returns null when no connected monitor has that ID; disconnected monitors with the
            // same ID are ignored.
            return LFDSettingsModel.Current.MonitorCollection.FirstOrDefault(m => m.MonitorID == monitorID && m.MonitorStatus != Status.NotConnected);
        }

        /// <summary>
        /// Checks if the firmware of a given monitor supports Gamma Curve.
        /// </summary>
        /// <param name="monitor">Monitor in Question.</param>
        /// <returns>True if monitor supports Gamma Curve.</returns>
        public static bool DetermineIfFutureMarsModel(MonitorInfoModel monitor)
        {
            // The code is split as L-model-version, with the prefix and model compared in upper
            // case. For example, 'L-CP55MWWAC-1012' gives version 1012, which meets the minimum of
            // 1010 and returns true, while 'L-CP55MWWAC-1009' returns false. Unknown models and
            // codes without the prefix return false. A listed model with no third segment throws
            // IndexOutOfRangeException.
            if (monitor.FirmwareCode.ToUpper(CultureInfo.CurrentCulture).StartsWith("L-"))
            {
                String[] str = monitor.FirmwareCode.Split('-');

                switch (str[1].ToUpper(CultureInfo.CurrentCulture))
                {
                    case "UDC46MWWAC":
                        return IsGammaSupported(str[2], FW_VER_THOUSAND_THREE);
                    case "UDC46MBRAC":
                        return IsGammaSupported(str[2], FW_VER_THOUSAND_TWO);
                    case "CP46MWWAC":
                        return IsGammaSupported(str[2], FW_VER_THOUSAND_NINE);
                    case "CP46MBRAC":
                        return IsGammaSupported(str[2], FW_VER_THOUSAND_SEVEN);
                    case "CP55MWWAC":
                        return IsGammaSupported(str[2], FW_VER_THOUSAND_TEN);
                    case "CP55MBRAC":
                        return IsGammaSupported(str[2], FW_VER_THOUSAND_FOUR);
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Function to check if a given Firmware supports Gamma Curve.
        /// </summary>
        /// <param name="version">Version of Firmware.</param>
        /// <param name="minVersionNo">First Firmware that supports Gamma Curve.</param>
        /// <returns>True if the given firmware supports GammaCurve.</returns>
        private static bool IsGammaSupported(string version, int minVersionNo)
        {
            // The version is parsed with the current culture, so its decimal separator follows the
            // user's locale; a non-numeric version throws FormatException.
            return Convert.ToDouble(version, CultureInfo.CurrentCulture) >= minVersionNo;
        }

        /// <summary>
        /// Measures monitors only when the display monitor uses white balance with
        /// MaxPossibleMatching luminance and the max luminance is still int.MaxValue, meaning
        /// unknown. Otherwise it returns true without measuring. On failure the stored values are
        /// reset, so the next call measures again.
        /// </summary>
        protected static bool CheckAutoCalibrationPreCondition()
        {
            if (LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.WBSelection == WhiteBalanceOption.Use)
            {
                if (LFDSettingsModel.Current.LuminanceSelection == LuminanceOption.MaxPossibleMatching)
                {
                    if (CalibrationModel.MaxLuminanceSupportedOnAll == int.MaxValue)
                    {
                        if (!GetMaxLuminanceSupported())
                        {
                            ACMMessageBox.Show("Failed to determine the Maximum Possible Luminance.", StringConstants.ERROR_TEXT);
                            // If something went wrong and we prompted user, we might as well reset the saved values
                            CalibrationModel.ResetMaxLuminance();
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Marks the max luminance as unknown, then measures each connected monitor in MonitorID
        /// order. The calibrator is chosen per monitor: auto-detected each time, the current one,
        /// or a user selection when none is set. Measuring stops at the first failure. With no
        /// connected monitor the loop never runs and the method returns false.
        /// </summary>
        public static bool GetMaxLuminanceSupported()
        {
            bool bMaxLuminanceSupportedResult = false;
            LFDSettingsModel lfdModel = LFDSettingsModel.Current;
            CalibrationModel.MaxLuminanceSupportedOnAll = int.MaxValue;
            //Get List of connected monitors
            IOrderedEnumerable<MonitorInfoModel> monitors = lfdModel.MonitorCollection.Where(x => x.MonitorStatus != Status.NotConnected).OrderBy(m => m.MonitorID);
            foreach (var monitor in monitors)
            {
                int calibratorType = -1;
                if (LFDSettingsModel.Current.CalibrationSensor == CalibrationSensorType.AutoDetect)
                {
                    calibratorType = CalibratorHelper.AutoSelectCalibDevice();
                }
                else
                {
                    if (CalibratorHelper.CurrentCalibrator == ACMCalibratorType.None)
                    {
                        calibratorType = CalibratorHelper.SelectCalibDevice();
                    }
                    else
                    {
                        calibratorType = (int)CalibratorHelper.CurrentCalibrator;
                    }
                }
                bMaxLuminanceSupportedResult = MeasureMonitor(monitor, calibratorType);
                //Stop when one monitor fails to detect max luminance
                if (!bMaxLuminanceSupportedResult)
                {
                    break;
                }
            }
            return bMaxLuminanceSupportedResult;
        }
        /// <summary>
        /// Both None and INVALID_INDEX return false, and only None shows a message; any other value
        /// is treated as a device number and passed to Measure.
        /// </summary>
        private static bool MeasureMonitor(MonitorInfoModel monitor, int deviceNum)
        {
            bool result = false;
            switch (deviceNum)
            {
                case (int)ACMCalibratorType.None:
                    // No Calibrator connected
                    ACMMessageBox.Show("No Calibrators detected.", StringConstants.MSGBOX_WARNING_TXT, ACMMessageBoxType.OK);
                    break;
                case (int)ACMCalibratorType.INVALID_INDEX:
                    // Invalid dialog result
                    break;
                default:
                    // Valid Calibrator
                    // Run measurement
                    result = monitor.Measure(deviceNum);
                    break;
            }
            return result;
        }
    }
}
