/*
 * Backs the calibration settings popup: picture mode, gamma verification and two uniformity
 * options. The four selections start from the current UIHelpers values and stay local while the
 * user edits them. Each Apply command copies its selections into UIHelpers, rewrites the matching
 * attributes of the config file from UIHelpers, and closes the popup stored through
 * SetCalibrationDlgInst. The picture apply also refreshes the picture controls of the displayed
 * monitor.
 */
using DorveTra.Common;
using DorveTra.UserControls;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;

namespace DorveTra.ViewModel
{
    public class CalibrationSettingsView : ViewModelBase
    {
        #region Private Member

        /// <summary>
        /// Initializers read UIHelpers once, when the view model is created, so later changes made
        /// elsewhere are not reflected here.
        /// </summary>
        private PictureSettingMode _pictureModeSel = UIHelpers.PictureMode;
        private GammaVerificationStatus _gammaVerBtnUseSel = UIHelpers.IsGammaVerification;
        private UniformityVerificationSetting _uniVerSel = UIHelpers.UniVerSetting;
        private UniformityProceedSetting _uniProceedSel = UIHelpers.UniProceedSetting;  

        #endregion

        #region Public Property

        /// <summary>
        /// Static, so the latest dialog registered by any instance is the one every instance
        /// closes.
        /// </summary>
        public static CalibrationSettings popupDlgInstance { get; set; }
   
        public PictureSettingMode PictureModeSel
        {
            get
            {
                return _pictureModeSel;
            }
            set
            {
                _pictureModeSel = value;
                OnPropertyChanged("PictureModeSel");
            }
        }

        public GammaVerificationStatus GammaVerBtnUseSel
        {
            get
            {
                return _gammaVerBtnUseSel;
            }
            set
            {
                _gammaVerBtnUseSel = value;
                OnPropertyChanged("GammaVerBtnUseSel");
            }
        }

        public UniformityVerificationSetting UniVerSel
        {
            get
            {
                return _uniVerSel;
            }
            set
            {
                _uniVerSel = value;
                OnPropertyChanged("UniVerSel");
            }
        }

        public UniformityProceedSetting UniProceedSel
        {
            get
            {
                return _uniProceedSel;
            }
            set
            {
                _uniProceedSel = value;
                OnPropertyChanged("UniProceedSel");
            }
        }

        #endregion

        #region ICommand

        public ICommand OnPictureApplyButtonClick { get; set; }
        public ICommand OnGammaVerApplyButtonClick { get; set; }
        public ICommand OnUniformityApplyButtonClick { get; set; }


        #endregion

        #region Constructor
        public CalibrationSettingsView()
        {
            OnPictureApplyButtonClick = new ACMApplicationUpdater.Model.RelayCommand(OnPictureApplyBtnClick);
            OnGammaVerApplyButtonClick = new ACMApplicationUpdater.Model.RelayCommand(OnGammaVerApplyBtnClick);
            OnUniformityApplyButtonClick = new ACMApplicationUpdater.Model.RelayCommand(OnUniformityApplyBtnClick);

        }
        #endregion

        private void OnPictureApplyBtnClick()
        {
            // UIHelpers is updated before UpdateConfigXML because that method writes from
            // UIHelpers, not from this view model.
            UIHelpers.PictureMode = PictureModeSel;

            UpdateConfigXML(false);
            var monitorModelObj = LFDSettingsModel.Current.DisplayMonitor as ViewModel.Monitors.MonitorInfoModel;
            // Non-ACM monitors always get the General layout with controls disabled, whatever mode
            // was chosen.
            if (monitorModelObj is ViewModel.Monitors.NonACMMonitorInfoModel)
            {
                monitorModelObj.PictureSettingsObj.BroadCasteModeCtrlVisibility = PictureSettingMode.General;
                LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.
                    UpdatePictureSettingCtrls(UserControls.PictureSettings.Instance, false);
            }
            else
            {
                monitorModelObj.PictureSettingsObj.BroadCasteModeCtrlVisibility = UIHelpers.PictureMode;

                // On other monitors the picture controls are enabled only in Broadcasting mode.
                bool enable = UIHelpers.PictureMode == PictureSettingMode.Broadcasting ? true : false;

                monitorModelObj.PictureSettingsObj.
                    UpdatePictureSettingCtrls(UserControls.PictureSettings.Instance, enable);
            }
            ClosePopup();
        }

        private void OnUniformityApplyBtnClick()
        {
            UIHelpers.UniProceedSetting = UniProceedSel;
            UIHelpers.UniVerSetting = UniVerSel;
            // With false, the picture-mode attribute is rewritten too, from the unchanged
            // UIHelpers.PictureMode.
            UpdateConfigXML(false);
            ClosePopup();
        }

        private void OnGammaVerApplyBtnClick()
        {
            UIHelpers.IsGammaVerification = GammaVerBtnUseSel;
            UpdateConfigXML(true);
            ClosePopup();
        }

        #region Helper Methods
        /// <summary>
        /// The flag picks which element gets written: true writes the gamma verification attribute,
        /// false the picture-mode attribute. The uniformity attributes are written on every call,
        /// so every Apply also saves the current UIHelpers uniformity values.
        /// </summary>
        private static void UpdateConfigXML(bool bGammaUpdate)
        {
            var configXML = new XMLHelper();
            configXML.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
            var xDoc = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.Parse(configXML.XDoc.ToString());
            XElement xElement = null;

            if (bGammaUpdate)
            {
                xElement = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SelectElement(xDoc, StringConstants.CONFIG_GAMMAVERIFICATION_ELEMENT);
                // Stored as the text "1" or "0".
                string sValue = UIHelpers.IsGammaVerification == GammaVerificationStatus.Use ? "1":"0";
                QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SetAttribute(xElement, StringConstants.CONFIG_SHOULD_RUN_GAMMAVERIFICATION_ELEMENT, sValue);
            }
            else
            {
                xElement = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SelectElement(xDoc, StringConstants.CONFIG_PICTUREMODE_ELEMENT);
                var isGeneralPictureMode = UIHelpers.PictureMode == PictureSettingMode.General ? true : false;
                // True only for General; passed as a bool, so its text form in the file is left to
                // XMLHelper.SetAttribute.
                QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SetAttribute(xElement,
                    StringConstants.CONFIG_PICTUREMODE_SETTINGS_ELEMENT, isGeneralPictureMode);
            }
            var xUniElement = QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SelectElement(xDoc, StringConstants.CONFIG_UNIFORMITY_ELEMENT);
            var isUniUsed = UIHelpers.UniVerSetting == UniformityVerificationSetting.Use ? true : false;
            QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SetAttribute(xUniElement, StringConstants.CONFIG_UNIFORMITY_VER_ATTRIB, isUniUsed);
            // True when the proceed setting is Manual, false for any other value.
            var IsProceedOnFail = UIHelpers.UniProceedSetting == UniformityProceedSetting.Manual ? true : false;
            QuavilorVD.CommonMiddleware.CommonUtility.Net.XMLHelper.SetAttribute(xUniElement, StringConstants.CONFIG_UNIFORMITY_PROCEED_ATTRIB, IsProceedOnFail);

            // Saves back to the file it was loaded from.
            xDoc.Save(configXML.FilePath);
        }

        private static void ClosePopup()
        {
            // If no dialog was registered, Apply saves the settings but leaves the popup open.
            if (popupDlgInstance != null)
            {
                popupDlgInstance.Close();
            }
        }

        public static void SetCalibrationDlgInst(CalibrationSettings dlgInstance)
        {
            popupDlgInstance = dlgInstance;
        }

        #endregion
    }
}
