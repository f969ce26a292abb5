/*
 * Warning popup asking whether to reset calibration data. Clicking Reset sets `ResetButtton_Click`
 * and closes the window, so the caller reads that flag once the dialog returns; closing it any
 * other way leaves the flag false.
 */
using System.Windows;
using DorveTra.GUIHelpers;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for ResetCalibration.xaml
    /// </summary>
    public partial class ResetCalibration : BasePopupWindow
    {
        #region constructors

        public ResetCalibration() 
            : base("Warning", "Reset Calibration Data", 370, 240, false, false, Helpers.ResetButtton, ResizeMode.NoResize)
        {
            InitializeComponent();
        }

        private bool resetButtton_Click = false;
        public bool ResetButtton_Click
        {
            get
            {
                return resetButtton_Click;
            }
            set
            {
                resetButtton_Click = value;
            }
        }

        /// <summary>
        /// The flag is set before `Close` so it is already true when the caller regains control.
        /// </summary>
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            ResetButtton_Click = true;
            Window w = Window.GetWindow(this);
            w.Close();
        }

        #endregion
    }
}
