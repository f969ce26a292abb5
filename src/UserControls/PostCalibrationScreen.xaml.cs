namespace DorveTra.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using DorveTra.GUIHelpers;
    using DorveTra.ViewModel.Monitors;

    /// <summary>
    /// Interaction logic for PostCalibrationScreen.xaml
    /// </summary>
    public partial class PostCalibrationScreen : CalibrationBaseWindow
    {
        #region Constants

        /// <summary>
        /// Hundred value
        /// </summary>
        private const int HUNDRED = 100;

        #endregion

        #region Events Declaration

        /// <summary>
        /// Delegate called on cancel is pressed.                  
        /// </summary> 
        /// <param name="calibratingMonitor">
        /// this is the monitor on which calibration is done
        /// </param> 
        public delegate void ProgressCancelClick(MonitorInfoModel calibratingMonitor);

        /// <summary>
        /// The on progress cancel click.
        /// </summary>
        public event ProgressCancelClick OnProgressCancelClick;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a progress dialog when transfer for a monitor is in progress.                  
        /// </summary> 
        /// <param name="calibratingMon">
        /// this is the monitor on which transfer is initiated
        /// </param>
        public PostCalibrationScreen(MonitorInfoModel calibratingMon)
        {
            this.InitializeComponent();

            this.CalibratingMonitor = calibratingMon;
            // The bar starts at 0 because UpdateProgressBar only raises the value.
            ProgBar.Value = 0;

            // This constructor always hides the progress area; use the two-argument overload to
            // show it.
            ProgressBarWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Creates a progress dialog when transfer for a monitor is in progress.                  
        /// </summary> 
        /// <param name="calibratingMon">
        /// this is the monitor on which transfer is initiated
        /// </param>
        /// <param name="isProgressWindowVisible">
        /// Optional parameter which defines whether the Progress Bar should be visible or not.
        /// </param>
        public PostCalibrationScreen(MonitorInfoModel calibratingMon, bool isProgressWindowVisible)
        {
            this.InitializeComponent();

            this.CalibratingMonitor = calibratingMon;
            ProgBar.Value = 0;

            ProgressBarWindow.Visibility = isProgressWindowVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Call back click method for cancel button                 
        /// </summary> 
        /// <param name="sender">
        /// caller 
        /// </param>
        /// <param name="e">
        /// Event
        /// </param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            //// cal back to the caller to notify    
            if (this.OnProgressCancelClick != null)
            {
                // Only the monitor is passed on. This screen does not close itself, so closing is
                // left to the subscriber.
                this.OnProgressCancelClick(this.CalibratingMonitor);
            }
        }

        /// <summary>
        /// To update the value of the progress bar
        /// </summary>
        /// <param name="percentageDone">Network progress callback value in percentage</param>
        public void UpdateProgressBar(int percentageDone)
        {
            // Values outside 0 to 100 are ignored instead of clamped. Smaller values are ignored
            // too, so late callbacks cannot move the bar back.
            if (percentageDone >= 0 && percentageDone <= HUNDRED)
            {
                if (ProgBar.Value < percentageDone)
                    ProgBar.Value = percentageDone;
            }
        }
        #endregion
    }
}
