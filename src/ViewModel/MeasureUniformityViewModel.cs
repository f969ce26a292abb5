/*
 * Runs a five-position display uniformity measurement and shows its results in a grid. The start
 * command checks for a calibrator and picks its type, then clears the grid. It opens a modal
 * dialog while a BackgroundWorker calls WorkflowCLIWrapper.MeasureUniformity. The completion
 * handler rounds the five per-position delta E values, the overall delta E and the luminance
 * percentage into bound string properties. It then checks DeltaE and LuminanceMin against the
 * notice levels to choose one of four result images. Key presses in the dialog set Enter and
 * cancel flags on the wrapper, and the cancel flag is cleared before each run.
 */
using ACMApplicationUpdater.Model;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.Measurement;
using DorveTra.UserControls;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Linq;

namespace DorveTra.ViewModel
{
    /// <summary>
    /// Measure Uniformity ViewModel.
    /// </summary>
    public class MeasureUniformityViewModel : ViewModelBase
    {
        //Constants
        private const string DEFAULTPOSONE = "1";
        /// <summary>
        /// The five defaults are the position numbers, shown in the grid cells until a measurement
        /// writes a value or "Error" into them.
        /// </summary>
        private const string DEFAULTPOSTWO = "2";
        private const string DEFAULTPOSTHREE = "3";
        private const string DEFAULTPOSFOUR = "4";
        private const string DEFAULTPOSFIVE = "5";
        /// <summary>
        /// Both default notice levels lie inside the ranges the validators accept: 4 to 8 for delta
        /// E and 50 to 90 for luminance.
        /// </summary>
        private const string DEFAULT_DELTAE_NOTICELEVEL = "4.0";
        private const string DEFAULT_LUMA_NOTICELEVEL = "90";

        // Fields
        private bool highlightDeltaE = false;
        /// <summary>
        /// Set by ValidateDeltaE and ValidateLuminance and read together by ChangeResultGridImage,
        /// so one validation can change the image even when the other flag is unchanged.
        /// </summary>
        private bool highlightLuminance = false;
      
        private string mesPosOneDeltaE = DEFAULTPOSONE;
        private string mesPosTwoDeltaE = DEFAULTPOSTWO;
        private string mesPosThreeDeltaE = DEFAULTPOSTHREE;
        private string mesPosFourDeltaE = DEFAULTPOSFOUR;
        private string mesPosFiveDeltaE = DEFAULTPOSFIVE;

        private string deltaE = string.Empty;
        private string luminanceMin = string.Empty;

        private string deltaENoticeLevel = DEFAULT_DELTAE_NOTICELEVEL;
        private string luminanceNoticeLevel = DEFAULT_LUMA_NOTICELEVEL;

        private Visibility isPercentageVisible = Visibility.Hidden;      

        /// <summary>
        /// Counts progress steps from 0 to 5. It is reset to 0 when a run starts, when a run
        /// completes, and on the sixth progress call.
        /// </summary>
        private int measurementIndex = 0;

        private ICommand _onStartMeasureButton;
        private ICommand _onCancelMeasureUniformityButton;
       
        /// <summary>
        /// Static, so the cancel handler and any other code reach the dialog of the current run
        /// through UniformityDialog. Each run replaces it.
        /// </summary>
        static LocalUniformityDialog uniformityDialog = null;

        /// <summary>
        /// Gets or sets MesPosOneDeltaE.
        /// </summary>
        public string MesPosOneDeltaE
        {
            get
            {
                return mesPosOneDeltaE;
            }
            set
            {
                mesPosOneDeltaE = value;
                OnPropertyChanged("MesPosOneDeltaE");
            }
        }

        /// <summary>
        /// Gets or sets MesPosTwoDeltaE.
        /// </summary>
        public string MesPosTwoDeltaE
        {
            get
            {
                return mesPosTwoDeltaE;
            }
            set
            {
                mesPosTwoDeltaE = value;
                OnPropertyChanged("MesPosTwoDeltaE");
            }
        }

