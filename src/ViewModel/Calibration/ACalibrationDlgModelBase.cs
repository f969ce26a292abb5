/*
 * Abstract base for calibration dialog view models, adding a notification text and its visibility
 * on top of ViewModelBase change notification. It declares no abstract members, so derived classes
 * only inherit these two properties.
 */
using DorveTra.Common;
using DorveTra.UserControls;
using DorveTra.ViewModel.Monitors;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System.Windows;

namespace DorveTra.ViewModel.Calibration
{
    public abstract class ACalibrationDlgModelBase : ViewModelBase
    {

        /// <summary>
        /// Default text shown until a derived dialog replaces it.
        /// </summary>
        private string _calibrationDlgNotificationText = "Press Esc To Cancel";
        public string CalibrationDlgNotificationText
        {
            get
            {
                return _calibrationDlgNotificationText;
            }
            set
            {
                _calibrationDlgNotificationText = value;
                OnPropertyChanged("CalibrationDlgNotificationText");
            }
        }

        private Visibility _calibrationDlgNotificationVisibility = Visibility.Visible;
        public Visibility CalibrationDlgNotificationVisibility
        {
            get
            {
                return _calibrationDlgNotificationVisibility;
            }
            set
            {
                _calibrationDlgNotificationVisibility = value;
            }
        }
    }
}
