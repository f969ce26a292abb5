using System;
using System.IO;
using DorveTra.CalibrationArguments;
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
            // Their setters move the chart markers (WPF), so the values go to the fields they set.
            ProgramWall.Set(ps, "_targetColorTemperature", 6500);
            ProgramWall.Set(ps, "_resultColorTemperature", 6480);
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

            // Each cell in the order of the report: device, then the target rows, then the result rows.
            string html = File.ReadAllText(report);
            int at = 0;
            foreach (string cell in new[] { "Display ID</th><td align=\"center\">1<", ">SIM-ACM55<", ">SIMA000001<", ">COM1<", "<caption>White Balance</caption>",
                ">0.3127, 0.3290<", ">6500K<", ">200<", ">0.3127, 0.3291<", ">6480K<", ">199(421)<", "report_files\\white_balance_plot.jpg" })
            {
                Assert.Contains(cell, html.Substring(at));
                at = html.IndexOf(cell, at, StringComparison.Ordinal) + cell.Length;
            }
        }

        /// <summary>
        /// The program's curve steps bring the simulated panel within 0.01 of its target gamma, which the dialog's one
        /// decimal cannot tell apart; a curve of 8 steps falls short, so target and result differ.
        /// </summary>
        [Fact]
        public void ExportedIccProfileReadsBackIntoTheImportModel()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            IDGGammCorrectionCM5Arguments run = ProgramWall.FastGamma(monitor, 8, 2.6);
            Assert.True(run.Result);
            string profile = Path.Combine(folder, "wall.icc");
            ProgramWall.Wf.CreateICCProfile(profile);
            ICCProfileViewModel model = new ICCProfileViewModel();

            Assert.True(model.LoadICCProfile(profile));
            Assert.Equal("8", model.TargetGammaStep);
            Assert.Equal(2.6.ToString("0.0"), model.TargetGammaValue);
            Assert.Equal(run.AverageGamma.ToString("0.0"), model.ResultGammaValue);
            Assert.NotEqual(model.TargetGammaValue, model.ResultGammaValue);
            Assert.Equal("6500 K", model.TargetWBColorTemp);
            Assert.Equal("200 cd/m2", model.TargetWBLuminance);
            Assert.Equal(Math.Round(run.AutoResultCT) + " K", model.ResultWBColorTemp);
            Assert.Equal(Math.Round(run.AutoResultY) + " cd/m2", model.ResultWBLuminance);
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
