using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Windows.Media;
using DorveTra.CalibrationArguments;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Calibration;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;

namespace DorveTra.Calibration
{
    /// <summary>
    /// Maximum-brightness measurement that reports progress through an indeterminate progress
    /// dialog instead of the measuring window.
    /// </summary>
    public class MaxLuminanceACM : CalibrationBase, IMaxLuminance
    {
        #region Private Variables

        private ProgressBarIndeterminate pBar;

        #endregion

        #region Public Functions

        /// <summary>
        /// Gets the name of the max luminance.
        /// </summary>
        /// <param name="monitor">The monitor.</param>
        /// <param name="deviceNum">The device num.</param>
        /// <returns>Returns the status of max luminance</returns>
        [HandleProcessCorruptedStateExceptions]
        public bool GetMaxLuminance(MonitorInfoModel monitor, int deviceNum)
        {
            // Set up the arguments for max lum calibration.

            AutoCalibrationNucArguments args = new AutoCalibrationNucArguments();
            args.MonitorIndex = monitor.VideoWallDataIndex;
            args.CalibratorType = deviceNum;
            // The monitor's MaxLuminance is sent as the luminance target, together with the shared
            // max-luminance colour temperature.
            args.Luminance = monitor.PictureSettingsObj.MaxLuminance;
            args.ColourTemp = CalibrationModel.MaxLuminanceTargetCT;
            args.RGamma = monitor.PictureSettingsObj.RValue;
            args.GGamma = monitor.PictureSettingsObj.GValue;
            args.BGamma = monitor.PictureSettingsObj.BValue;
            args.X = monitor.PictureSettingsObj.X;
            args.Y = monitor.PictureSettingsObj.Y;
            args.ResultantColorTemp = 0;
            args.ResultantLuminance = 0;
            args.Result = false;

            // Pre calibration common.
            if (!ShowPreCalibrationWindow(monitor))
            {
                return args.Result;
            }

            // Only the Esc flag is reset here; this path does not reset the cancel flag.
            ResetEscKeyPressed();

            try
            {

                // pBar is assigned only after the worker starts, yet the completed handler closes
                // pBar. That handler is posted back to this UI thread, so it cannot run before
                // this method reaches ShowDialog.
                CalibrationBackgroundWorker.RunWorkerAsync(args);

                pBar = new ProgressBarIndeterminate();
                pBar.ShowDialog();

                if (args.Result)
                {
                    // MaxLuminanceSupportedOnAll keeps the lowest brightness seen across screens.
                    // With a stored 500 and a reading of 450.7, it becomes 450 and this screen
                    // also gets 450.
                    if (args.ResultantLuminance < CalibrationModel.MaxLuminanceSupportedOnAll)
                    {
                        CalibrationModel.MaxLuminanceSupportedOnAll = (int)args.ResultantLuminance;
                        monitor.PictureSettingsObj.ResultMaxLuminance = CalibrationModel.MaxLuminanceSupportedOnAll;
                    }
                    else
                    {
                        // A reading at or above the shared lowest value is kept for this screen
                        // only, truncated; the shared value does not change.
                        monitor.PictureSettingsObj.ResultMaxLuminance = (int)args.ResultantLuminance;
                    }


                    OnMaxLuminanceFound();
                    return true;
                }
                // Returns false when the measurement itself failed; an exception is logged and
                // also ends in false.
                return false;
            }
            catch (Exception ex)
            {
                // We do not expect an exception, Raising the exception results in the appliation crash.
                // Please do check the log files for detailed information on the exception.
                Logger.Log(ex);
            }
            return false;
        }

        /// <summary>
        /// Calibrations the background worker_run worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void calibrationBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Close the NUC Completion Window.
            IDisposable disposableSender = sender as IDisposable;
            if (disposableSender != null)
            {
                disposableSender.Dispose();
            }
            // Only the message is kept when the worker's error is passed on, so the original stack
            // trace is lost in the log.
            if (null != e.Error)
            {
                ExceptionManager.HandleException(new Exception(e.Error.Message));
            }
            // Closing the progress dialog ends ShowDialog inside GetMaxLuminance; the pattern is
            // then shown again.
            pBar.Close();
            InternalPatternView.ShowPattern();
        }

