/*
 * Loads gamma and white-balance data from an ICC profile through WorkflowCLIWrapper and shows it
 * as formatted text. On Apply, it copies that data into the picture settings of every connected
 * ACM monitor. LoadICCProfile must run first: ReadICCProfile fills the numeric fields by
 * reference, and this method turns them into the bound string properties. The Apply handler later
 * reads those same numeric fields, not the strings. Both button commands take the hosting Window
 * as their parameter and close it, and Cancel changes no monitor setting.
 */
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;
using System;
using System.Windows;
using System.Windows.Input;
using DorveTra.Common;

namespace DorveTra.ViewModel
{
    public class ICCProfileViewModel : ViewModelBase
    {
        // The target gamma 
        int tgtGammaStep = 0;
        /// <summary>
        /// The numeric fields in this block are passed by reference to ReadICCProfile in
        /// LoadICCProfile and are read again by the Apply handler; until a load fills them they
        /// hold their zero initial values.
        /// </summary>
        double tgtGammaValue = 0d;

        //The target white balance color temperature and luminance
        int targetColorTemp = 0;
        int targetLuminance = 0;

        // The target white balance CIE xy
        double targetWx = 0d;
        double targetWy = 0d;

        // The result gamma target value
        double resGammaValue = 0d;

        // The result values of attaining white balance color temperature and luminance
        int resultColorTemp = 0;
        int resultLuminance = 0;

        // The result white balance CIE xy
        double resultWx = 0d;
        double resultWy = 0d;

        // Get/set target gamma step
        private string targetGammaStep = string.Empty;
        /// <summary>
        /// Each string property in this run is display text built by LoadICCProfile; the setter
        /// raises OnPropertyChanged with the property's own name as a string, so that string must
        /// stay identical to the property name for bindings to refresh.
        /// </summary>
        public string TargetGammaStep
        {
            get
            {
                return targetGammaStep;
            }
            set
            {
                targetGammaStep = value;
                OnPropertyChanged("TargetGammaStep");
            }
        }

        // Get/set target gamma value
        private string targetGammaValue = string.Empty;
        public string TargetGammaValue
        {
            get
            {
                return targetGammaValue;
            }
            set
            {
                targetGammaValue = value;
                OnPropertyChanged("TargetGammaValue");
            }
        }

        // Get/set target WB CIE xy
        private string targetWBCIExy = string.Empty;
        public string TargetWBCIExy
        {
            get
            {
                return targetWBCIExy;
            }
            set
            {
                targetWBCIExy = value;
                OnPropertyChanged("TargetWBCIExy");
            }
        }

        // Get/set target WB color temp
        private string targetWBColorTemp = string.Empty;
        public string TargetWBColorTemp
        {
            get
            {
                return targetWBColorTemp;
            }
            set
            {
                targetWBColorTemp = value;
                OnPropertyChanged("TargetWBColorTemp");
            }
        }

        // Get/set target WB luminance
        private string targetWBLuminance = string.Empty;
        public string TargetWBLuminance
        {
            get
            {
                return targetWBLuminance;
            }
            set
            {
                targetWBLuminance = value;
                OnPropertyChanged("TargetWBLuminance");
            }
        }

        // Get/set Result gamma value
        private string resultGammaValue = string.Empty;
        public string ResultGammaValue
        {
            get
            {
                return resultGammaValue;
            }
            set
            {
                resultGammaValue = value;
                OnPropertyChanged("ResultGammaValue");
            }
        }

        // Get/set result WB CIE XY
        private string resultWBCIExy = string.Empty;
        public string ResultWBCIExy
        {
            get
            {
                return resultWBCIExy;
            }
            set
            {
                resultWBCIExy = value;
                OnPropertyChanged("ResultWBCIExy");
            }
        }

        // Get/set result WB color temp
        private string resultWBColorTemp = string.Empty;
        public string ResultWBColorTemp
        {
            get
            {
                return resultWBColorTemp;
            }
            set
            {
                resultWBColorTemp = value;
                OnPropertyChanged("ResultWBColorTemp");
            }
        }

        // Get/set result WB luminance
        private string resultWBLuminance = string.Empty;
        public string ResultWBLuminance
        {
            get
            {
                return resultWBLuminance;
            }
            set
            {
                resultWBLuminance = value;
                OnPropertyChanged("ResultWBLuminance");
            }
        }

        /// <summary>
        /// Binding Apply Button
        /// </summary>
        private ICommand onApplyICCProfileButton;
        /// <summary>
        /// The handler casts the command parameter to Window and closes it after applying, so the
        /// binding must pass the hosting window as the parameter.
        /// </summary>
        public ICommand OnApplyICCProfileButton
        {
            get => onApplyICCProfileButton;

            set => onApplyICCProfileButton = value;
        }

