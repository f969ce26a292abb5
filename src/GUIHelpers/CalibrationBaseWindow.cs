/*
 * Base for calibration windows that refuse to close until calibration is marked complete,
 * reporting each refused close through OnESCKeyPressed with the calibrating monitor.
 */
namespace DorveTra.GUIHelpers
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using DorveTra.ViewModel.Monitors;

    public abstract class CalibrationBaseWindow : Window
    {
        private MonitorInfoModel calibratingMonitor = null;

        public MonitorInfoModel CalibratingMonitor
        {
            get { return calibratingMonitor; }
            set { calibratingMonitor = value; }
        }

        protected CalibrationBaseWindow()
        {
            this.ResizeMode = ResizeMode.NoResize;
        }

        public delegate void ESCKeyPressed(MonitorInfoModel calibratingMonitor);
        public event ESCKeyPressed OnESCKeyPressed;

        private bool isCalibrationCompleted;

        /// <summary>
        /// Gets or sets a value indicating whether calibration is completed or not.
        /// </summary>
        public virtual bool IsCalibrationCompleted 
        {
            get => this.isCalibrationCompleted;
            set => this.isCalibrationCompleted = value;
        }

        /// <summary>
        /// A close succeeds only if IsCalibrationCompleted is true at that moment; the flag is
        /// reset to false either way, so a later close is refused again until it is set once more.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!this.IsCalibrationCompleted)
            {
                // Raise the event for cancelling the calibration
                this.OnESCKeyPressed?.Invoke(this.CalibratingMonitor);
                e.Cancel = true;
            }

            this.IsCalibrationCompleted = false;
        }

        protected void RaiseEscKeyPressedEvent(MonitorInfoModel calibratingMon)
        {
            this.OnESCKeyPressed?.Invoke(calibratingMon);
        }

        /// <summary>
        /// Keys that WPF reports as Key.System, such as Alt combinations and F10, are marked
        /// handled; the base OnKeyDown is not called.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Checking whether a system key is pressed or not
            if (e.Key == Key.System)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
    }
}
