using ACMWorkflowCLIWrapper;
using DorveTra.Calibration;
using DorveTra.CalibrationArguments;
using DorveTra.Common;
using DorveTra.ViewModel.Calibration;
using DorveTra.ViewModel.Monitors;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Picture Settings' "Measurement": the maximum luminance a monitor reaches at the target white. The targets' x/y
    /// from a colour temperature has no test: the stand-in's WF.CT2XY computes it, and the program's code around that
    /// call (PictureSettingsModel.CalculateXYFromColorTemperature, the tab's slider handlers) first reads
    /// Application.Current.MainWindow, which cannot run under Mono.
    /// </summary>
    [Collection("Program statics")]
    public class PictureSettingsTests
    {
        [Fact]
        public void MaxLuminanceMeasurementBalancesWhiteAtFullBacklightAndLeavesThePanel()
        {
            ProgramWall.Build(1);
            FineTuneData before = ProgramWall.Panel(0);
            AutoCalibrationNucArguments args = new AutoCalibrationNucArguments { MonitorIndex = 0, CalibratorType = 2, Luminance = 450, ColourTemp = 6500 };
            ProgramWall.Run(new MaxLuminanceACM().CalibrationBackgroundWorker_DoWork, null, args);

            Assert.True(args.Result);
            // The panel gives 450 cd/m2 at full backlight with its native white; balancing to 6500 K costs some of it.
            Assert.InRange(args.ResultantLuminance, 350, 449);
            Assert.InRange(args.ResultantColorTemp, 6450, 6550);
            FineTuneData after = ProgramWall.Panel(0);
            Assert.Equal(new[] { before.rGain, before.gGain, before.bGain, before.Backlight }, new[] { after.rGain, after.gGain, after.bGain, after.Backlight });
        }

        [Fact]
        public void MaxLuminanceWithNoConnectedMonitorFailsAndKeepsNoValue()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            monitor.MonitorStatus = Status.NotConnected;
            CalibrationModel.MaxLuminanceSupportedOnAll = 300;

            Assert.False(CalibrationMethods.GetMaxLuminanceSupported());
            Assert.Equal(int.MaxValue, CalibrationModel.MaxLuminanceSupportedOnAll);
        }
    }
}