        /// <summary>
        /// Binding Cancel Button
        /// </summary>
        private ICommand onCancelICCProfileButton;
        /// <summary>
        /// Cancel closes the window the same way and leaves the numeric fields and every monitor's
        /// settings as they were.
        /// </summary>
        public ICommand OnCancelICCProfileButton
        {
            get => onCancelICCProfileButton;

            set => onCancelICCProfileButton = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ICCProfileViewModel()
        {
            // Binding Apply button and Cancel button to respective method
            OnApplyICCProfileButton = new DelegateCommand<object>(OnApplyICCProfileButtonClick);
            OnCancelICCProfileButton = new DelegateCommand<object>(OnCancelICCProfileButtonClick);
        }

        /// <summary>
        /// Read the ICC profile datum
        /// </summary>
        /// <param name="iccProfileName">ICC profile name</param>
        public bool LoadICCProfile(string iccProfileName)
        {
            WorkflowCLIWrapper workflowObj = WorkflowCLIWrapper.GetInstance();

            // ReadICCProfile writes eleven values through ref parameters and reports success as a
            // bool; the argument order must match the wrapper's signature, because neighbours
            // share a type (the four doubles targetWx, targetWy, resultWx, resultWy), so a swapped
            // pair would still compile and silently misplace values.
            bool rd = workflowObj.ReadICCProfile(iccProfileName, ref tgtGammaStep, ref tgtGammaValue, ref targetColorTemp,
                                ref targetLuminance, ref resGammaValue, ref resultColorTemp, ref resultLuminance,
                                ref targetWx, ref targetWy, ref resultWx, ref resultWy);
            // On failure none of the display strings are assigned, so they keep whatever they held
            // before (empty on a fresh instance) and the false result is handed back to the
            // caller.
            if (rd)
            {
                //Assigning the Target gamma data
                TargetGammaStep = tgtGammaStep.ToString();
                // Doubles are formatted with the current culture, so the decimal separator follows
                // the user's locale; for example a value of 2.2 shows as 2,2 under a culture that
                // uses a comma.
                TargetGammaValue = tgtGammaValue.ToString(StringConstants.ONE_DECIMAL_PLACE_FORMAT, System.Globalization.CultureInfo.CurrentCulture);

                //Assigning the Target WB data
                this.TargetWBCIExy = targetWx.ToString(StringConstants.THREE_DECIMAL_PLACES_FORMAT, System.Globalization.CultureInfo.CurrentCulture)
                                + " , " + targetWy.ToString(StringConstants.THREE_DECIMAL_PLACES_FORMAT, System.Globalization.CultureInfo.CurrentCulture);

                // Integers get a unit suffix, for example a colour temperature of 6500 becomes
                // "6500 K" and on the next line a luminance of 120 becomes "120 cd/m2".
                this.TargetWBColorTemp = targetColorTemp.ToString() + " K";

                this.TargetWBLuminance = targetLuminance.ToString() + " cd/m2";

                //Assigning the result gamma data
                ResultGammaValue = resGammaValue.ToString(StringConstants.ONE_DECIMAL_PLACE_FORMAT, System.Globalization.CultureInfo.CurrentCulture);

                //Assigning the result WB data
                this.ResultWBCIExy = resultWx.ToString(StringConstants.THREE_DECIMAL_PLACES_FORMAT, System.Globalization.CultureInfo.CurrentCulture)
                                + " , " + resultWy.ToString(StringConstants.THREE_DECIMAL_PLACES_FORMAT, System.Globalization.CultureInfo.CurrentCulture);

                this.ResultWBColorTemp = resultColorTemp.ToString() + " K";

                this.ResultWBLuminance = resultLuminance.ToString() + " cd/m2";
            }
            // The caller receives the read result unchanged and decides what to do on false; this
            // method shows no message itself.
            return rd;
        }

        /// <summary>
        /// Apply the profile's gamma and white balance to the connected monitors
        /// </summary>
        private void OnApplyICCProfileButtonClick(object window)
        {

            // Apply walks the shared LFDSettingsModel.Current.MonitorCollection and changes only
            // ACM monitors whose status is anything other than NotConnected; all other monitors
            // are skipped.
            foreach (MonitorInfoModel mon in LFDSettingsModel.Current.MonitorCollection)
            {
                if (mon.MonitorType == MonitorTypeEnum.ACM && mon.MonitorStatus != Status.NotConnected)
                {
                    // Gamma is switched to curve mode using the target step, while RGBGamma takes
                    // the result gamma rounded to one decimal, so 2.24 becomes 2.2.
                    mon.PictureSettingsObj.GammaSelection = GammaOption.GammaCurve;
                    mon.PictureSettingsObj.GammaCurveStepValue = tgtGammaStep;
                    mon.PictureSettingsObj.RGBGamma = Math.Round(resGammaValue, 1);
                    // White balance is turned on and given the result luminance and result colour
                    // temperature, not the target values read from the profile.
                    mon.PictureSettingsObj.WBSelection = WhiteBalanceOption.Use;
                    mon.PictureSettingsObj.TargetLuminance = resultLuminance;
                    mon.PictureSettingsObj.TargetColorTemperature = resultColorTemp;
                }
            }

            (window as Window).Close();
        }

        /// <summary>
        /// Cancel button click
        /// </summary>
        private void OnCancelICCProfileButtonClick(object window)
        {
            (window as Window).Close();
        }
    }
}