        /// <summary>
        /// Gets or sets MesPosThreeDeltaE.
        /// </summary>
        public string MesPosThreeDeltaE
        {
            get
            {
                return mesPosThreeDeltaE;
            }
            set
            {
                mesPosThreeDeltaE = value;
                OnPropertyChanged("MesPosThreeDeltaE");
            }
        }

        /// <summary>
        /// Gets or sets MesPosFourDeltaE.
        /// </summary>
        public string MesPosFourDeltaE
        {
            get
            {
                return mesPosFourDeltaE;
            }
            set
            {
                mesPosFourDeltaE = value;
                OnPropertyChanged("MesPosFourDeltaE");
            }
        }

        /// <summary>
        /// Gets or sets MesPosFiveDeltaE.
        /// </summary>
        public string MesPosFiveDeltaE
        {
            get
            {
                return mesPosFiveDeltaE;
            }
            set
            {
                mesPosFiveDeltaE = value;
                OnPropertyChanged("MesPosFiveDeltaE");
            }
        }

        /// <summary>
        /// Gets or sets DeltaE.
        /// </summary>
        public string DeltaE
        {
            get
            {
                return deltaE;
            }
            set
            {
                deltaE = value;
                OnPropertyChanged("DeltaE");
            }
        }

        /// <summary>
        /// Gets or Sets LuminanceMin.
        /// </summary>
        public string LuminanceMin
        {
            get
            {
                return luminanceMin;
            }
            set
            {
                luminanceMin = value;
                OnPropertyChanged("LuminanceMin");
                // An empty LuminanceMin hides the percentage sign, so a reset grid shows no stray
                // "%".
                if (luminanceMin == string.Empty)
                {
                    IsPercentageVisible = Visibility.Hidden;
                }
                else
                {
                    IsPercentageVisible = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Gets or Sets DeltaENoticeLevel.
        /// </summary>
        public string DeltaENoticeLevel
        {
            get
            {
                return deltaENoticeLevel;
            }

            // No change notification is raised, so a new level only takes effect when
            // ValidateDeltaE next runs.
            set
            {
                deltaENoticeLevel = value;
            }
        }

        /// <summary>
        /// Gets or Sets LuminanceNoticeLevel.
        /// </summary>
        public string LuminanceNoticeLevel
        {
            get
            {
                return luminanceNoticeLevel;
            }

            // Like DeltaENoticeLevel, no notification is raised; ValidateLuminance reads the value
            // only when it is called.
            set
            {
                luminanceNoticeLevel = value;
            }
        }

        /// <summary>
        /// Gets or Sets IsPercentageVisible.
        /// </summary>
        public Visibility IsPercentageVisible
        {
            get
            {
                return isPercentageVisible;
            }
            set
            {
                isPercentageVisible = value;
                OnPropertyChanged("IsPercentageVisible");
            }
        }

        /// <summary>
        ///  Gets or sets UniformityDialog.
        /// </summary>
        public static LocalUniformityDialog UniformityDialog
        {
            get { return uniformityDialog; }
            set { uniformityDialog = value; }
        }

        /// <summary>
        /// Update uniformity measurement progress.
        /// </summary>
        public void UpdateUniformityMeasureProgress()
        {
            // Each call moves the highlight to the next position. From 0, five calls highlight
            // positions 1 to 5. A sixth call gives 6, which falls to the default branch, resets
            // the index to 0 and shows the plain grid.
            measurementIndex++;

            switch (measurementIndex)
            {
                case 1:
                    MeasureGridImage = imageOneHighlighted;
                    break;
                case 2:
                    MeasureGridImage = imageTwoHighlighted;
                    break;
                case 3:
                    MeasureGridImage = imageThreeHighlighted;
                    break;
                case 4:
                    MeasureGridImage = imageFourHighlighted;
                    break;
                case 5:
                    MeasureGridImage = imageFiveHighlighted;
                    break;
                default:
                    measurementIndex = 0;
                    MeasureGridImage = imageNormal;
                    break;
            }
        }      
   
        /// <summary>
        /// Gets or sets User command.
        /// </summary>
        public ICommand OnStartMeasureButton
        {
            get { return _onStartMeasureButton; }
            set { _onStartMeasureButton = value; }
        }

        /// <summary>
        /// Gets or sets Cancel measure User command.
        /// </summary>
        public ICommand OnCancelMeasureUniformityButton
        {
            get { return _onCancelMeasureUniformityButton; }
            set { _onCancelMeasureUniformityButton = value; }
        }

        #region Image
        /// <summary>
        /// One plain grid image plus one image for each highlighted position. They are loaded once
        /// per view model and swapped into MeasureGridImage.
        /// </summary>
        private readonly BitmapImage imageNormal = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_sp.png", UriKind.RelativeOrAbsolute));

        private readonly BitmapImage imageOneHighlighted = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_sp_1.png", UriKind.RelativeOrAbsolute));

        private readonly BitmapImage imageTwoHighlighted = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_sp_2.png", UriKind.RelativeOrAbsolute));

        private readonly BitmapImage imageThreeHighlighted = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_sp_3.png", UriKind.RelativeOrAbsolute));

        private readonly BitmapImage imageFourHighlighted = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_sp_4.png", UriKind.RelativeOrAbsolute));

        private readonly BitmapImage imageFiveHighlighted = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_sp_5.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Starts as a separate copy of the plain grid; ResultDeltaValues completion later assigns
        /// the shared imageNormal instance.
        /// </summary>
        private BitmapImage _measureGridImage = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_sp.png", UriKind.RelativeOrAbsolute));

        
        /// <summary>
        /// Gets or sets MeasureGridImage.
        /// </summary>
        public BitmapImage MeasureGridImage
        {
            get { return _measureGridImage; }
            set
            {
                _measureGridImage = value;
                OnPropertyChanged("MeasureGridImage");
            }
        }

        /// <summary>
        /// Result images for the four combinations of the delta E and luminance highlight flags,
        /// chosen by ChangeResultGridImage.
        /// </summary>
        private  readonly BitmapImage resWBImageNormal = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_uf.png", UriKind.RelativeOrAbsolute));

        private readonly BitmapImage resWBImageDeltaEHighlighted = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_uf_DeltaEHighlighted.png", UriKind.RelativeOrAbsolute));

        private readonly BitmapImage resWBImageLuminanceHighlighted = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_uf_LuminanceHighlighted.png", UriKind.RelativeOrAbsolute));

        private readonly BitmapImage resWBImageBothHighlighted = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_uf_bothHighlighted.png", UriKind.RelativeOrAbsolute));

        private BitmapImage _resultGridImage = new BitmapImage(new Uri(@"pack://application:,,,/Images/table_bg_measure_uf.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Gets or sets ResultGridImage.
        /// </summary>
        public BitmapImage ResultGridImage
        {
            get { return _resultGridImage; }
            set
            {
                _resultGridImage = value;
                OnPropertyChanged("ResultGridImage");
            }
        }

        #endregion

        public MeasureUniformityViewModel()
        {
            // The cancel command takes the command parameter and passes it on, so the binding must
            // supply the window to close.
            OnStartMeasureButton = new RelayCommand(new Action(OnStartMeasureButtonClick));
            OnCancelMeasureUniformityButton = new DelegateCommand<object>(this.OnCancelMeasureUniformityButtonClick);
        }


        /// <summary>
        /// Handles a click on Measure Uniformity button
        /// </summary>
        private void OnStartMeasureButtonClick()
        {
            // The grid is cleared before the calibrator check, so old results are wiped even when
            // no measurement follows.
            ResetMeasurementGrid();

            if (CalibratorHelper.IsCalibratorAvailable() == false)
            {
                ACMMessageBox.Show(
                    string.Format(CultureInfo.CurrentCulture, "No Calibrators detected."),
                    StringConstants.MSGBOX_WARNING_TXT);

                // Exit from method.
                return;
            }

            int calibratorType = 0;
            // A CurrentCalibrator of 0 means none is chosen yet, so the user is asked to pick one.
            // Only a positive type starts a measurement; 0 or a negative result from the selection
            // ends the click silently.
            if (CalibratorHelper.CurrentCalibrator == 0)
            {
                calibratorType = CalibratorHelper.SelectCalibDevice();
            }
            else
            {
                calibratorType = CalibratorHelper.CurrentCalibrator;
            }

            if (calibratorType > 0)
            {
                RunMeasurement(calibratorType);
            }
        }

        /// <summary>
        /// Restets the measurement grid at the measurement beginning.
        /// </summary>
        public void ResetMeasurementGrid()
        {
            // Setting each property through its setter raises change notifications. Setting
            // LuminanceMin to empty also hides the percentage sign.
            MesPosOneDeltaE = DEFAULTPOSONE;
            MesPosTwoDeltaE = DEFAULTPOSTWO;
            MesPosThreeDeltaE = DEFAULTPOSTHREE;
            MesPosFourDeltaE = DEFAULTPOSFOUR;
            MesPosFiveDeltaE = DEFAULTPOSFIVE;

            DeltaE = string.Empty;
            LuminanceMin = string.Empty;

            // The result image goes back to plain here; it only changes again through
            // ChangeResultGridImage after a successful run.
            ResultGridImage = resWBImageNormal;
        }

        /// <summary>
        /// Handles a click on cancel button
        /// </summary>
        /// <param name="window">input window</param>
        private void OnCancelMeasureUniformityButtonClick(object window)
        {
            (window as System.Windows.Window).Close();
        }

        /// <summary>
        /// Runs the measurement.
        /// </summary>
        /// <param name="calibratorType">Type of calibrator.</param>
        [HandleProcessCorruptedStateExceptions]
        private void RunMeasurement(int calibratorType)
        {
            // Calls AddWindowShowHandlers on the connection object before the dialog is shown.
            LFDSettingsModel.Current.ConnectionObj.AddWindowShowHandlers();

            // The progress counter is zeroed so the first progress update of this run highlights
            // position 1. The cancel flag is cleared so an ESC from an earlier run does not stop
            // this one.
            measurementIndex = 0;
            ResetEscKeyPressed();
            MeasureUniformityArguments measureUniformityArguments = new MeasureUniformityArguments();
            measureUniformityArguments.Rows = 3;
            measureUniformityArguments.Columns = 3;
            measureUniformityArguments.CalibratorType = calibratorType;
            measureUniformityArguments.MonitorIndex = LFDSettingsModel.Current.DisplayMonitor.VideoWallDataIndex;
            // This creates an empty list with capacity 5. The completion handler reads indexes 0
            // to 4, so MeasureUniformity must add at least five values for a result of 1.
            measureUniformityArguments.ResultDeltaValues = new List<double>(5);
            // MeasuredDelta and iLumPerc start at 0 and are overwritten by DoWork. Result stays 0
            // unless the wrapper call returns.
            measureUniformityArguments.MeasuredDelta = 0;
            measureUniformityArguments.iLumPerc = 0;
            measureUniformityArguments.Result = 0;
  
            UniformityDialog = new LocalUniformityDialog(null);
            UniformityDialog.Title = "Measure Uniformity";
            // The dialog is owned by the main window's MeasureWnd, so it stays on top of that
            // window while modal.
            UniformityDialog.Owner = (Window)((MainWindow)Application.Current.MainWindow).MeasureWnd; 
            // A monitor marked NotConnected starts the dialog in the Measuring state, and DoWork
            // also passes false as the first argument in that case; otherwise the dialog starts in
            // Initializing.
            if (LFDSettingsModel.Current.DisplayMonitor.MonitorStatus == Status.NotConnected)
            {
                UniformityDialog.CurrentStatus = UniformityCalibrationProgressStatus.Measuring;
            }
            else
            {
                UniformityDialog.CurrentStatus = UniformityCalibrationProgressStatus.Initializing;
            }
            // ESC sets the wrapper's cancel flag and Enter sets its enter flag, both through the
            // handlers at the end of this class.
            UniformityDialog.OnESCKeyPressed += new CalibrationBaseWindow.ESCKeyPressed(uniformity_Cancelled);
            UniformityDialog.OnEnterKeyPressed += new LocalUniformityDialog.EnterKeyPressed(this.uniformity_EnterKeyPressed);
            // The worker is started before ShowDialog because ShowDialog blocks this method until
            // the dialog closes. The measurement runs while the dialog is modal, and its
            // completion is raised back on the thread that started it.
            MeasurementBackgroundWorker.RunWorkerAsync(measureUniformityArguments);
            UniformityDialog.ShowDialog();            
        }

        /// <summary>
        /// Gets uniformity measure background worker object.
        /// </summary>
        private BackgroundWorker MeasurementBackgroundWorker
        {
            // Each read of this property builds a new worker with both handlers attached. The
            // worker is used once and disposed in the completion handler.
            get
            {
                var worker = new BackgroundWorker();
                worker.DoWork += this.MeasurementBackgroundWorker_DoWork;
                worker.RunWorkerCompleted += this.MeasurementBackgroundWorker_RunWorkerCompleted;
                // When the worker is disposed, the local variable captured by this delegate is
                // cleared.
                worker.Disposed += delegate { worker = null; };
                return worker;
            }
        }

        /// <summary>
        /// Gets the do work event handler for calibration background worker.
        /// </summary>
        private DoWorkEventHandler MeasurementBackgroundWorker_DoWork
        {
            get { return (this.uniformityMeasureBackgroundWorker_DoWork);}
        }

        /// <summary>
        /// Gets the run worker completed handler for calibration background worker.
        /// </summary>
        private RunWorkerCompletedEventHandler MeasurementBackgroundWorker_RunWorkerCompleted
        {
            get { return this.uniformityMeasureBackgroundWorker_RunWorkerCompleted; }
        }


        /// <summary>
        /// Implements the DoWork logic for uniformity measurement background worker.
        /// </summary>
        /// <param name="sender">The event sender instance.</param>
        /// <param name="e">The event arguments.</param>  
        [HandleProcessCorruptedStateExceptions]    
        void uniformityMeasureBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so the arguments object carries every input and output
            // between RunMeasurement and the completion handler.
            MeasureUniformityArguments arguments = (MeasureUniformityArguments)e.Argument;
            try
            {
                 WorkflowCLIWrapper wcliObject = WorkflowCLIWrapper.GetInstance();

                 double measuredDelta = 0.0;
                 int iLumPerc = 0;
                 // The first argument is false only when the monitor is marked NotConnected.
                 // measuredDelta and iLumPerc come back by reference, and the per-position deltas
                 // are added to the list passed in.
                 arguments.Result = wcliObject.MeasureUniformity(LFDSettingsModel.Current.DisplayMonitor.MonitorStatus == Status.NotConnected ? false : true,
                         arguments.MonitorIndex,
                     arguments.CalibratorType,
                     arguments.Rows,
                     arguments.Columns,
                     arguments.ResultDeltaValues,
                     ref measuredDelta,
                     ref iLumPerc);

                 // The by-reference outputs are copied into the arguments so the completion
                 // handler can read them from e.Result.
                 arguments.MeasuredDelta = measuredDelta;
                 arguments.iLumPerc = iLumPerc;

                 e.Result = arguments;
            }
            catch (Exception unCatchedException)
            {
                // Any exception is caught and logged, and the run is reported as Result 0. The
                // completion handler then finds no error on the event, reads e.Result, and leaves
                // the cleared grid as it is.
                arguments.Result = 0;
                e.Result = arguments;
                Logger.Log(unCatchedException);
            }
        }

        /// <summary>
        /// Implements the RunCompleted logic for uniformity measurement background worker.
        /// </summary>
        /// <param name="sender">The event sender instance.</param>
        /// <param name="e">The event arguments.</param>
        void uniformityMeasureBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress highlight is cleared and the worker disposed whatever the outcome,
            // before the result code is examined.
            measurementIndex = 0;
            MeasureGridImage = imageNormal;
                   
            var worker = sender as IDisposable;
            if (worker != null)
            {
                worker.Dispose();
            }
            
            MeasureUniformityArguments arguments = (MeasureUniformityArguments)e.Result;
            // Result 1 fills the grid. Each finite value is rounded to two decimals and formatted
            // in the current culture; for example 1.236 becomes "1.24". A NaN value shows "Error"
            // and also forces the luminance percentage to 0.
            if (arguments.Result == 1)
            {
                if (!Double.IsNaN(arguments.ResultDeltaValues[0]))
                {
                    MesPosOneDeltaE = Math.Round(arguments.ResultDeltaValues[0], 2).ToString();
                }
                else
                {
                    // Zeroing iLumPerc here means any NaN among the five positions or the overall
                    // delta makes LuminanceMin show "0" rather than the measured percentage.
                    arguments.iLumPerc = 0;
                    MesPosOneDeltaE = "Error";
                }

                if (!Double.IsNaN(arguments.ResultDeltaValues[1]))
                {
                    MesPosTwoDeltaE = Math.Round(arguments.ResultDeltaValues[1], 2).ToString();
                }
                else
                {
                    arguments.iLumPerc = 0;
                    MesPosTwoDeltaE = "Error";
                }

                if (!Double.IsNaN(arguments.ResultDeltaValues[2]))
                {
                    MesPosThreeDeltaE = Math.Round(arguments.ResultDeltaValues[2], 2).ToString();
                }
                else
                {
                    arguments.iLumPerc = 0;
                    MesPosThreeDeltaE = "Error";
                }

                if (!Double.IsNaN(arguments.ResultDeltaValues[3]))
                {
                    MesPosFourDeltaE = Math.Round(arguments.ResultDeltaValues[3], 2).ToString();

                }
                else
                {
                    arguments.iLumPerc = 0;
                    MesPosFourDeltaE = "Error";
                }

                if (!Double.IsNaN(arguments.ResultDeltaValues[4]))
                {
                    MesPosFiveDeltaE = Math.Round(arguments.ResultDeltaValues[4], 2).ToString();
                }
                else
                {
                    arguments.iLumPerc = 0;
                    MesPosFiveDeltaE = "Error";
                }

                if (!Double.IsNaN(arguments.MeasuredDelta))
                {
                    DeltaE = Math.Round(arguments.MeasuredDelta, 2).ToString();
                }
                else
                {
                    arguments.iLumPerc = 0;
                    DeltaE = "Error";
                }
               
                // LuminanceMin is always set to a number here, so the percentage sign becomes
                // visible after every successful run.
                LuminanceMin = arguments.iLumPerc.ToString();
               
                // DeltaE is validated first and luminance second. Each call ends in
                // ChangeResultGridImage, so the image left in place reflects both flags.
                ValidateDeltaE();
                ValidateLuminance();
            }
            else if (arguments.Result == -1)
            {
                ((MainWindow)Application.Current.MainWindow).MeasureWnd.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                   new Action(() =>
                   {
                       // Result -1 shows a warning through the MeasureWnd dispatcher and marks the
                       // monitor NotConnected. On the next run the wrapper gets false as its first
                       // argument and the dialog starts in Measuring. Any other result leaves the
                       // cleared grid unchanged.
                       string actionText = string.Format(CultureInfo.CurrentCulture, " Please verify the LFD {0} again", new object[] { LFDSettingsModel.Current.DisplayMonitor.MonitorID });
                       ACMMessageBox.Show(actionText, StringConstants.MSGBOX_WARNING_TXT);
                       LFDSettingsModel.Current.DisplayMonitor.MonitorStatus = Status.NotConnected;
                   }));
            }
            else
            {
                // Do nothing.
            }
        }


        /// <summary>
        /// Minimum luminance validation.
        /// </summary>
        public void ValidateLuminance()
        {
            // Nothing happens while either string is empty, so the flag and image keep their
            // previous state until a result arrives.
            if (LuminanceNoticeLevel != null && LuminanceNoticeLevel != "" && LuminanceMin != null && LuminanceMin != "")
            {
                highlightLuminance = false;
                // Both strings are parsed with Convert.ToInt32, which throws on text that is not
                // an integer. LuminanceMin is always written from an int in this class.
                int EntryLevel = Convert.ToInt32(LuminanceNoticeLevel);
                int Luminance = Convert.ToInt32(LuminanceMin);
                // A notice level outside 50 to 90 never highlights. For example, level 90 with
                // LuminanceMin "85" sets the flag, while level 95 with the same reading does not.
                if (EntryLevel >= 50 && EntryLevel <= 90)
                {
                    if (Luminance < EntryLevel)
                    {
                        highlightLuminance = true;
                    }
                }

                ChangeResultGridImage();
            }
        }

        /// <summary>
        /// DeltaE validation. 
        /// </summary>
        public void ValidateDeltaE()
        {
            // DeltaE can hold "Error", so it is parsed with TryParse. A failed parse skips the
            // comparison and leaves the flag false, but the image is still refreshed.
            if (DeltaENoticeLevel != null && DeltaENoticeLevel != "" && DeltaE != null && DeltaE != "")
            {
                highlightDeltaE = false;
                double EntryLevel = Convert.ToDouble(DeltaENoticeLevel);
                double InputDelaE;
                // Only levels from 4 to 8 are honoured. For example, level 4.0 with DeltaE "5.12"
                // highlights because 5.12 > 4.0, while "4.00" does not, since the test is strictly
                // greater.
                if (double.TryParse(DeltaE, out InputDelaE) && EntryLevel >= 4 && EntryLevel <= 8)
                {
                    if (InputDelaE > EntryLevel)
                    {
                        highlightDeltaE = true;
                    }
                }
                ChangeResultGridImage();
            }
        }

        /// <summary>
        /// When region is highlighted image shoul be changed
        /// </summary>
        private void ChangeResultGridImage()
        {
            // Maps the two flags to the four result images: both flags give the combined image,
            // either one alone gives its own image, and neither gives the plain grid.
            if (highlightLuminance)
            {
                if (highlightDeltaE)
                {
                    ResultGridImage = resWBImageBothHighlighted;
                }
                else
                {
                    ResultGridImage = resWBImageLuminanceHighlighted;
                }
            }
            else
            {
                if (highlightDeltaE)
                {
                    ResultGridImage = resWBImageDeltaEHighlighted;
                }
                else
                {
                    ResultGridImage = resWBImageNormal;
                }
            }
        }

        /// <summary>
        /// Method to handle the uniformity measure enter key pressed event.
        /// </summary>
        private void uniformity_EnterKeyPressed()
        {
            // Sets the enter flag on the wrapper instance obtained the same way as in DoWork.
            WorkflowCLIWrapper wcliObj = WorkflowCLIWrapper.GetInstance();
            wcliObj.SetEnterPressed(true);
        }

        /// <summary>
        /// Method to handle the uniformity measure cancel event.
        /// </summary>
        /// <param name="calibratingMonitor">The monitor whose uniformity is being measured.</param>
        private void uniformity_Cancelled(MonitorInfoModel calibratingMonitor)
        {
            WorkflowCLIWrapper wcliObj = WorkflowCLIWrapper.GetInstance();
            // Sets the cancel flag that ResetEscKeyPressed clears at the start of the next run.
            // The dialog text is changed to report the stop and the status line is hidden.
            wcliObj.SetCancelPressed(true);

            UniformityDialog.txtEsc.Text = string.Format(CultureInfo.CurrentCulture, "Measurement stopped by the user.");
            UniformityDialog.txtStatus.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Method to reset the cancel pressed event at the start of measurement process.
        /// </summary>
        private void ResetEscKeyPressed()
        {
            // Without this reset, a cancel flag left set by an earlier ESC would still be set when
            // the next measurement starts.
            WorkflowCLIWrapper wcliObj = WorkflowCLIWrapper.GetInstance();
            wcliObj.SetCancelPressed(false);
        }
    }
}