        /// <summary>
        /// Gets the name of the nuc backgroundworker_dowork
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event args</param>
        [HandleProcessCorruptedStateExceptions]
        private void getMaxLuminanceNUCBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Unlike the other workers, this one rethrows its exception, so the error arrives in
            // the completed handler through e.Error.
            AutoCalibrationNucArguments arguments = (AutoCalibrationNucArguments)e.Argument;
            try
            {
                WorkflowCLIWrapper cWrap = WorkflowCLIWrapper.GetInstance();
                double resColor = 0;
                double resLuminance = 0;

                resColor = arguments.ResultantColorTemp;
                resLuminance = arguments.ResultantLuminance;
                // The gamma values are passed in R, B, G order; that order must match the
                // wrapper's parameter list.
                arguments.Result = cWrap.GetMaxLuminanceNUC(arguments.MonitorIndex, arguments.CalibratorType,
                                                            arguments.Luminance, arguments.ColourTemp,
                                                            arguments.X, arguments.Y,
                                                            arguments.RGamma, arguments.BGamma, arguments.GGamma,
                                                            ref resColor, ref resLuminance);
                arguments.ResultantColorTemp = resColor;
                arguments.ResultantLuminance = resLuminance;
            }
            // We do not expect an exception, Raising the exception results in the appliation crash.
            // Please do check the log files for detailed information on the exception.
            catch
            {
                arguments.Result = false;
                // e.Result is set before rethrowing, but reading it when Error is set would throw,
                // so the completed handler uses only e.Error.
                e.Result = arguments;
                throw;
            }

