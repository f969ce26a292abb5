using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media.Imaging;
using ACMWorkflowCLIWrapper;
using DorveTra.Measurement;
using DorveTra.ViewModel;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// The Measure window's panels: their view models' measuring workers and completion
    /// handlers, which Start runs once the window code has found the sensor (code 2, the simulated
    /// Eye-One D3). The view models are made without their constructors, whose grid images are WPF
    /// bitmaps; the images are stood in by distinct blank objects.
    /// </summary>
    [Collection("Program statics")]
    public class MeasureTests
    {
        private static T Panel<T>(params string[] images)
        {
            var panel = ProgramWall.New<T>();
            foreach (string image in images)
            {
                ProgramWall.Set(panel, image, ProgramWall.New<BitmapImage>());
            }
            return panel;
        }

        [Fact]
        public void WhiteBalanceIsReadFromTheDisplayedMonitorAndComparedWithTheReference()
        {
            ProgramWall.Build(2, 1);
            ProgramWall.Set(ProgramWall.Get<object>(ProgramWall.Sim(0), "State"), "Backlight", 35);
            var panel = Panel<MeasureWhiteBalanceViewModel>("ImageNormal", "ImageHighlighted");
            panel.DeltaENoticeLevel = "1.5";

            ProgramWall.Work(panel, "measureBackgroundWorker_DoWork", 2, "measureBackgroundWorker_RunWorkerCompleted");
            // The displayed monitor's native white at backlight 70 of 100 on a 450 cd/m2 panel, not
            // the other monitor at half that.
            Assert.Equal(0.31.ToString("0.0000", CultureInfo.CurrentCulture), panel.XMeasureColorCoordinate);
            Assert.Equal(0.33.ToString("0.0000", CultureInfo.CurrentCulture), panel.YMeasureColorCoordinate);
            double luminance = double.Parse(panel.MeasureColorLuminance, CultureInfo.CurrentCulture);
            Assert.InRange(luminance, 315, 316);

            // Same colour temperature, eight times the luminance: L* 100 against 42.
            panel.ReferenceColorTemp = panel.MeasureColorTemperature;
            panel.ReferenceLuminance = (8 * luminance).ToString(CultureInfo.CurrentCulture);
            panel.UpdateDeltaE();
            Assert.Equal(58.ToString("0.00", CultureInfo.CurrentCulture), panel.DeltaE);
            Assert.Same(panel.ImageHighlighted, panel.ResultGridImage);
        }

        [Fact]
        public void UniformityIsMeasuredAtFivePointsOfTheDisplayedMonitor()
        {
            ProgramWall.Build(1, 0);
            var panel = Panel<MeasureUniformityViewModel>();
            panel.DeltaENoticeLevel = "4.0";
            panel.LuminanceNoticeLevel = "90";
            panel.ResetMeasurementGrid();
            // Enter on the uniformity dialog at each point the sensor is asked to go.
            WorkflowCLIWrapper.PlaceCalibrator enter = (row, column) => ProgramWall.Call(panel, "uniformity_EnterKeyPressed");
            WorkflowCLIWrapper.GetInstance().OnPlaceCalibrator += enter;

            // As RunMeasurement starts the worker for the displayed monitor.
            var arguments = new MeasureUniformityArguments { Rows = 3, Columns = 3, CalibratorType = 2, MonitorIndex = 0, ResultDeltaValues = new List<double>(5) };
            var result = (MeasureUniformityArguments)ProgramWall.Work(panel, "uniformityMeasureBackgroundWorker_DoWork", arguments, "uniformityMeasureBackgroundWorker_RunWorkerCompleted");
            WorkflowCLIWrapper.GetInstance().OnPlaceCalibrator -= enter;
            Assert.Equal(1, result.Result);
            // The centre is the reference; the panel darkens and tints towards its corners.
            Assert.Equal("0", panel.MesPosThreeDeltaE);
            Assert.Equal(panel.MesPosFourDeltaE, panel.DeltaE);
            Assert.True(double.Parse(panel.MesPosOneDeltaE, CultureInfo.CurrentCulture) > 2);
            Assert.Equal("93", panel.LuminanceMin);
        }
    }
}
