using System;
using DorveTra.Common;
using DorveTra.ViewModel;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// The Calibration Settings view model writes the config file in the program folder (the test
    /// output folder), under the names StartUp reads; the file is put back afterwards. The Picture Apply also reaches
    /// LFDSettingsModel.Current, which does not construct under Mono, so the picture mode is written here by the other two Apply buttons.
    /// </summary>
    [Collection("Program statics")]
    public class SettingsAndStartUpTests
    {
        /// <summary>The gamma verification, picture mode, uniformity verification and proceed attributes as written.</summary>
        private static string Written()
        {
            var doc = XMLHelper.Parse(ProgramWall.Config().XDoc.ToString());
            var uniformity = XMLHelper.SelectElement(doc, StringConstants.CONFIG_UNIFORMITY_ELEMENT);
            return string.Join(" ",
                XMLHelper.GetAttribute(XMLHelper.SelectElement(doc, StringConstants.CONFIG_GAMMAVERIFICATION_ELEMENT), StringConstants.CONFIG_SHOULD_RUN_GAMMAVERIFICATION_ELEMENT),
                XMLHelper.GetAttribute(XMLHelper.SelectElement(doc, StringConstants.CONFIG_PICTUREMODE_ELEMENT), StringConstants.CONFIG_PICTUREMODE_SETTINGS_ELEMENT),
                XMLHelper.GetAttribute(uniformity, StringConstants.CONFIG_UNIFORMITY_VER_ATTRIB),
                XMLHelper.GetAttribute(uniformity, StringConstants.CONFIG_UNIFORMITY_PROCEED_ATTRIB));
        }

        [Fact]
        public void CalibrationSettingsApplyWritesGammaVerificationPictureModeAndUniformityAttributes()
        {
            IDisposable config = ProgramWall.KeepConfig();
            PictureSettingMode picture = UIHelpers.PictureMode;
            GammaVerificationStatus gamma = UIHelpers.IsGammaVerification;
            UniformityVerificationSetting verification = UIHelpers.UniVerSetting;
            UniformityProceedSetting proceed = UIHelpers.UniProceedSetting;
            try
            {
                // The picture mode as StartUp left it; each Apply also saves the uniformity flags held in UIHelpers.
                UIHelpers.PictureMode = PictureSettingMode.General;
                CalibrationSettingsView view = new CalibrationSettingsView();
                view.GammaVerBtnUseSel = GammaVerificationStatus.Use;
                view.OnGammaVerApplyButtonClick.Execute(null);
                view.UniVerSel = UniformityVerificationSetting.Use;
                view.UniProceedSel = UniformityProceedSetting.Manual;
                view.OnUniformityApplyButtonClick.Execute(null);
                Assert.Equal("1 true true true", Written());

                view.GammaVerBtnUseSel = GammaVerificationStatus.NotUse;
                view.OnGammaVerApplyButtonClick.Execute(null);
                Assert.Equal("0 true true true", Written());
                Assert.Equal(GammaVerificationStatus.NotUse, UIHelpers.IsGammaVerification);

                UIHelpers.PictureMode = PictureSettingMode.Broadcasting;
                view.UniVerSel = UniformityVerificationSetting.NotUse;
                view.UniProceedSel = UniformityProceedSetting.Auto;
                view.OnUniformityApplyButtonClick.Execute(null);
                Assert.Equal("0 false false false", Written());
                Assert.Equal(UniformityProceedSetting.Auto, UIHelpers.UniProceedSetting);
            }
            finally
            {
                config.Dispose();
                UIHelpers.PictureMode = picture;
                UIHelpers.IsGammaVerification = gamma;
                UIHelpers.UniVerSetting = verification;
                UIHelpers.UniProceedSetting = proceed;
            }
        }
    }
}
