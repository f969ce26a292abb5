/*
 * Shows the result of a white-balance calibration for one monitor and lets the user undo it or
 * export results. The constructor reads fresh fine-tune data from the monitor and fills the
 * backlight and R/G/B gain fields. It logs the measured result, stores which calibration type ran,
 * then binds the monitor through RefreshDataContext. The stored type later picks which revert call
 * RemoveAdjustment_Click makes. EnableICCProfileExport is read on load to enable the ICC export
 * button.
 */
using DorveTra.Calibration;
using DorveTra.Common;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;
using System.Windows;
using System.Windows.Controls;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for WBCalibrationCompletedDialog.xaml
    /// </summary>
    public partial class WBCalibrationCompletedDialog : UserControl
    {
        /// <summary>
        /// Monitor whose results are shown; set in the constructor and read by the ICC export
        /// check.
        /// </summary>
        private MonitorInfoModel currentMonitor = null;
        /// <summary>
        /// Selects the revert call in RemoveAdjustment_Click; eManual or any unlisted value reverts
        /// nothing.
        /// </summary>
        private readonly AutoCalibrationType autoCalibrationType;
        public MonitorInfoModel CurrentMonitor
        {
            get
            {
                return currentMonitor;
            }
        }
        public WBCalibrationCompletedDialog(MonitorInfoModel currentMonitor, AutoCalibrationType calibrationType)
        {
            this.currentMonitor = currentMonitor;
            InitializeComponent();
            // Refreshes FineTuneObj from the device for this monitor's video-wall index before its
            // gain and backlight values are read below.
            currentMonitor.FineTuneObj.GetLFDFineTuneData(currentMonitor.VideoWallDataIndex);

            // Gains for these monitor kinds are shown as they are; every other monitor takes the
            // else branch, where gains are read as signed bytes.
            if (currentMonitor.MonitorType == MonitorTypeEnum.ACM || currentMonitor is FutureMarsMonitorInfo || currentMonitor.SeriesName == "GOLFS2014" || currentMonitor.SeriesName == "MSTAR" || currentMonitor.SeriesName == "HAWKTIZEN")
            {
                Logger.Log("WBCalibrationCompletedDialog: R gain:" + currentMonitor.FineTuneObj.RGain + " G Gain:" + currentMonitor.FineTuneObj.GGain + " B Gain:" + currentMonitor.FineTuneObj.BGain, LoggingType.Info);

                this.BacklightValue.Text = currentMonitor.FineTuneObj.Backlight.ToString(System.Globalization.CultureInfo.CurrentCulture);
                this.RGainValue.Text = currentMonitor.FineTuneObj.RGain.ToString(System.Globalization.CultureInfo.CurrentCulture);
                this.GGainValue.Text = currentMonitor.FineTuneObj.GGain.ToString(System.Globalization.CultureInfo.CurrentCulture);
                this.BGainValue.Text = currentMonitor.FineTuneObj.BGain.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            else //NUC
            {
                Logger.Log("WBCalibrationCompletedDialog -ve Values: R gain:" + currentMonitor.FineTuneObj.RGain + " G Gain:" + currentMonitor.FineTuneObj.GGain + " B Gain:" + currentMonitor.FineTuneObj.BGain, LoggingType.Info);

                this.BacklightValue.Text = currentMonitor.FineTuneObj.Backlight.ToString(System.Globalization.CultureInfo.CurrentCulture);
                //if greater than 128, subtract 256 to get the proper -ve value.
                var RGain = (currentMonitor.FineTuneObj.RGain < 128) ? currentMonitor.FineTuneObj.RGain : currentMonitor.FineTuneObj.RGain - 256;
                // Same mapping as for R: 127 stays 127, 128 becomes -128 and 250 becomes -6.
                var GGain = (currentMonitor.FineTuneObj.GGain < 128) ? currentMonitor.FineTuneObj.GGain : currentMonitor.FineTuneObj.GGain - 256;
                var BGain = (currentMonitor.FineTuneObj.BGain < 128) ? currentMonitor.FineTuneObj.BGain : currentMonitor.FineTuneObj.BGain - 256;

                this.RGainValue.Text = RGain.ToString(System.Globalization.CultureInfo.CurrentCulture);
                this.GGainValue.Text = GGain.ToString(System.Globalization.CultureInfo.CurrentCulture);
                this.BGainValue.Text = BGain.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }

            Logger.Log("WBCalibrationCompletedDialog Ctlr: Result: x:" + currentMonitor.PictureSettingsObj.ResultX + ", y:" + currentMonitor.PictureSettingsObj.ResultY + ", Luma:" + currentMonitor.PictureSettingsObj.ResultLuminance + ", CT:" + currentMonitor.PictureSettingsObj.ResultColorTemperature, LoggingType.Info);
            this.autoCalibrationType = calibrationType;
            // Sets the DataContext and the Good/Bad result text; being public, it can be called
            // again later to rebind the dialog to a monitor.
            RefreshDataContext(currentMonitor);
        }

        /// <summary>
        /// True only for an ACM monitor whose gamma and white-balance runs are both flagged valid
        /// for an ICC profile and whose gamma selection is GammaCurve; false when no monitor is
        /// set.
        /// </summary>
        public bool EnableICCProfileExport
        {
            get
            {
                bool IsApplicable = false;

                if (currentMonitor != null && currentMonitor.MonitorType == MonitorTypeEnum.ACM &&
                    currentMonitor.CalibrationObj.IsGammaRunValidForICCProfile &&
                    currentMonitor.CalibrationObj.IsWBRunValidForICCProfile &&
                    currentMonitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
                {
                    IsApplicable = true;
                }
                return IsApplicable;
            }
        }

        public void RefreshDataContext(MonitorInfoModel currentMonitor)
        {
            this.DataContext = currentMonitor;

            // IsCalibratedForWB alone decides between the Good and Bad texts.
            if (currentMonitor.CalibrationObj.IsCalibratedForWB == true)
            {
                txtResultComments.Text = "Calibration completed. If necessary, you can adjust color manually by eye on the Fine-Tune tab.";
                this.txtResult.Text = "Result : Good";
            }
            else
            {
                txtResultComments.Text = "Calibration completed. But Calibration result is not good.";
                this.txtResult.Text = "Result : Bad";
            }
        }

        /// <summary>
        /// Marks the adjustment as removed, asks the workflow wrapper to undo the calibration that
        /// matches the stored type, then disables the button so the revert cannot be asked for
        /// again from this dialog.
        /// </summary>
        private void RemoveAdjustment_Click(object sender, RoutedEventArgs e)
        {
            // Set before the revert call, so RemoveAdjustment reads true even when the stored type
            // makes no revert call.
            this.RemoveAdjustment = true;
            var workFlowObj = WorkflowCLIWrapper.GetInstance();

            switch (autoCalibrationType)
            {
                case AutoCalibrationType.eCM5:
                    workFlowObj.RevertAutoCalibrationNuc();
                    break;
                case AutoCalibrationType.eNonCM5:
                    workFlowObj.RevertAutoCalibration();
                    break;
                case AutoCalibrationType.eNewMars:
                    workFlowObj.RevertGreyScaleLinearityMARS();
                    break;
                // Manual calibration has nothing to revert here, and unknown types fall through to
                // the same no-op.
                case AutoCalibrationType.eManual:
                default:
                    break;
            }


            this.btnRemoveAdjustment.IsEnabled = false;
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            // Result export is handed to the result dialog held by the current calibration methods
            // object.
            CalibrationMethods.Current.CalibResultDlg.GetResult();
        }

        public bool RemoveAdjustment { get; set; }

        private void ExportICC_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDlg = new Microsoft.Win32.SaveFileDialog();
            saveFileDlg.Title = "Save As";
            saveFileDlg.ValidateNames = true;

            saveFileDlg.Filter = "ICC Profile (*.icc)|*.icc";
            saveFileDlg.FilterIndex = 1;
            // ShowDialog returns true only when the user confirms a file name; cancelling creates
            // no profile.
            if (saveFileDlg.ShowDialog() == true)
            {
                var wfObj = WorkflowCLIWrapper.GetInstance();
                wfObj.CreateICCProfile(saveFileDlg.FileName);
            }
        }

        /// <summary>
        /// The export button's enabled state is set once, when the control loads.
        /// </summary>
        private void WBResultDialog_Loaded(object sender, RoutedEventArgs e)
        {
            btnExportICC.IsEnabled = EnableICCProfileExport;
        }
    }
}
