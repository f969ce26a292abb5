using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel.Calibration;
using DorveTra.ViewModel.Monitors;

using ACMWorkflowCLIWrapper;

using Microsoft.Win32;

using System.Globalization;
using System.Windows;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for GammaResultDialog.xaml
    /// </summary>
    public partial class GammaResultDialog
    {
        private MonitorInfoModel currentMonitor;
        private readonly GammaCalibrationResult calibrationResult;
        private const int EIGHTY = 80;
        private const int ZERO = 0;
        private const double MAX_DELTA_E = 1.5;
        public bool RemoveAdjustment { get; set; } = false;

        /// <summary>
        /// Enable the ICC Profile Export Button when the following condition is satisfied:
        /// ACMSG is connected and has succesfull Gamma measurement when Monitor Type == ACM and PictureSetting.GammaSelection = GammaCurve.
        /// </summary>
        public bool EnableICCProfileExport
        {
            get
            {
                // False whenever the monitor is null, as it always is after the default
                // constructor.
                bool enable = false;
                if (currentMonitor != null && currentMonitor.MonitorType == MonitorTypeEnum.ACM
                    && currentMonitor.CalibrationObj.IsGammaRunValidForICCProfile && currentMonitor.CalibrationObj.IsWBRunValidForICCProfile
                    && currentMonitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
                {
                    enable = true;
                }

                return enable;
            }
        }

        // Overloaded constructor, automatically called after each calibration 
        public GammaResultDialog(MonitorInfoModel currentMonitor, GammaCalibrationResult result)
        {
            this.currentMonitor = currentMonitor;
            InitializeComponent();
            calibrationResult = result;
        }

        // Default constructor, automatically called when importing a .acmscaln after the application first started 
        // or when no motnitor is connected
        public GammaResultDialog()
        {
            // Both fields stay null here, so Window_Loaded takes the branch that hides the results
            // and disables Export.
            InitializeComponent();
        }

        // Method to display appropriate items on screen based on the data collected
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Filling the results needs both a monitor and a result. If either is missing, the
            // charts and result grid are hidden and Export is disabled.
            if (calibrationResult != null && currentMonitor != null)
            {
                double maxLuminance;
                // With no luminance samples the Y axis keeps its XAML settings: minimum 0 and no
                // fixed maximum or interval.
                if (calibrationResult.GammaResultLuminance.Count > 0)
                {
                    // The last sample's value is taken as the peak luminance.
                    maxLuminance = calibrationResult.GammaResultLuminance[calibrationResult.GammaResultLuminance.Count - 1].Value;
                    // Rounds the peak up to the next multiple of 100. The cast truncates before
                    // the integer division, so 437.2 gives 4, the remainder is non-zero and the
                    // result is 500. Exactly 400.0 stays 400.
                    int hundreds = (int)maxLuminance / 100;
                    if (!(maxLuminance % 100 == 0))
                    {
                        maxLuminance = (hundreds + 1) * 100;
                    }
                    else
                    {
                        maxLuminance = hundreds * 100;
                    }

                    // The grid step grows with the range, and one extra step of headroom is added,
                    // which keeps about 13 steps up to 3600. For example, 500 gives step 100 and
                    // top 600, and 1800 gives step 200 and top 2000.
                    if (maxLuminance <= 1200)
                    {
                        GammaYchart.Interval = 100;
                        GammaYchart.Maximum = maxLuminance + 100;
                    }
                    else if (maxLuminance > 1200 && maxLuminance <= 2400)
                    {
                        GammaYchart.Interval = 200;
                        GammaYchart.Maximum = maxLuminance + 200;
                    }
                    else if (maxLuminance > 2400 && maxLuminance <= 3600)
                    {
                        GammaYchart.Interval = 300;
                        GammaYchart.Maximum = maxLuminance + 300;
                    }
                    else
                    {
                        GammaYchart.Interval = 400;
                        GammaYchart.Maximum = maxLuminance + 400;
                    }
                }

                // Visibility is set to Hidden when there is CCT alert pop up
                TextBlockNoVerificationResult.Visibility = Visibility.Hidden;
                GammaCT.DataContext = calibrationResult.GammaResultCT;
                IDGGammaActual.DataContext = calibrationResult.GammaResultLuminance;
                IDGGammaIdeal.DataContext = calibrationResult.GammaTargetLuminance;
                // The pass band is ±5% of the target gamma, with both bounds inclusive. A target
                // of 2.2 gives 2.09 to 2.31.
                double maxTolerance = currentMonitor.PictureSettingsObj.RGBGamma * 1.05;
                double minTolerance = currentMonitor.PictureSettingsObj.RGBGamma * 0.95;
                // Every number is formatted with the current culture, so the decimal separator
                // follows the user's locale.
                txtGammaSpecification.Text = minTolerance.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT,
                    CultureInfo.CurrentCulture) + " - " + maxTolerance.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT,
                    CultureInfo.CurrentCulture) + " (± 5% of " + currentMonitor.PictureSettingsObj.RGBGamma.ToString("0.0",
                    CultureInfo.CurrentCulture) + ")";
                txtGammaMeasure.Text = (calibrationResult.GammaMeasure >= minTolerance && calibrationResult.GammaMeasure <= maxTolerance) ? "SUCCESS (" + calibrationResult.GammaMeasure.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture) + ")"
                    : "FAIL (" + calibrationResult.GammaMeasure.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture) + ")";
                txtGammaLegend.Text = "  Y(" + currentMonitor.PictureSettingsObj.RGBGamma.ToString("0.0", CultureInfo.CurrentCulture) + " Gamma ideal)";
                // The colour result passes when the maximum delta is at most 1.5, inclusive.
                txtResult.Text = calibrationResult.MaximumDelta <= MAX_DELTA_E ? @"SUCCESS" : @"FAIL";
                btnExportICC.IsEnabled = EnableICCProfileExport;
            }
            else
            {
                // Disables the graphs and icons
                ResultGrid.Visibility = Visibility.Hidden;
                GammaResultChartA.Visibility = Visibility.Hidden;
                GammaResultChartB.Visibility = Visibility.Hidden;
                StackPanelT_IDGAlgorithm.Visibility = Visibility.Hidden;
                StackPanelY_IDGAlgorithm.Visibility = Visibility.Hidden;
                TextBlockColorTemperature.Visibility = Visibility.Hidden;
                CalibComplete.Visibility = Visibility.Hidden;
                btnExport.IsEnabled = false;
            }

            // This runs even without a result, so target step and gamma still show while the
            // result grid is hidden.
            if (currentMonitor != null)
            {
                // A null step value leaves the Target Step field empty.
                if (currentMonitor.PictureSettingsObj.GammaCurveStepValue != null)
                {
                    txtTargetStep.Text = currentMonitor.PictureSettingsObj.GammaCurveStepValue.ToString();
                }

                txtTargetStepValue.Text = currentMonitor.PictureSettingsObj.RGBGamma.ToString(CultureInfo.CurrentCulture);
            }
        }

        private void RemoveAdjustment_Click(object sender, RoutedEventArgs e)
        {
            // This is set on every click, even when a failed result means no revert is sent below.
            RemoveAdjustment = true;

            // Ensures gamma calibration result exists before reverting 
            if (calibrationResult != null && calibrationResult.IsCalibrationSuccessful)
            {
                // A revert is sent only for a successful result or when there is no result at all.
                // An unsuccessful result sends nothing.
                WorkflowCLIWrapper ixcoreAdapter = WorkflowCLIWrapper.GetInstance();
                ixcoreAdapter.RevertGammaCorrectionCM5();
            }
            else if (calibrationResult == null)
            {
                // Calling RevertGammaCorrectionCM5 again is for when the monitor gets disconnected
                // during the calibration process and reconnected again
                // (i.e. removing the adjustment during verification won't revert back to the original
                // correction inside the monitor because it was removed after the monitor was reconnected
                // (after disconnecting during the calibration and gamma correction is applied). 
                // We need to revert the correction from the moment we opened from CM5 XML file)
                WorkflowCLIWrapper ixcoreAdapter = WorkflowCLIWrapper.GetInstance();
                ixcoreAdapter.RevertGammaCorrectionCM5();
            }

            // The button is disabled after the first click, so one dialog sends at most one
            // revert.
            btnRemoveAdjustment.IsEnabled = false;
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            DorveTra.Calibration.CalibrationMethods.Current.CalibResultDlg.GetResult();
        }

        private void ExportICC_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Save As";
            sfd.ValidateNames = true;
            sfd.Filter = "ICC Profile (*.icc)|*.icc";
            sfd.FilterIndex = 1;
            bool? dialogReturn = sfd.ShowDialog();
            // Only a true return continues. False or null (cancelled or closed) exits without
            // writing a file.
            if (!(dialogReturn.GetValueOrDefault() && dialogReturn.HasValue))
            {
                return;
            }

            WorkflowCLIWrapper ixcoreAdapter = WorkflowCLIWrapper.GetInstance();
            ixcoreAdapter.CreateICCProfile(sfd.FileName);
        }
    }
}
