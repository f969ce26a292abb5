/*
 * Measures the colour of a chosen source monitor with a calibrator and stores it as the white
 * balance targets for another monitor. RunCalibration finds the source, asks for confirmation,
 * places a white window on the source monitor, starts a background worker for the measurement and
 * then blocks in ShowDialog. The worker's completion handler closes that window, which lets
 * RunCalibration return. The handler either rejects the reading or writes x, y, colour temperature
 * and luminance into the static targets on CalibrationMethods, and bCalibResult carries its
 * verdict back.
 */
using System;
using System.Collections.Generic;

using DorveTra.Common;
using ACMWorkflowCLIWrapper;
using DorveTra.GUIHelpers;
using System.Globalization;
using System.ComponentModel;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel;
using DorveTra.UserControls;
using System.Windows;
using System.Windows.Media;
using CalibratorUtilityCLIWrapper;
using DorveTra.Calibration;

namespace DorveTra.Calibration
{
    /// <summary>
    /// Emulates the Emulation of Calibrating Monitors
    /// </summary>
    public class Emulation : CalibrationBase, ICalibration
    {
        private const int TWO_FIFTY_FIVE = 255;
        private const int MIN_LUMINANCE = 50;
        private const int MIN_COLORTEMP = 2800;
        /// <summary>
        /// Set only by the completion handler. RunCalibration returns it, so early exits return
        /// whatever value it already holds, which is false on a fresh instance.
        /// </summary>
        private bool bCalibResult = false;

        /// <summary>
        /// Shown modally on the source monitor during the measurement and closed from the
        /// completion handler.
        /// </summary>
        private PostCalibrationScreen postCalibScrMeasure;

        /// <summary>
        /// Measures the selected source monitor to obtain the emulation targets.
        /// </summary>
        /// <param name="calibratingMonitor"></param>
        /// <param name="calibratorType"></param>
        /// <returns></returns>
        public bool RunCalibration(MonitorInfoModel calibratingMonitor, int calibratorType)
        {
            // The source is the connected monitor whose ID equals MonitorIDSelected on the monitor
            // being calibrated; null means no connected monitor has that ID.
            MonitorInfoModel monitor = CalibrationMethods.GetMonitorFromMonitorID(calibratingMonitor.PictureSettingsObj.MonitorIDSelected);
            if (monitor == null)
            {
                ACMMessageBox.Show("Wrong ID is selected for Emulation.\nPlease check the connection again.");
                return bCalibResult;
            }
            else if (!ShowPreCalibrationWindow(monitor))
            {
                ACMMessageBox.Show("Emulation has been cancelled by the User");
                return bCalibResult;
            }

            // Built for the calibrating monitor but positioned on the source monitor's video wall
            // index below.
            postCalibScrMeasure = new PostCalibrationScreen(calibratingMonitor);

            postCalibScrMeasure.IsCalibrationCompleted = true;

            SolidColorBrush background = new SolidColorBrush();
            // Alpha and all three colour channels are 255, giving opaque full white for the
            // measurement.
            background.Color = Color.FromArgb(TWO_FIFTY_FIVE, TWO_FIFTY_FIVE, TWO_FIFTY_FIVE, TWO_FIFTY_FIVE);

            postCalibScrMeasure.Background = background;
            ConnectionModel.SetWindowPosToMonitor(monitor.VideoWallDataIndex, postCalibScrMeasure, true);

            // The worker gets the calibrator type at index 0 and the calibrating monitor at index
            // 1. Each read of CalibrationBackgroundWorker builds a new worker, so this one is used
            // only once; ShowDialog blocks until the completion handler closes the window.
            List<object> argumentList = new List<object> { calibratorType, calibratingMonitor };
            CalibrationBackgroundWorker.RunWorkerAsync(argumentList);
            postCalibScrMeasure.ShowDialog();

            return bCalibResult;
        }

        /// <summary>
        /// Handler to Calibrate the Emulation Background worker.
        /// </summary>
        /// <param name="sender">Backgorund worker object.</param>
        /// <param name="e">Arguments Available</param>
        private void calibrationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; the calibrator number comes from index 0 of the argument
            // list.
            WorkflowCLIWrapper workflow = WorkflowCLIWrapper.GetInstance();

            // Set Source without checking for complition                 
            workflow.MeasureMonitor(Convert.ToInt32(((List<object>)e.Argument)[0], CultureInfo.CurrentCulture), StringConstants.DEFAULT_DISPLAY_MODE, false);           

            // set the result
            e.Result = ((List<object>)e.Argument)[1];
        }

        /// <summary>
        /// Handler for the completion of measurement process background worker.
        /// </summary>
        /// <param name="sender">Background worker object</param>
        /// <param name="e">Arguments Available</param>
        private void calibrationBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Disposes the one-shot worker, whose Disposed handler drops its local reference.
            IDisposable disposable = sender as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }

            WorkflowCLIWrapper workflow = WorkflowCLIWrapper.GetInstance();
            postCalibScrMeasure.IsCalibrationCompleted = true;
            postCalibScrMeasure.Close();

            InternalPatternView.ShowPattern();
            if (e.Error != null)
            {
                ExceptionManager.HandleException(new Exception(e.Error.Message));
            }

            // A failed measurement, or a reading under 2800 K or under 50 luminance, is rejected
            // as a bad measurement and the targets stay unchanged.
            if (e.Error != null || workflow.GetTemp() < MIN_COLORTEMP || workflow.GetLuminance() < MIN_LUMINANCE)
            {
                ACMMessageBox.Show(String.Format(CultureInfo.CurrentCulture, "Measurement is not proper.\nPlease try again."));
                bCalibResult = false;
            }
            else
            {
                CalibrationMethods.EmulationVal_xCoordTarget = workflow.GetX();
                CalibrationMethods.EmulationVal_yCoordTarget = workflow.GetY();
                CalibrationMethods.EmulationVal_ColorTemperatureTarget = workflow.GetTemp();
                // Luminance is truncated to a whole number before being stored, so 212.7 becomes
                // 212.
                CalibrationMethods.EmulationVal_LuminanceTarget = (int)(workflow.GetLuminance());

                bCalibResult = true;
            }
        }

        /// <summary>
        /// Calibration/Emulation background worker.
        /// </summary>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                // Builds a fresh worker on every read, with both handlers attached.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CalibrationBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += CalibrationBackgroundWorker_RunWorkerCompleted;
                worker.Disposed += (object o, EventArgs e) => worker = null;
                return worker;
            }
        }

        /// <summary>
        /// Calibration/Emulation background worker dowork property.
        /// </summary>
        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            // Each read wraps the private handler in a new delegate.
            get { return new DoWorkEventHandler(calibrationBackgroundWorker_DoWork); }
        }

        /// <summary>
        /// Calibration/Emulation background worker RunWorkerCompleted property.
        /// </summary>
        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get { return new RunWorkerCompletedEventHandler(calibrationBackgroundWorker_RunWorkerCompleted); }
        }
    }
}
