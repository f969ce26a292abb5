namespace DorveTra.UserControls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Globalization;
    using DorveTra.Common;
    using DorveTra.GUIHelpers;
    using DorveTra.ViewModel;
    using DorveTra.ViewModel.Monitors;
    using ACMWorkflowCLIWrapper;

    /// <summary>
    /// This is the progress dialog that will display steps invovled in the calibration process.
    /// </summary>
    public partial class NUCProgressDlg : CalibrationBaseWindow
    {
        #region Constants and Fields
        /// <summary>
        /// Number of Steps.
        /// </summary>
        private const int STEP_TWO = 2;

        /// <summary>
        /// Number of Steps.
        /// </summary>
        private const int STEP_THREE = 3;

        /// <summary>
        /// Type of the calibration.
        /// </summary>
        private readonly CalibrationType calibrationType = CalibrationType.WhiteBalance;

        /// <summary>
        /// Whether the DICOM step texts have been switched already.
        /// </summary>
        bool bDicomStepsChanged = false;

        /// <summary>
        /// Data context for the dialog
        /// </summary>
        private readonly ProgressDlgModel _dataContext = new ProgressDlgModel
            {
                PBackground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                ProgressValue = 0,
                CurrentStep = "1",
                TimeStr = "Calculating time remaining...",
                CalibrationDlgNotificationText = "Press Esc to Cancel",
                CalibrationDlgNotificationVisibility = Visibility.Visible
            };
        
        /// <summary>
        /// Last Time
        /// </summary>
        private int m_ntime = int.MaxValue;

        /// <summary>
        /// Last Step
        /// </summary>
        private int m_Step = int.MinValue;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the ProgressDlg class.
        /// </summary>
        /// <param name="calibratingMon">
        /// The calibrating mon.
        /// </param>
        public NUCProgressDlg(MonitorInfoModel calibratingMon)
        {
            // InitializeComponent must run first so that ProgressBarWindow exists before its
            // visibility is set below.
            this.InitializeComponent();
            this.CalibratingMonitor = calibratingMon;
            // All step texts, progress, time and notification bindings read from this one model,
            // so later updates only touch _dataContext.
            this.DataContext = this._dataContext;
            // Owning the dialog by the main window keeps it on top of that window and ties its
            // lifetime to it.
            this.Owner = Application.Current.MainWindow;
            this.ProgressBarWindow.Visibility = Visibility.Visible;
            this._dataContext.CalibrationDlgNotificationVisibility = Visibility.Visible;
            // While this stays false, OnClosing turns any close attempt into a cancel request and
            // keeps the window open.
            this.IsCalibrationCompleted = false;

            // The readonly field is assigned here once; SetProgress switches on this same value
            // for every update.
            this.calibrationType = calibratingMon.CalibrationObj.CalibratingType;
            switch (this.calibrationType)
            {
                case CalibrationType.Gamma:
                    if (calibratingMon.CalibrationObj.IsFastAlgo)
                    {
                        this.SetStepTexts(
                        "Writing Initial Data...",
                        "Grayscale Adjustment & Calibration ...",
                        "Verifying...",
                        "Finalizing...",
                        "Grayscale Adjustment");
                    }
                    else
                    {
                        this.SetStepTexts(
                        "Writing Initial Data...",
                        "Grayscale Adjustment...",
                        "Verifying...",
                        "Finalizing...",
                        "Grayscale Adjustment");
                    }
                    break;
                case CalibrationType.DICOM:
                    this.SetStepTexts(
                        "Place Calibrator",
                        "Writing Initial Data",
                        "Adjusting Dicom Curve",
                        "Result",
                        "DICOM Curve Adjustment");
                    break;
                // MGA keeps the default step value, so its first SetProgress call shows whatever
                // step the caller passes.
                case CalibrationType.MGAAlgorithm:
                this.SetStepTexts(
                    "Initializing the system...",
                    "Calibrating the display...",
                    "Grayscale Adjustment...",
                    "Finalizing...",
                    "MGA Calibration");
                break;
                // Any other type, WhiteBalance included, starts on step 2 because the calibrator
                // placement step is listed as step 1 and counts as done. For WhiteBalance this
                // also seeds m_Step, so SetProgress only accepts steps above 2.
                default:
                    this.SetStepTexts(
                    "Place a Calibrator on monitor...",
                    "Initializing the system...",
                    "Calibrating the display...",
                    "Finalizing...",
                    "Calibration");
                    m_Step = STEP_TWO; 
                    this._dataContext.CurrentStep = this.m_Step.ToString(CultureInfo.CurrentCulture);
                    break;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Updates the Background color of the dialog.
        /// </summary>
        /// <param name="r">
        /// The red.
        /// </param>
        /// <param name="g">
        /// The green.
        /// </param>
        /// <param name="b">
        /// The blue.
        /// </param>
        public void SetBGColor(byte r, byte g, byte b)
        {
            // A new brush is built on every call and assigned through the model so the binding
            // picks up the change.
            this._dataContext.PBackground = new SolidColorBrush(Color.FromRgb(r, g, b));
        }

        /// <summary>
        /// Updates the current step of the calibration.
        /// </summary>
        /// <param name="nCurrentStep">
        /// The n current step.
        /// </param>
        public void SetCurrentStep(int nCurrentStep)
        {
            this._dataContext.CurrentStep = nCurrentStep.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Sets the heading text of the calibration step.
        /// </summary>
        /// <param name="strStep1">
        /// The str step 1.
        /// </param>
        /// <param name="strStep2">
        /// The str step 2.
        /// </param>
        /// <param name="strStep3">
        /// The str step 3.
        /// </param>
        /// <param name="strStep4">
        /// The str step 4.
        /// </param>
        /// <param name="strMain">
        /// The str main.
        /// </param>
        public void SetStepTexts(string strStep1, string strStep2, string strStep3, string strStep4, string strMain)
        {
            // _dataContext is created with the field initializer, so this check only matters if
            // the method were reached before field initialization.
            if (this._dataContext != null)
            {
                this._dataContext.StepText1 = strStep1;
                this._dataContext.StepText2 = strStep2;
                this._dataContext.StepText3 = strStep3;
                this._dataContext.StepText4 = strStep4;
                this._dataContext.StepMainText = strMain;
            }
        }

        /// <summary>
        /// Closing never succeeds until IsCalibrationCompleted is true; the X button acts like
        /// Escape and only asks the workflow to stop. The code that finishes the calibration must
        /// set the flag before closing.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!IsCalibrationCompleted)
            {
                // Cancellation is requested again on every close attempt while the workflow
                // reverts settings.
                this.StopCalibration();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Call Workflow Wrapper to stop autocalibration.
        /// </summary>
        private void StopCalibration()
        {
            // The workflow is only flagged as cancelled; this call returns before the calibration
            // has actually stopped.
            var wrapper = WorkflowCLIWrapper.GetInstance();
            wrapper.SetCancelPressed(true);

            ((ProgressDlgModel)this.DataContext).CalibrationDlgNotificationText = string.Format(
                CultureInfo.CurrentCulture,
                "Calibration stopped by the user.\nPlease wait, reverting to previous settings.");
            ((ProgressDlgModel)this.DataContext).CalibrationDlgNotificationVisibility = Visibility.Visible;
            //// only set this flag so that we do not show an additional message in Calibrator utility
            //// also rather than hide the progress dialog, we show a message in the progress dialog so that user is aware of what is happening
            this.CalibratingMonitor.CalibrationObj.CalibrationStatus = CalibrationResult.Cancelled;
        }

        /// <summary>
        /// Updates the progress bar
        /// </summary>
        /// <param name="nTime">
        /// The n time.
        /// </param>
        /// <param name="nPercentage">
        /// The n percentage.
        /// </param>
        public void SetProgress(int nTime, int nPercentage, int step)
        {
            // Each calibration type reports steps differently, so the raw step number is adjusted
            // per type before display.
            switch (this.calibrationType)
            {
                case CalibrationType.DICOM:
                    // On the first report of step 3 the DICOM labels move on to the second half of
                    // the sequence, and that update is dropped, so progress and time keep their
                    // previous values until the next call.
                    if (step == STEP_THREE && bDicomStepsChanged == false)
                    {
                        this.SetStepTexts("Adjusting DICOM Curve",
                                          "Writing data to LFD",
                                          "Verification",
                                          "Finalizing",
                                          "DICOM Curve Adjustment");
                        bDicomStepsChanged = true;
                        return;
                    }
                    break;
                case CalibrationType.Gamma:
                    // Gamma reports start at step 1 while the display starts on the second label,
                    // so steps 0 and 1 are raised by one. For example, step 1 shows as 2, and step
                    // 2 and above are unchanged.
                    if (step < STEP_TWO)
                    {
                        step++;
                    }
                    break;
                // WhiteBalance values only ever move forward. Progress and step can only rise and
                // time can only fall, so a late or restarted report from the workflow cannot move
                // the display backwards.
                case CalibrationType.WhiteBalance:
                    /// Progress Bar should not reset itself to zero
                    if (this._dataContext.ProgressValue < nPercentage)
                    {
                        this._dataContext.ProgressValue = nPercentage;
                    }

                    /// Step value should not reset itself to 1 
                    if (this.m_Step < step)
                    {
                        this.m_Step = step;
                        this._dataContext.CurrentStep = step.ToString(CultureInfo.CurrentCulture);
                    }

                    /// Time should not reset itself
                    if (this.m_ntime > nTime)
                    {
                        this.m_ntime = nTime;
                        this._dataContext.TimeStr = string.Format(
                            CultureInfo.CurrentCulture,
                            "Time remaining : {0} minute(s)",
                            nTime);
                    }
                    return;
            }

            // For every type except WhiteBalance, each report replaces the shown values even if
            // they go backwards.
            this._dataContext.TimeStr = string.Format(
                CultureInfo.CurrentCulture, "Time remaining : {0} minute(s)", nTime);
            this._dataContext.ProgressValue = nPercentage;
            this._dataContext.CurrentStep = step.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Updates the verification column.
        /// </summary>
        /// <param name="enabled">
        /// The enabled.
        /// </param>
        public void EnableVerification(bool enabled)
        {
            // A white column means verification is part of this run; gray shows it as disabled.
            if (enabled)
            {
                this._dataContext.VerificationColor = Brushes.White;
            }
            else
            {
                this._dataContext.VerificationColor = Brushes.Gray;
            }
        }

        #endregion

        /// <summary>
        /// Escape only requests cancellation. The window stays open through the revert, the same as
        /// on OnClosing.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                StopCalibration();

                // Marking the key handled stops the Escape from also reaching other handlers in
                // the window.
                e.Handled = true;
            }
        }
    }
}
