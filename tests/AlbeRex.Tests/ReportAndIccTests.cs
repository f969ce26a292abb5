using System;
using System.IO;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel.PictureSettings;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// The result dialog's Export (the HTML report) and Export ICC Profile, and File > Import ICC Profile. The dialogs
    /// themselves are windows; the tests start at CalibrationResultDialog.ExportResult, the wrapper call the Export ICC
    /// buttons make, and ICCProfileViewModel.LoadICCProfile.
    /// </summary>
    [Collection("Program statics")]
    public class ReportAndIccTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "AlbeRexTests-" + Guid.NewGuid().ToString("N"));

        public ReportAndIccTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ReportHoldsTheDeviceAndWhiteBalanceResults()
        {
            PictureSettingsModel ps = ProgramWall.Build(1)[0].PictureSettingsObj;
            ps.X = 0.3127;
            ps.Y = 0.329;
            ps.TargetLuminance = 200;
            ps.ResultX = 0.31268;
            ps.ResultY = 0.32912;
            ps.ResultLuminance = 199;
            ps.ResultMaxLuminance = 421;
            // The chart the result dialog captures beside the report (its path is built with '\', as on Windows).
            string report = Path.Combine(folder, "r", "report.htm"), chart = Path.Combine(folder, "r") + "\\report_files\\white_balance_plot.jpg";
            Directory.CreateDirectory(Path.GetDirectoryName(report));
            Directory.CreateDirectory(Path.GetDirectoryName(chart));
            File.WriteAllBytes(chart, new byte[0]);
            CalibrationResultDialog.ExportResult(false, 0, report);

            string html = File.ReadAllText(report);
            foreach (string cell in new[] { "Display ID</th><td align=\"center\">1<", ">SIM-ACM55<", ">SIMA000001<", ">COM1<", "<caption>White Balance</caption>",
                ">0.3127, 0.3290<", ">0.3127, 0.3291<", ">200<", ">199(421)<", "report_files\\white_balance_plot.jpg" })
            {
                Assert.Contains(cell, html);
            }
        }

        [Fact]
        public void ExportedIccProfileReadsBackIntoTheImportModel()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            Assert.True(ProgramWall.FastGamma(monitor).Result);
            string profile = Path.Combine(folder, "wall.icc");
            ProgramWall.Wf.CreateICCProfile(profile);
            ICCProfileViewModel model = new ICCProfileViewModel();

            Assert.True(model.LoadICCProfile(profile));
            Assert.Equal("32", model.TargetGammaStep);
            Assert.Equal(2.2.ToString("0.0"), model.TargetGammaValue);
            Assert.Equal(2.2.ToString("0.0"), model.ResultGammaValue);
            Assert.Equal("6500 K", model.TargetWBColorTemp);
            Assert.Equal("200 cd/m2", model.TargetWBLuminance);
            Assert.Matches("^6[45][0-9][0-9] K$", model.ResultWBColorTemp);
            Assert.Matches("^(19[7-9]|20[0-3]) cd/m2$", model.ResultWBLuminance);
        }

        [Fact]
        public void FileThatIsNoProfileIsRefused()
        {
            string file = Path.Combine(folder, "other.icc");
            File.WriteAllText(file, "not a profile");
            ICCProfileViewModel model = new ICCProfileViewModel();

            Assert.False(model.LoadICCProfile(file));
            Assert.Equal(string.Empty, model.TargetGammaStep);
        }
    }
}
