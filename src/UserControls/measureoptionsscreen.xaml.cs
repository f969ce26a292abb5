using System.Windows;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using System.Windows.Controls;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic Measure Options Popupscreen.
    /// </summary>
    public partial class MeasureOptionsScreen : BasePopupWindow
    {
        /// <summary>
        /// Becomes true only through Apply. If the window is closed any other way,
        /// GetCurrentSelected returns an empty string.
        /// </summary>
        private bool _applyClicked = false;

        /// <summary>
        /// Initializes a Measure Options instance.
        /// </summary>
        public MeasureOptionsScreen()
        {
            this.InitializeComponent();
            ApplyBtn.Focus();
            _applyClicked = false;
        }
        /// <summary>
        /// Add calibrator name
        /// </summary>
        /// <param name="strName"></param>
        public void AddCalibName(string strName)
        { 
            // The combo starts disabled in XAML and is enabled by the first calibrator name added.
            calibratorCombo.IsEnabled = true;
            calibratorCombo.Items.Add(strName);
        }
        /// <summary>
        /// Get current selected calibrator
        /// </summary>
        /// <returns></returns>
        public string GetCurrentSelected()
        {
            string selectedName = "";
            // The result is empty when Apply was not pressed or when nothing is selected.
            if (_applyClicked)
            {
                if (calibratorCombo.SelectedValue != null)
                {
                    selectedName = calibratorCombo.SelectedValue.ToString();
                }
            }
            return selectedName;
        }

        /// <summary>
        /// Get calibrator count
        /// </summary>
        /// <returns></returns>
        public int GetCalibratorCount()
        {
            return calibratorCombo.Items.Count;
        }

        /// <summary>
        /// Default checked index
        /// </summary>
        public void ShowCalibrator()
        {
            calibratorCombo.SelectedIndex = 0;
        }


        #region "Button Events"

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
            // Marks the selection as confirmed for GetCurrentSelected.
            _applyClicked = true;
        }

        #endregion 
         
    }
}