            e.Result = arguments;
        }

        /// <summary>
        /// Gets the calibration background worker.
        /// </summary>
        /// <value>The calibration background worker.</value>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CalibrationBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += CalibrationBackgroundWorker_RunWorkerCompleted;
                worker.Disposed += (o, e) => worker = null;
                return worker;
            }

        }

        /// <summary>
        /// Gets the calibration background worker_do work.
        /// </summary>
        /// <value>The calibration background worker_do work.</value>
        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            get { return new DoWorkEventHandler(this.getMaxLuminanceNUCBackgroundWorker_DoWork); }
        }

        /// <summary>
        /// Gets the calibration background worker_run worker completed.
        /// </summary>
        /// <value>The calibration background worker_run worker completed.</value>
        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get { return new RunWorkerCompletedEventHandler(this.calibrationBackgroundWorker_RunWorkerCompleted); }
        }

        #endregion
    }


    /// <summary>
    /// Maximum-brightness measurement that shows the measuring window, made transparent when the
    /// display reports C4 support.
    /// </summary>
    public class MaxLuminanceNonACM : CalibrationBase, IMaxLuminance
    {
        #region Variables

        /// <summary>
        /// Set a Constant Number 2 for Set C4 State
        /// </summary>
        private const int TWO = 2;

        /// <summary>
        /// Whether display supports a C4 command
        /// </summary>
        private bool isC4CommandSupported;

        #endregion

        #region Public

        /// <summary>
        /// Gets the name of the max luminance.
        /// </summary>
        /// <param name="monitor">The monitor.</param>
        /// <param name="deviceNum">The device num.</param>
        /// <returns>Returns the status of max luminance</returns>
        [HandleProcessCorruptedStateExceptions]
        public bool GetMaxLuminance(MonitorInfoModel monitor, int deviceNum)
        {
            // Set up the arguments for max lum calibration.

            AutoCalibrationNonCM5 model = new AutoCalibrationNonCM5();
            model.MonitorIndex = monitor.VideoWallDataIndex;
            model.Calibrator = deviceNum;
            model.Luminance = monitor.PictureSettingsObj.MaxLuminance;
            model.ColourTemp = CalibrationModel.MaxLuminanceTargetCT;
            model.X = monitor.PictureSettingsObj.X;
            model.Y = monitor.PictureSettingsObj.Y;
            model.ResultantColorTemp = 0;
            model.ResultantLuminance = 0;
            model.Result = false;

            // Pre calibration common.
            if (!ShowPreCalibrationWindow(monitor))
            {
                return model.Result;
            }

            // The cancel flag is cleared before the window opens so an old cancel cannot end this
            // run.
            ResetCancelPressed();

            try
            {
                ConnectionModel.MeasureWindowInstance = new PostCalibrationScreen(monitor);
                ConnectionModel.SetWindowPosToMonitor(model.MonitorIndex, ConnectionModel.MeasureWindowInstance, true);

                var videoWallUtility = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
                bool isProgressBarEnabled = false;
                int processGamut = 0,
                    processC4 = 0,
                    processVSync = 0;

                // The status int is treated as a boolean, so any non-zero value counts as success.
                int status = videoWallUtility.GetC4CmdData(model.MonitorIndex,
                            ref isProgressBarEnabled,
                            ref processC4,
                            ref processGamut,
                            ref processVSync);

                // Currently monitors are supporting 2 on C4 command.
                // Now added extra condition to check the value it supports while we need so.
                isC4CommandSupported = Convert.ToBoolean(status) && processC4 == TWO;

                if (isC4CommandSupported == true)
                {
                    // Transparency has to be set before ShowDialog, because WPF rejects a change
                    // to AllowsTransparency once the window is shown.
                    ConnectionModel.MeasureWindowInstance.Background = Brushes.Transparent;
                    ConnectionModel.MeasureWindowInstance.AllowsTransparency = true;
                }

                CalibrationBackgroundWorker.RunWorkerAsync(model);
                ConnectionModel.MeasureWindowInstance.ShowDialog();

                if (model.Result)
                {
                    // Keeps the shared lowest value. With a stored 300 and a reading of 280.9,
                    // both become 280.
                    if (model.ResultantLuminance < CalibrationModel.MaxLuminanceSupportedOnAll)
                    {
                        CalibrationModel.MaxLuminanceSupportedOnAll = (int)model.ResultantLuminance;
                        monitor.PictureSettingsObj.ResultMaxLuminance = CalibrationModel.MaxLuminanceSupportedOnAll;
                    }
                    else
                    {
                        monitor.PictureSettingsObj.ResultMaxLuminance = (int)model.ResultantLuminance;
                    }


                    OnMaxLuminanceFound();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // We do not expect an exception, Raising the exception results in the appliation crash.
                // Please do check the log files for detailed information on the exception.
                Logger.Log(ex);
            }
            return false;
        }

        #endregion

        #region Private

        /// <summary>
        /// Gets the name of the max luminance background worker_dowork.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        [HandleProcessCorruptedStateExceptions]
        private void getMaxLuminanceBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            AutoCalibrationNonCM5 arguments = (AutoCalibrationNonCM5)e.Argument;
            try
            {
                // The local names are swapped against their sources, and they are swapped again
                // when written back, so each field ends up holding the matching ref output of
                // GetMaxLuminance by position.
                double resultantLuminance = arguments.ResultantColorTemp;
                double resultantColorTemp = arguments.ResultantLuminance;
                WorkflowCLIWrapper cWrap = WorkflowCLIWrapper.GetInstance();
                // The fifth and sixth arguments map to ResultantColorTemp and ResultantLuminance
                // once the values are written back.
                arguments.Result = cWrap.GetMaxLuminance(
                    arguments.MonitorIndex,
                    arguments.Calibrator,
                    arguments.Luminance,
                    arguments.ColourTemp,
                    ref resultantLuminance,
                    ref resultantColorTemp);

                arguments.ResultantColorTemp = resultantLuminance;
                arguments.ResultantLuminance = resultantColorTemp;
            }

            // We do not expect an exception, Raising the exception results in the appliation crash.
            // Please do check the log files for detailed information on the exception.
            catch (Exception ex)
            {
                // Errors are logged and turned into a false result, not rethrown.
                arguments.Result = false;
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Gets the name of the max luminance background worker_run worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void getMaxLuminanceBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker disposes itself on completion; the measuring window is not closed here.
            IDisposable disposableSender = sender as IDisposable;
            if (disposableSender != null)
            {
                disposableSender.Dispose();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the calibration background worker.
        /// </summary>
        /// <value>The calibration background worker.</value>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CalibrationBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += CalibrationBackgroundWorker_RunWorkerCompleted;
                worker.Disposed += (o, e) => worker = null;
                return worker;
            }
        }

        /// <summary>
        /// Gets the calibration background worker_do work.
        /// </summary>
        /// <value>The calibration background worker_do work.</value>
        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            get
            {
                return new DoWorkEventHandler(
                    this.getMaxLuminanceBackgroundWorker_DoWork);
            }
        }

        /// <summary>
        /// Gets the calibration background worker_run worker completed.
        /// </summary>
        /// <value>The calibration background worker_run worker completed.</value>
        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get
            {
                return new RunWorkerCompletedEventHandler(
                    this.getMaxLuminanceBackgroundWorker_RunWorkerCompleted);
            }
        }

        #endregion
    }

    /// <summary>
    /// MARS version of the maximum-brightness measurement. Unlike the other two, it has no
    /// try/catch around the UI flow, so an exception here reaches the caller.
    /// </summary>
    public class MaxLuminanceOnMARS : CalibrationBase, IMaxLuminance
    {
        #region Public Event
        /// <summary>
        /// Gets the name of the max luminance.
        /// </summary>
        /// <param name="monitor">The monitor.</param>
        /// <param name="deviceNum">The device num.</param>
        /// <returns>Returns the status of max luminance</returns>
        [HandleProcessCorruptedStateExceptions]
        public bool GetMaxLuminance(MonitorInfoModel monitor, int deviceNum)
        {
            // Set up the arguments for max lum calibration.

            AutoCalibrationMARSModel calibrationModel = new AutoCalibrationMARSModel();
            calibrationModel.MonitorIndex = monitor.VideoWallDataIndex;
            calibrationModel.Calibrator = deviceNum;
            calibrationModel.Luminance = monitor.PictureSettingsObj.MaxLuminance;
            // Only luminance and colour temperature are targets here; the MaxLuminance field of
            // the MARS model stays unset.
            calibrationModel.ColourTemp = CalibrationModel.MaxLuminanceTargetCT;
            calibrationModel.ResultantColorTemp = 0;
            calibrationModel.ResultantLuminance = 0;
            calibrationModel.Result = false;

            // Pre calibration common.
            if (!ShowPreCalibrationWindow(monitor))
            {
                return calibrationModel.Result;
            }

            ResetCancelPressed();

            ConnectionModel.MeasureWindowInstance = new PostCalibrationScreen(monitor);
            ConnectionModel.SetWindowPosToMonitor(calibrationModel.MonitorIndex, ConnectionModel.MeasureWindowInstance, true);
            // The worker starts once the window is assigned, just before it is shown; the result
            // is read after ShowDialog returns.
            CalibrationBackgroundWorker.RunWorkerAsync(calibrationModel);
            ConnectionModel.MeasureWindowInstance.ShowDialog();

            if (calibrationModel.Result)
            {
                // Keeps the lowest brightness across screens; the shared value only ever decreases
                // along this path.
                if (calibrationModel.ResultantLuminance < CalibrationModel.MaxLuminanceSupportedOnAll)
                {
                    CalibrationModel.MaxLuminanceSupportedOnAll = (int)calibrationModel.ResultantLuminance;
                    monitor.PictureSettingsObj.ResultMaxLuminance = CalibrationModel.MaxLuminanceSupportedOnAll;
                }
                else
                {
                    monitor.PictureSettingsObj.ResultMaxLuminance = (int)calibrationModel.ResultantLuminance;
                }


                OnMaxLuminanceFound();
                return true;
            }

            return false;
        }

        #endregion

        #region Private

        /// <summary>
        /// Executes the MaxLuminanceOn MARS function
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CancelEventArgs</param>
        [HandleProcessCorruptedStateExceptions]        
        private void getMaxLuminanceMARSBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            AutoCalibrationMARSModel calibrationModel = (AutoCalibrationMARSModel)e.Argument;
            try
            {
                // The ref values start from the zeroed results, so a call that does not write them
                // leaves 0.
                double resultColor = calibrationModel.ResultantColorTemp;
                double resultLuminance = calibrationModel.ResultantLuminance;
                WorkflowCLIWrapper cWrap = WorkflowCLIWrapper.GetInstance();
                calibrationModel.Result = cWrap.GetMaxLuminanceMARS(calibrationModel.MonitorIndex,
                                                                    calibrationModel.Calibrator,
                                                                    calibrationModel.Luminance,
                                                                    calibrationModel.ColourTemp,
                                                                    ref resultColor,
                                                                    ref resultLuminance);

                calibrationModel.ResultantColorTemp = resultColor;
                calibrationModel.ResultantLuminance = resultLuminance;
            }
            // We do not expect an exception, Raising the exception results in the appliation crash.
            // Please do check the log files for detailed information on the exception.
            catch (Exception ex)
            {
                // Failure is logged and reported as false only; nothing reaches e.Error.
                calibrationModel.Result = false;
                Logger.Log(ex);
            }
        }
        /// <summary>
        /// Executes Max Luminance On MARS after the process is completed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">CancelEventArgs</param>
        private void getMaxLuminanceMARSBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IDisposable disposableSender = sender as IDisposable;
            if (disposableSender != null)
            {
                disposableSender.Dispose();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the calibration background worker.
        /// </summary>
        /// <value>The calibration background worker.</value>
        public BackgroundWorker CalibrationBackgroundWorker
        {
            get
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CalibrationBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += CalibrationBackgroundWorker_RunWorkerCompleted;
                worker.Disposed += (o, e) => worker = null;
                return worker;
            }
        }

        /// <summary>
        /// Gets the calibration background worker_do work.
        /// </summary>
        /// <value>The calibration background worker_do work.</value>
        public DoWorkEventHandler CalibrationBackgroundWorker_DoWork
        {
            get
            {
                return new DoWorkEventHandler(
                    this.getMaxLuminanceMARSBackgroundWorker_DoWork);
            }
        }

        /// <summary>
        /// Gets the calibration background worker_run worker completed.
        /// </summary>
        /// <value>The calibration background worker_run worker completed.</value>
        public RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted
        {
            get
            {
                return new RunWorkerCompletedEventHandler(
                    this.getMaxLuminanceMARSBackgroundWorker_RunWorkerCompleted);
            }
        }

        #endregion
    }
}
