/*
 * Drives a white-balance measurement panel. A start command checks for a calibrator, picks a
 * display number and runs the measurement on a BackgroundWorker through the shared
 * WorkflowCLIWrapper instance. The completion handler then reads chromaticity, luminance and
 * colour temperature back from that same instance into bound string properties. UpdateDeltaE
 * converts the measured and reference colour temperature and luminance strings into CIE XYZ via
 * CT2XY and CIExyY_To_CIEXYZ, computes a colour difference with CIELAB_DE and formats it into
 * DeltaE. ValidateDeltaE compares DeltaE with DeltaENoticeLevel and switches ResultGridImage
 * between the normal and highlighted backgrounds, while other commands open a gray-level test
 * pattern window or close the window passed in.
 */
using ACMApplicationUpdater.Model;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.UserControls;
using ACMWorkflowCLIWrapper;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DorveTra.ViewModel
{
    public class MeasureWhiteBalanceViewModel : ViewModelBase
    {
        #region Property Members

        /// <summary>
        /// Bound to the start button's enabled state; cleared while a measurement runs and restored
        /// by the completion handler whether or not the reading succeeded.
        /// </summary>
        private bool enableMeasure = true;

        /// <summary>
        /// Backing strings for the measured values, where empty means nothing is shown;
        /// UpdateDeltaE parses them back, so they must hold number text in the current culture.
        /// </summary>
        string xColorCoordinate = string.Empty;

        string yColorCoordinate = string.Empty;

        string colorTemperature = string.Empty;

        string colorLuminance = string.Empty;

        private string deltaE = string.Empty;

        private string referenceColorTemp = string.Empty;

        private string referenceLuminance = string.Empty;

        /// <summary>
        /// Starts at the lowest level ValidateDeltaE accepts; any level outside 1.5 to 8 never
        /// highlights the grid.
        /// </summary>
        private string deltaENoticeLevel = DEFAULTDELTAENOTICELEVEL;

        private const string DEFAULTDELTAENOTICELEVEL = "1.5";


        /// <summary>
        /// The two backgrounds the result grid switches between; ValidateDeltaE and UpdateDeltaE
        /// assign these exact instances.
        /// </summary>
        public readonly BitmapImage ImageNormal = new BitmapImage(new Uri("pack://application:,,,/Images/table_bg_measure_wb_normal.png", UriKind.RelativeOrAbsolute));
        public readonly BitmapImage ImageHighlighted = new BitmapImage(new Uri("pack://application:,,,/Images/table_bg_measure_wb_highlighted.png", UriKind.RelativeOrAbsolute));       
   
        /// <summary>
        /// Kept across clicks so the test pattern window is reused while it is still open.
        /// </summary>
        UserControls.GrayLevelWindow grayLevelWindow = null;

        #endregion
        #region Attributes

        public ICommand OnStartMeasureButton
        {
            get;
            set;
        }

        public ICommand OnTestPatternButton
        {
            get;
            set;
        }

        public ICommand OnCancelMeasureWBButton
        {
            get;
            set;
        }
        #endregion

        #region Constructor

        public MeasureWhiteBalanceViewModel()
        {
            OnStartMeasureButton = new RelayCommand(OnStartMeasureButtonClick);
            OnTestPatternButton = new RelayCommand(OnTestPatternButtonClick);
            OnCancelMeasureWBButton = new DelegateCommand<object>(OnCancelMeasureWBButtonClick);
            
        }

        #endregion
   
        #region Private Methods

        private void OnTestPatternButtonClick()
        {

            // A closed window reports IsLoaded false, and a closed WPF Window cannot be shown
            // again, so a fresh one is created; an open one is simply shown again.
            if (grayLevelWindow is null || !grayLevelWindow.IsLoaded)
            {
                grayLevelWindow = null;
                grayLevelWindow = new UserControls.GrayLevelWindow();
            }

            grayLevelWindow.Owner = System.Windows.Application.Current.MainWindow;
            grayLevelWindow.Show();
        }
        
        private void OnStartMeasureButtonClick()
        {
            if (!CalibratorHelper.IsCalibratorAvailable())
            {
                ACMMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringConstants.NO_CALIBRATOR_DETECTED),
                          StringConstants.MSGBOX_WARNING_TXT);
            }
            else
            {
                int currDisplayNo = 0;
                // Zero means no calibrator has been chosen yet, so the user is asked to select
                // one; the resulting number is handed to MeasureMonitor as the display number.
                if (CalibratorHelper.CurrentCalibrator == 0)
                {
                    currDisplayNo = CalibratorHelper.SelectCalibDevice();
                }
                else
                {
                    currDisplayNo = CalibratorHelper.CurrentCalibrator;
                }

                // A non-positive number aborts before the button is disabled, so the panel stays
                // usable.
                if (currDisplayNo <= 0)
                    return;

                EnableMeasure = false;

                // Do measure
                BackgroundWorker measureBackgroundWorker = new BackgroundWorker();
                measureBackgroundWorker.DoWork += measureBackgroundWorker_DoWork;
                measureBackgroundWorker.RunWorkerCompleted += measureBackgroundWorker_RunWorkerCompleted;
                // Drops the captured local reference once the completion handler disposes the
                // worker.
                measureBackgroundWorker.Disposed += delegate(object o, EventArgs e) { measureBackgroundWorker = null; };
                // The display number travels as the boxed worker argument and is unboxed with an
                // int cast in DoWork, so it must stay an int.
                measureBackgroundWorker.RunWorkerAsync(currDisplayNo);
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance; it is set on the worker thread and cleared in
        /// the completion handler.
        /// </summary>
        public static bool IsMeasureInProgress = false;

        void measureBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            IsMeasureInProgress = true;
            WorkflowCLIWrapper currentWorkflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
        
            // Runs off the UI thread; results are not returned here but read afterwards from the
            // same singleton in the completion handler.
            currentWorkflowCLIWrapper.MeasureMonitor((int)(e.Argument), StringConstants.DEFAULT_DISPLAY_MODE, false);

        }

        void measureBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (sender is IDisposable)
                (sender as IDisposable).Dispose();

            WorkflowCLIWrapper currentWorkflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
            // A negative temperature or luminance from the wrapper counts as a failed reading, and
            // the previously shown values are left in place.
            if (currentWorkflowCLIWrapper.GetTemp() < 0 || currentWorkflowCLIWrapper.GetLuminance() < 0)
            {
                ACMMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringConstants.SENSOR_MEASUREMENT_FAILED));
            }
            else
            {
                // Formatted with the current culture because UpdateDeltaE parses these strings
                // back with Double.Parse under the same culture.
                XMeasureColorCoordinate = currentWorkflowCLIWrapper.GetX().ToString(StringConstants.FOUR_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture);
                YMeasureColorCoordinate = currentWorkflowCLIWrapper.GetY().ToString(StringConstants.FOUR_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture);
                MeasureColorLuminance = currentWorkflowCLIWrapper.GetLuminance().ToString(CultureInfo.CurrentCulture);

                MeasureColorTemperature = currentWorkflowCLIWrapper.GetTemp().ToString(CultureInfo.CurrentCulture);

                UpdateDeltaE();
            }

            // Runs on both the failure and success paths, so the button and the static flag are
            // always released.
            EnableMeasure = true;
            IsMeasureInProgress = false;
        }

        /// <summary>
        /// With references set, UpdateDeltaE's Double.Parse of the now-empty measured luminance
        /// throws and its catch clears DeltaE and restores the normal image; without references the
        /// else branch does the same.
        /// </summary>
        public void ResetMeasurementGrid()
        {
            XMeasureColorCoordinate = string.Empty;
            YMeasureColorCoordinate = string.Empty;
            MeasureColorLuminance = string.Empty;
            MeasureColorTemperature = string.Empty;
            UpdateDeltaE();
        }

        /// <summary>
        /// Both reference strings must be non-empty, otherwise DeltaE is cleared. Any parse or
        /// wrapper exception lands in the catch, which also clears DeltaE and restores the normal
        /// image.
        /// </summary>
        public void UpdateDeltaE()
        {
            try
            {
                if (ReferenceColorTemp != null && ReferenceColorTemp != "" && ReferenceLuminance != null && ReferenceLuminance != "")
                {
                    WorkflowCLIWrapper currentWorkflowCLIWrapper = WorkflowCLIWrapper.GetInstance();
                    // Convert measured colour temperature and luminescence to CIEXYZ
                    double measureColorTempX = 0;
                    double measureColorTempY = 0;
                    double measureLuminescence = Double.Parse(MeasureColorLuminance);
                    currentWorkflowCLIWrapper.CT2XY(Double.Parse(MeasureColorTemperature), ref measureColorTempX, ref measureColorTempY);
                    double mx = 0;
                    // Luminance is used directly as the Y tristimulus value; only X and Z are
                    // derived from the chromaticity.
                    double my = measureLuminescence;
                    double mz = 0;

                    CIExyY_To_CIEXYZ(measureColorTempX, measureColorTempY, measureLuminescence, ref mx, ref mz);

                    // Convert reference colour temperature and luminescence to CIEXYZ
                    double referenceColorTempX = 0;
                    double referenceColorTempY = 0;
                    double referenceLuminescence = Double.Parse(ReferenceLuminance);
                    currentWorkflowCLIWrapper.CT2XY(Double.Parse(ReferenceColorTemp), ref referenceColorTempX, ref referenceColorTempY);
                    double rx = 0;
                    double ry = referenceLuminescence;
                    double rz = 0;
                    CIExyY_To_CIEXYZ(referenceColorTempX, referenceColorTempY, referenceLuminescence, ref rx, ref rz);

                    double deltaEValue = 0;
                    // Order matters: the reference comes first because CIELAB_DE normalises the
                    // measured XYZ by the reference XYZ.
                    deltaEValue = CIELAB_DE(rx, ry, rz, mx, my, mz);

                    // NaN arises for example from a zero reference component (0/0) and is shown as
                    // the literal "Error", which ValidateDeltaE recognises.
                    if (!Double.IsNaN(deltaEValue))
                    {
                        DeltaE = deltaEValue.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        DeltaE = "Error";
                    }


                    ValidateDeltaE();
                }
                else
                {
                    DeltaE = string.Empty;
                    ResultGridImage = ImageNormal;
                }
            }
            catch (Exception)
            {
                DeltaE = string.Empty;
                ResultGridImage = ImageNormal;
            }
        }

        public void ValidateDeltaE()
        {
            try
            {
                // Must match the literal UpdateDeltaE writes for NaN results.
                if (DeltaE == "Error") // NaN
                {
                    ResultGridImage = ImageHighlighted;
                }
                else if (DeltaENoticeLevel != null && DeltaENoticeLevel != "" && DeltaE != null && DeltaE != "")
                {
                    double testLevel = Convert.ToDouble(DeltaENoticeLevel);
                    double testDeltaE = Convert.ToDouble(DeltaE);
                    // Example: level "1.5" with DeltaE "2.30" highlights; DeltaE "1.50" does not,
                    // because the test is strictly greater; a level of "10" always yields the
                    // normal image.
                    if (testLevel >= 1.5 && testLevel <= 8)
                    {
                        if (testDeltaE > testLevel)
                        {
                            ResultGridImage = ImageHighlighted;
                        }
                        else
                        {
                            ResultGridImage = ImageNormal;
                        }
                    }
                    else
                    {
                        ResultGridImage = ImageNormal;
                    }
                }
            }
            catch (Exception)
            {
                DeltaE = string.Empty;
                ResultGridImage = ImageNormal;
            }
        }

        /// <summary>
        /// The command parameter is expected to be the hosting Window.
        /// </summary>
        private void OnCancelMeasureWBButtonClick(object window)
        {
            (window as Window).Close();
        }
        #endregion

        #region Convertion Methods

        /// <summary>
        /// Example: x=0.3127, y=0.329, Y=100 gives X≈95.05 and Z≈108.91; y=0 makes both results
        /// infinite or NaN.
        /// </summary>
        private void CIExyY_To_CIEXYZ(double x, double y, double Y, ref double X, ref double Z)
        {
            X = x / y * Y;
            Z = (1 - x - y) / y * Y;
        }

        /// <summary>
        /// Each ratio refX/refX, refY/refY, refZ/refZ is 1 for a non-zero reference, so the
        /// reference point is L*=100, a*=0, b*=0 and the result is the measured colour's distance
        /// from it, with a plain cube root for every ratio. Example: same chromaticity and measured
        /// Y=120 against reference 100 give every ratio 1.2, cube root ≈1.0627, L*≈107.27, a*=b*=0,
        /// so the difference is ≈7.27.
        /// </summary>
        private double CIELAB_DE(double refX, double refY, double refZ, double X, double Y, double Z)
        {
            double refL = 116 * Math.Pow(refY / refY, 1.0 / 3) - 16;
            double refA = 500 * (Math.Pow(refX / refX, 1.0 / 3) - Math.Pow(refY / refY, 1.0 / 3));
            double refB = 200 * (Math.Pow(refY / refY, 1.0 / 3) - Math.Pow(refZ / refZ, 1.0 / 3));
            double L = 116 * Math.Pow(Y / refY, 1.0 / 3) - 16;
            double a = 500 * (Math.Pow(X / refX, 1.0 / 3) - Math.Pow(Y / refY, 1.0 / 3));
            double b = 200 * (Math.Pow(Y / refY, 1.0 / 3) - Math.Pow(Z / refZ, 1.0 / 3));
            return Math.Sqrt((refL - L) * (refL - L) + (refA - a) * (refA - a) + (refB - b) * (refB - b));
        }
        #endregion

        #region Properties


        public bool EnableMeasure
        {
            get
            {
                return enableMeasure;
            }

            set
            {
                enableMeasure = value;
                OnPropertyChanged("EnableMeasure");
            }
        }
        
        public string XMeasureColorCoordinate
        {
            get
            {
                return xColorCoordinate;
            }

            set
            {
                xColorCoordinate = value;
                OnPropertyChanged("XMeasureColorCoordinate");
            }
        }

        public string YMeasureColorCoordinate
        {
            get
            {
                return yColorCoordinate;
            }

            set
            {
                yColorCoordinate = value;
                OnPropertyChanged("YMeasureColorCoordinate");
            }
        }
        public string MeasureColorTemperature
        {
            get
            {
                return colorTemperature;
            }

            set
            {
                colorTemperature = value;
                OnPropertyChanged("MeasureColorTemperature");
            }
        }

        public string MeasureColorLuminance
        {
            get
            {
                return colorLuminance;
            }
            set
            {
                colorLuminance = value;
                OnPropertyChanged("MeasureColorLuminance");
            }
        }
        /// <summary>
        /// Holds a formatted number, the literal "Error", or empty; ValidateDeltaE relies on
        /// exactly these three forms.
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
        /// Both reference values must be set before UpdateDeltaE produces a number; setting them
        /// here does not recompute DeltaE by itself.
        /// </summary>
        public string ReferenceColorTemp
        {
            get
            {
                return referenceColorTemp;
            }
            set
            {
                referenceColorTemp = value;
                OnPropertyChanged("ReferenceColorTemp");
            }
        }

        public string ReferenceLuminance
        {
            get
            {
                return referenceLuminance;
            }
            set
            {
                referenceLuminance = value;
                OnPropertyChanged("ReferenceLuminance");
            }
        }

        /// <summary>
        /// Setting this raises no change notification and does not re-run ValidateDeltaE, so the
        /// grid image only follows a new level at the next validation.
        /// </summary>
        public string DeltaENoticeLevel
        {
            get
            {
                return deltaENoticeLevel;
            }
            set
            {
                deltaENoticeLevel = value;
            }
        }
        
        /// <summary>
        /// Loaded separately from ImageNormal, so until the first assignment it is a different
        /// instance even though it shows the same picture.
        /// </summary>
        BitmapImage _resultGridImage = new BitmapImage(new Uri("pack://application:,,,/Images/table_bg_measure_wb_normal.png", UriKind.RelativeOrAbsolute));            

        /// <summary>
        /// Each assignment raises a change notification, even when the same image is set again.
        /// </summary>
        public BitmapImage ResultGridImage
        {
            get
            {
                return _resultGridImage;
            }
            set
            {
                _resultGridImage = value;
                OnPropertyChanged("ResultGridImage");
            }
        }

        #endregion


    }
}
