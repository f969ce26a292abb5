/*
 * Shows a DICOM calibration result. LodaData binds the grid, six charts and result line to parts
 * of the result given to the constructor, and Loaded sets that result as DataContext and binds
 * again. The remove button can revert the applied adjustment through the workflow wrapper and
 * records the choice in RemoveAdjustment.
 */
using DorveTra.ViewModel.Calibration;
using ACMWorkflowCLIWrapper;
using System.Windows;
using System.Windows.Controls;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for DICOMResultDialog.xaml
    /// </summary>
    public partial class DICOMResultDialog : UserControl
    {
        private readonly DICOMCalibrationResult dicomResult;

        /// <summary>
        /// Becomes true once the remove button is pressed, whether or not a revert happened.
        /// </summary>
        public bool RemoveAdjustment { get; set; }


        public DICOMResultDialog(DICOMCalibrationResult result)
        {
            InitializeComponent();
            this.dicomResult = result;
            LodaData();
        }

        private void RemoveAdjustment_Click(object sender, RoutedEventArgs e)
        {
            this.RemoveAdjustment = true;
            // Only a successful calibration is reverted, and the button is then disabled so it
            // acts once.
            if (dicomResult.IsCalibrationSuccessful)
            {
                WorkflowCLIWrapper workflow = WorkflowCLIWrapper.GetInstance();
                workflow.RevertDicomAdjustment();
            }
            btnRemoveAdjustment.IsEnabled = false;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this.dicomResult;
            LodaData();
        }

        private void LodaData()
        {
            grdLuminance.ItemsSource = dicomResult.DICOMResultValues;
            LuminanceTargetChart.DataContext = this.dicomResult.LuminanceTarget;
            LuminanceActualChart.DataContext = this.dicomResult.LuminanceMeasure;
            ContrastActualChart.DataContext = this.dicomResult.ContrastI;
            ContrastTargetChart.DataContext = this.dicomResult.ContrastID;
            ContrastPlusTenChart.DataContext = this.dicomResult.ContrastIDPosTen;
            ContrastMinusTenChart.DataContext = this.dicomResult.ContrastIDNegTen;
            txtResult.Text = "Result : " + this.dicomResult.Result;
        }
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            // Export is handed to the result dialog held by CalibrationMethods.Current.
            DorveTra.Calibration.CalibrationMethods.Current.CalibResultDlg.GetResult();
        }
    }
}
