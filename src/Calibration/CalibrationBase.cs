/*
 * Provides the shared steps used by the calibration classes around a native workflow wrapper
 * singleton: a confirmation screen before a run, clearing the wrapper's cancel and disconnect
 * flags, and recording the outcome afterwards. The progress dialog is held in one static slot, so
 * every calibration object reads and closes the same dialog. setCalibrationResult decides the
 * final status, closes that dialog and reports a cancelled run to the user, while AddResult stamps
 * the monitor and queues a white balance result entry.
 */
using System;
using System.Windows;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using ACMWorkflowCLIWrapper;
using DorveTra.ViewModel.Monitors;

namespace DorveTra.Calibration
{
    public class CalibrationBase
    {
        #region fields
        /// <summary>
        /// holds the instance of NucProgressDialog
        /// </summary>
        private static NUCProgressDlg nucProgressDialog=null;
        #endregion

        #region properties
        /// <summary>
        /// This property get/set the value of NucProgressDialog
        /// </summary>
        public static NUCProgressDlg NucProgressDialog
        {
            get { return nucProgressDialog; }
            set { nucProgressDialog = value; }
        }
        #endregion

        #region methods
        /// <summary>
        /// Stamps the monitor with the local time and the given calibration type, then adds a
        /// completed dialog under CalibrationType.WhiteBalance whatever type is passed.
        /// </summary>
        protected static void AddResult(MonitorInfoModel monitor, AutoCalibrationType autoCalibrationType)
        {
            WorkflowCLIWrapper wkflowWrapper = WorkflowCLIWrapper.GetInstance();
            double xCoord = 0, yCoord = 0;
            wkflowWrapper.CT2XY(monitor.PictureSettingsObj.ResultColorTemperature, ref xCoord, ref yCoord);                      
            monitor.CalibrationObj.LastCalibrationTime = DateTime.Now;
            monitor.CalibrationObj.AutoCalibrationType = autoCalibrationType;

            WBCalibrationCompletedDialog completedDlg = new WBCalibrationCompletedDialog(monitor, autoCalibrationType);
            CalibrationMethods.Current.CalibResultDlg.AddResult(CalibrationType.WhiteBalance, completedDlg);
        }
        #region PreCalibration
        /// <summary>
        /// Opens a modal confirmation screen owned by the main window and placed on the monitor
        /// being calibrated; only a DialogResult of true counts as confirmation, while false or
        /// null (closed without a result) returns false.
        /// </summary>
        public static bool ShowPreCalibrationWindow(MonitorInfoModel monitor)
        {
            PreCalibrationScreen preCalibrationScreen = new PreCalibrationScreen(monitor);
            preCalibrationScreen.Owner = Application.Current.MainWindow;
            preCalibrationScreen.IsCalibrationCompleted = true;
            ViewModel.ConnectionModel.SetWindowPosToMonitor(monitor.VideoWallDataIndex, preCalibrationScreen, true);
            bool? isSuccess = preCalibrationScreen.ShowDialog();
            return (isSuccess == true && isSuccess != null);
        }
        #endregion

        /// <summary>
        /// Reseting the calibration status to not cancelled
        /// </summary>
        public static void ResetCancelPressed()
        {
            WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
            workflowCLIWrapper.SetCancelPressed(false); //whenever calibration started resetting the cancel pressed flag.
        }

        /// <summary>
        /// Matches the progress dialog's ESC event; it asks the native routine to stop and marks
        /// the status Cancelled, which setCalibrationResult then keeps and reports.
        /// </summary>
        protected void nonACM_Cancelled(MonitorInfoModel calibratingMonitor)
        {
            WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
            workflowCLIWrapper.SetCancelPressed(true);
            calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
        }
        
        /// <summary>
        /// Reseting the ESC key flag to false
        /// </summary>
        public static void ResetEscKeyPressed()
        {
            WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
            workflowCLIWrapper.SetCancelPressed(false); //whenever calibration started resetting the ESC done.
        }

