using System;
using DorveTra.Common;
using DorveTra.ViewModel;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Job 29: the Calibration Settings view model writes the config file in the program folder (the test
    /// output folder); the file is put back afterwards. The Picture Apply also reaches LFDSettingsModel.Current,
    /// which does not construct under Mono, so the picture mode is written here by the other two Apply buttons.
    /// </summary>
    [Collection("Program statics")]
    public class SettingsAndStartUpTests
    {
        /// <summary>Reads the settings back as StartUp's constructor does: gamma "1", the others "true".</summary>
        private static string ReadAsStartUp()
        {
            var doc = XMLHelper.Parse(ProgramWall.Config().XDoc.ToString());
            string gamma = XMLHelper.GetAttribute(XMLHelper.SelectElement(doc, "GammaVerification"), "RunGammaVerification");
            var picture = XMLHelper.SelectElement(doc, "PictureModeSettings");
            var uniformity = XMLHelper.SelectElement(doc, "UniformitySettings");
            return (gamma == "1" ? GammaVerificationStatus.Use : GammaVerificationStatus.NotUse) + " " +
                (XMLHelper.GetAttribute(picture, "ModeGeneralSettings") == "true" ? PictureSettingMode.General : PictureSettingMode.Broadcasting) + " " +
                (XMLHelper.GetAttribute(uniformity, "UseVerification") == "true" ? UniformityVerificationSetting.Use : UniformityVerificationSetting.NotUse) + " " +
                (XMLHelper.GetAttribute(uniformity, "ProceedManual") == "true" ? UniformityProceedSetting.Manual : UniformityProceedSetting.Auto);
        }

        [Fact]
        public void CalibrationSettingsAreWrittenToTheConfigAndReadBackAsStartUpReadsThem()
        {
            IDisposable config = ProgramWall.KeepConfig();
            PictureSettingMode picture = UIHelpers.IsGeneralPictureMode;
            GammaVerificationStatus gamma = UIHelpers.IsGammaVerification;
            UniformityVerificationSetting verification = UIHelpers.UniVerSetting;
            UniformityProceedSetting proceed = UIHelpers.UniProceedSetting;
            try
            {
                // As StartUp left them; each Apply saves the uniformity flags held in UIHelpers.
                UIHelpers.IsGeneralPictureMode = PictureSettingMode.General;
                UIHelpers.UniVerSetting = UniformityVerificationSetting.Use;
                UIHelpers.UniProceedSetting = UniformityProceedSetting.Manual;
                CalibrationSettingsView view = new CalibrationSettingsView();
                view.GammaVerBtnUseSel = GammaVerificationStatus.NotUse;
                view.OnGammaVerApplyButtonClick.Execute(null);
                Assert.Equal("NotUse General Use Manual", ReadAsStartUp());
                Assert.Equal(GammaVerificationStatus.NotUse, UIHelpers.IsGammaVerification);

                UIHelpers.IsGeneralPictureMode = PictureSettingMode.Broadcasting;
                view.UniVerSel = UniformityVerificationSetting.NotUse;
                view.UniProceedSel = UniformityProceedSetting.Auto;
                view.OnUniformityApplyButtonClick.Execute(null);
                Assert.Equal("NotUse Broadcasting NotUse Auto", ReadAsStartUp());
                Assert.Equal(UniformityProceedSetting.Auto, UIHelpers.UniProceedSetting);
            }
            finally
            {
                config.Dispose();
                UIHelpers.IsGeneralPictureMode = picture;
                UIHelpers.IsGammaVerification = gamma;
                UIHelpers.UniVerSetting = verification;
                UIHelpers.UniProceedSetting = proceed;
            }
        }
    }
}
