/*
 * Declares the contracts for calibrating a monitor and for reading its maximum luminance. Each one
 * pairs a bool entry point with a BackgroundWorker and the handlers for its DoWork and
 * RunWorkerCompleted events.
 */
namespace DorveTra.Calibration
{
    using DorveTra.ViewModel.Monitors;
    using System.ComponentModel;

    public interface ICalibration
    {
        /// <summary>
        /// The optional calibratorType defaults to 0, and C# compiles that default into each
        /// caller, so changing it only affects callers that are recompiled.
        /// </summary>
        bool RunCalibration(MonitorInfoModel calibratingMonitor, int calibratorType = 0);

        BackgroundWorker CalibrationBackgroundWorker { get; }
        DoWorkEventHandler CalibrationBackgroundWorker_DoWork { get; }
        RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted { get; }
    }

    public interface IMaxLuminance
    {
        bool GetMaxLuminance(MonitorInfoModel monitor, int deviceNum);

        BackgroundWorker CalibrationBackgroundWorker { get; }
        DoWorkEventHandler CalibrationBackgroundWorker_DoWork { get; }
        RunWorkerCompletedEventHandler CalibrationBackgroundWorker_RunWorkerCompleted { get; }
    }
}
