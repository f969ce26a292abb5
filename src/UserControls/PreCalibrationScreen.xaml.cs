namespace DorveTra.UserControls
{
    using DorveTra.GUIHelpers;
    using System.Windows;
    using System.Windows.Input;
    using DorveTra.ViewModel.Monitors;
    using System.ComponentModel;

    /// <summary>
    /// Interaction logic for PreCalibrationScreen.xaml
    /// </summary>
    public partial class PreCalibrationScreen : CalibrationBaseWindow
    {
        #region Constructors

        /// <summary>
        /// Creates the screen shown before the calibration starts.                  
        /// </summary> 
        /// <param name="monitor">
        /// Calibrating monitor information
        /// </param>
        public PreCalibrationScreen(MonitorInfoModel monitor)
        {
            this.InitializeComponent();
            this.CalibratingMonitor = monitor;

            // Next gets focus first so that Enter moves on.
            btnNext.Focus();
        }

        #endregion

        #region Methods

        /// <summary>
        /// To handle the next button mouse click.
        /// </summary>
        /// <param name="sender">
        /// caller 
        /// </param>
        /// <param name="e">
        /// Event Args     
        /// </param>
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a modal window by itself; the guard stops a second click
            // from setting it again.
            if (DialogResult != true)
            {
                this.DialogResult = true;
                Window wnd = Window.GetWindow(this);
                wnd.Close();
            }
        }


        /// <summary>
        /// To handle Key down event of the window.
        /// </summary>
        /// <param name="e">
        /// Event Args     
        /// </param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape gives the same false result as the Cancel button.
            if (e.Key == Key.Escape)
            {
                //// Treat ESC Key as CANCEL.
                this.DialogResult = false;

                Window wnd = Window.GetWindow(this);
                wnd.Close();
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {    
            this.DialogResult = false;
            Window wnd = Window.GetWindow(this);
            wnd.Close();
        }

		protected override void OnClosing(CancelEventArgs e)
		{
			// Closing is always allowed, even without a DialogResult, unlike NUCProgressDlg.
			e.Cancel = false;
		}
        #endregion
    }
}
