/*
 * Shows the progress of a uniformity calibration on one monitor in a status text and turns key
 * presses into calibration events. The caller constructs the dialog with the monitor, subscribes
 * to OnEnterKeyPressed and moves the status with SetProgress or PlaceCalibrator. Enter raises the
 * subscribed handlers, Escape raises the base window's escape event for the calibrating monitor,
 * and closing clears the status text.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel.Monitors;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for LocalUniformityDialog.xaml
    /// </summary>
    public partial class LocalUniformityDialog : CalibrationBaseWindow
    {
        /// <summary>
        /// Holds the last status set by the constructor or SetProgress; pressing Enter shows it
        /// again as the status text.
        /// </summary>
        public UniformityCalibrationProgressStatus CurrentStatus;
        public delegate void EnterKeyPressed();
        EnterKeyPressed EnterKeyEvent;
        /// <summary>
        /// Wraps the private delegate so outside code can only add or remove handlers, not invoke
        /// them.
        /// </summary>
        public event EnterKeyPressed OnEnterKeyPressed
        {
            add { this.EnterKeyEvent += value; }
            remove { this.EnterKeyEvent -= value; }
        }

        public LocalUniformityDialog(MonitorInfoModel calibratingMon)
        {
            this.InitializeComponent();
            ApplicationHelper.SetDpiSafeResolution(this);
            CalibratingMonitor = calibratingMon;
            CurrentStatus = UniformityCalibrationProgressStatus.Initializing;
            txtStatus.Text = CurrentStatus.ToString() + "...";
            IsCalibrationCompleted = false;
        }
        public void PlaceCalibrator()
        {
            txtStatus.Text = "Press Enter to continue";
        }
        public void SetProgress(int step)
        {
            // The step integer is cast directly to the enum, so Verifying, for example, shows
            // "Verifying...". PlaceCalibrator leaves the text unchanged, and values outside the
            // listed cases change CurrentStatus but not the text.
            CurrentStatus = (UniformityCalibrationProgressStatus)step;
            switch (CurrentStatus)
            { 
                case UniformityCalibrationProgressStatus.PlaceCalibrator: break;
                case UniformityCalibrationProgressStatus.Initializing:
                case UniformityCalibrationProgressStatus.Verifying: case UniformityCalibrationProgressStatus.Finalizing:
                    txtStatus.Text = CurrentStatus.ToString() + "...";
                    break;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter does nothing here when no handler is subscribed; in every case base.OnKeyDown
            // still runs afterwards.
            if (e.Key == Key.Return && EnterKeyEvent != null)
            {
                txtStatus.Text = CurrentStatus.ToString() + "...";
                this.EnterKeyEvent();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                RaiseEscKeyPressedEvent(this.CalibratingMonitor);
                e.Handled = true;
            }
            
            base.OnKeyDown(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            txtStatus.Text = string.Empty;
            base.OnClosing(e);
        }
    }
}
