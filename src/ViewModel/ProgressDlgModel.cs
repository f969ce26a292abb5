/*
 * Holds the text, progress number, colours and time string that a progress dialog binds to. Each
 * setter stores the value and then calls the inherited OnPropertyChanged with the property's name,
 * so bound views re-read it. No setter compares the old and new values, so assigning the same
 * value again still raises a notification.
 */
#region Namespaces

using System.Windows.Media;

#endregion

namespace DorveTra.ViewModel
{
    public class ProgressDlgModel : Calibration.ACalibrationDlgModelBase
    {
        #region Declarations

        private string currentStep;
        private string stepMainText;
        private string stepText1;
        private string stepText2;
        private string stepText3;
        /// <summary>
        /// Backs VerificationColor and is typed as the general Brush, whereas the background field
        /// is a SolidColorBrush.
        /// </summary>
        private Brush pVerfiyTextColor;
        private string stepText4;
        /// <summary>
        /// Stored exactly as given; no setter clamps it to any range.
        /// </summary>
        private int progressValue;
        private SolidColorBrush pBackground;
        private string timeStr;
        #endregion

        #region Properties


        public string CurrentStep
        {
            get { return currentStep; }
            set
            {
                currentStep = value;
                // This string must match the property name exactly; renaming the property without
                // updating the literal leaves bindings showing the old value.
                OnPropertyChanged("CurrentStep");
            }
        }

        public string StepMainText
        {
            get { return stepMainText; }
            set
            {
                stepMainText = value;
                OnPropertyChanged("StepMainText");
            }
        }

        public string StepText1
        {
            get { return stepText1; }
            set
            {
                stepText1 = value;
                OnPropertyChanged("StepText1");
            }
        }

        public string StepText2
        {
            get { return stepText2; }
            set
            {
                stepText2 = value;
                OnPropertyChanged("StepText2");
            }
        }


        public string StepText3
        {
            get { return stepText3; }
            set
            {
                stepText3 = value;
                OnPropertyChanged("StepText3");
            }
        }

        public Brush VerificationColor
        {
            get { return pVerfiyTextColor; }
            set
            {
                pVerfiyTextColor = value;
                // Notifies under the public name VerificationColor, not the field name, because
                // bindings see only the property.
                OnPropertyChanged("VerificationColor");
            }
        }

        public string StepText4
        {
            get { return stepText4; }
            set
            {
                stepText4 = value;
                OnPropertyChanged("StepText4");
            }
        }
        public int ProgressValue
        {
            get { return progressValue; }
            set
            {
                progressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }


        public SolidColorBrush PBackground
        {
            get { return pBackground; }
            set
            {
                pBackground = value;
                OnPropertyChanged("PBackground");
            }
        }

        public string TimeStr
        {
            get { return timeStr; }
            // Kept as a ready-made string; no time value is formatted here.
            set
            {
                timeStr = value;
                OnPropertyChanged("TimeStr");
            }
        }
        #endregion
    }
}