        public static void ResetCalibratorDisconnected()
        {
            WorkflowCLIWrapper workflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
            workflowCLIWrapper.SetCalibratorDisconnected(false); //whenever calibration started resetting the Calibrator Disconnected done.
        }

        /// <summary>
        /// NucProgressDialog must already be set before this is called; each call adds one more
        /// subscription to that dialog.
        /// </summary>
        public void SetCancelledEvents(MonitorInfoModel calibratingMonitor)
        {
            if (!(calibratingMonitor is ACMMonitorInfoModel))
                NucProgressDialog.OnESCKeyPressed += nonACM_Cancelled; //  for Calibration only
        }

        /// <summary>
        /// The property is looked up on CalibrationObj by name; an unknown name is skipped
        /// silently, while a property that is not a writable bool makes SetValue throw.
        /// </summary>
        public static void setCalibrationResult(MonitorInfoModel calibratingMonitor, bool result, string propertyName)
        {
            System.Reflection.PropertyInfo propInfo = calibratingMonitor.CalibrationObj.GetType().GetProperty(propertyName);
            if(propInfo != null)
            {
                propInfo.SetValue(calibratingMonitor.CalibrationObj, result, null);
            }
            // A true result sets Success even over Cancelled; a false result turns only Started
            // into Failed, so a Cancelled status set through the ESC handler survives.
            if (result)
            {
                calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Success;
            }
            else if (calibratingMonitor.CalibrationObj.CalibrationStatus == CalibrationResult.Started)
            {                
                calibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Failed;
            }
            else
            {
                //calibration observer can stop WB/Gamma/DICOM/LU.
            }

            // Closing here is what ends the blocking ShowDialog in the calling calibration class.
            if (NucProgressDialog != null)
            {
                NucProgressDialog.IsCalibrationCompleted = true;
                NucProgressDialog.Close();
            }

            // Example: a white balance run cancelled by ESC ends with result false and status
            // Cancelled, and shows "Auto Calibration failed for monitor " followed by its
            // MonitorID.
            if (calibratingMonitor.CalibrationObj.CalibrationStatus == CalibrationResult.Cancelled)
            {
                string message = string.Empty;
                switch (calibratingMonitor.CalibrationObj.CalibratingType)
                {
                    case CalibrationType.WhiteBalance:
                        message = "Auto Calibration";
                        break;
                    case CalibrationType.Gamma:
                        if (calibratingMonitor.CalibrationObj.IsFastAlgo)
                        {
                            message = "Gamma and WB adjustment";
                        }
                        else
                        {
                            message = "Gamma adjustment" ;
                        }
                        break;
                    case CalibrationType.DICOM:
                        message = "DICOM adjustment";
                        break;
                    case CalibrationType.LocalUniformity:
                        message = "Uniformity Calibration";
                        break;
                    case CalibrationType.Emulation:
                        message = "Emulation";
                        break;
                    case CalibrationType.MGAAlgorithm:
                        message = "MGA Calibration";
                        break;
                    default:
                        message = "Calibration";
                        break;
                }

                ACMMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} failed for monitor {1}.", message, calibratingMonitor.MonitorID));


            }
        }

        /// <summary>
        /// Applies the maximum luminance supported on all monitors and its colour temperature as targets of every connected monitor
        /// </summary>
        protected static void OnMaxLuminanceFound()
        {
            // Monitors with NotConnected status keep their targets; every other monitor gets the
            // model-wide maximum luminance and its colour temperature.
            foreach (MonitorInfoModel Monitor in LFDSettingsModel.Current.MonitorCollection)
            {
                if (!(Monitor.MonitorStatus == Status.NotConnected))
                {
                    Monitor.PictureSettingsObj.TargetLuminance = ViewModel.Calibration.CalibrationModel.MaxLuminanceSupportedOnAll;
                    Monitor.PictureSettingsObj.TargetColorTemperature = ViewModel.Calibration.CalibrationModel.MaxLuminanceTargetCT;
                }
            }
        }
        #endregion
    }
}
