/*
 * Drives sensor auto-detection and the white balance, emulation, gamma, DICOM and uniformity
 * workers against a simulated wall. Each test first rebuilds the wall with ProgramWall.Build, then
 * sets up the calibrator, the monitor's earlier results or the sensor placement. Workers are
 * called through ProgramWall.Run with their DoWork handler and, where given, their
 * RunWorkerCompleted handler. The tests then check both the arguments object the worker filled and
 * the monitor's CalibrationObj flags. The two RunCalibration tests instead seed an earlier
 * successful result and check that a run that never starts leaves it alone. The tests share
 * program-wide statics, so they sit in the "Program statics" collection, which xUnit does not run
 * in parallel with other classes in it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ACMWorkflowCLIWrapper;
using DorveTra.Calibration;
using DorveTra.CalibrationArguments;
using DorveTra.Common;
using DorveTra.ViewModel.Monitors;
using VideoWallUtilityCLIWrapper;
using Xunit;
using Cal = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper;

namespace AlbeRex.Tests
{
    /// <summary>
    /// The sensor choice and the calibration runs: the calibration classes' workers as their
    /// BackgroundWorkers run them once the window code has checked the monitor and the sensor.
    /// </summary>
    [Collection("Program statics")]
    public class CalibrationTests
    {
        [Fact]
        public void AutoDetectInitialisesAndSelectsTheAttachedSensor()
        {
            ProgramWall.Build(1);
            // Uninitialising after the build leaves no device ready, so the last two asserts show
            // that AutoSelectCalibDevice both set type 2 on the wrapper and initialised it itself.
            Cal.GetInstance().UnInitializeCalibrators();

            Assert.Equal(2, CalibratorHelper.AutoSelectCalibDevice());
            Assert.Equal(2, Cal.GetInstance().GetCalibDeviceType());
            Assert.True(Cal.GetInstance().IsDeviceInitialized(2));
        }

        [Fact]
        public void WhiteBalanceRunBringsThePanelToItsTargetsAndRecordsTheResult()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            // The targets are luminance 200 and 6500 K; the asserts below accept 6450–6550 K and
            // 197–203, that is 50 K and 1.5% either side.
            AutoCalibrationNucArguments args = new AutoCalibrationNucArguments { MonitorIndex = 0, CalibratorType = 2, Luminance = 200, ColourTemp = 6500 };
            ACMWhiteBalance wb = new ACMWhiteBalance();
            // The monitor goes first and its arguments second in the list handed to DoWork;
            // RunWorkerCompleted is passed as well, so the monitor-side assertions cover both
            // handlers.
            ProgramWall.Run(wb.CalibrationBackgroundWorker_DoWork, wb.CalibrationBackgroundWorker_RunWorkerCompleted, new List<object> { monitor, args });

            Assert.True(args.Result);
            Assert.InRange(args.ResultantColorTemp, 6450, 6550);
            Assert.InRange(args.ResultantLuminance, 197, 203);
            // An untouched panel reads 256 for each gain and 70 for backlight (see the no-sensor
            // test), so a blue gain other than 256 shows the run wrote to the panel.
            Assert.NotEqual(256, ProgramWall.Panel(0).bGain);
            Assert.Equal(CalibrationResult.Success, monitor.CalibrationObj.CalibrationStatus);
            Assert.True(monitor.CalibrationObj.IsCalibratedForWB);
            // The recorded temperature is the measured one truncated to int, not the 6500 target.
            Assert.Equal((int)args.ResultantColorTemp, monitor.PictureSettingsObj.ResultColorTemperature);
        }

        [Fact]
        public void RunWithoutSensorEndsFailedAndLeavesThePanel()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            // The calibrator is uninitialised after the build, so the run has no sensor to read.
            Cal.GetInstance().UnInitializeCalibrators();
            AutoCalibrationNucArguments args = new AutoCalibrationNucArguments { MonitorIndex = 0, CalibratorType = 2, Luminance = 200, ColourTemp = 5000 };
            ACMWhiteBalance wb = new ACMWhiteBalance();
            ProgramWall.Run(wb.CalibrationBackgroundWorker_DoWork, wb.CalibrationBackgroundWorker_RunWorkerCompleted, new List<object> { monitor, args });

            Assert.False(args.Result);
            Assert.Equal(CalibrationResult.Failed, monitor.CalibrationObj.CalibrationStatus);
            Assert.False(monitor.CalibrationObj.IsCalibratedForWB);
            FineTuneData panel = ProgramWall.Panel(0);
            // All four values still hold what the build set, so the failed run wrote nothing to
            // the panel.
            Assert.Equal(new[] { 256, 256, 256, 70 }, new[] { panel.rGain, panel.gGain, panel.bGain, panel.Backlight });
        }

        /// <summary>The pre-calibration window is not confirmed (under Mono it cannot open), so no run starts.</summary>
        [Fact]
        public void WhiteBalanceRunThatDoesNotStartKeepsTheEarlierResult()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            // An earlier successful, ICC-valid run is seeded so the asserts after the call can
            // show it was not reset.
            monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Success;
            monitor.CalibrationObj.IsWBRunValidForICCProfile = true;

            Assert.False(new ACMWhiteBalance().RunCalibration(monitor, 2));
            Assert.Equal(CalibrationResult.Success, monitor.CalibrationObj.CalibrationStatus);
            Assert.True(monitor.CalibrationObj.IsWBRunValidForICCProfile);
        }

        /// <summary>
        /// Targets IDs 1 and 2 are selected; the source, ID 3, is left unselected with a warmer white, and the sensor
        /// is placed on it through the simulation's settings file (beside Wrappers.dll), which is removed afterwards.
        /// </summary>
        [Fact]
        public void EmulationMeasuresTheUnselectedSourceTheSensorIsPlacedOn()
        {
            ACMMonitorInfoModel[] wall = ProgramWall.Build(3);
            int gain = 0;
            // Index 2, ID 3, is selected while the slider is set to 180 so that setting lands on
            // it; it is deselected before IDs 1 and 2 are selected as targets.
            CVideoWallUtility.GetInstance().SetMonitorSelected(2, true);
            ProgramWall.Wf.HandleFineTuneSliders(false, 2, 180, ref gain, false, false);
            CVideoWallUtility.GetInstance().SetMonitorSelected(2, false);
            CVideoWallUtility.GetInstance().SetMonitorSelected(0, true);
            CVideoWallUtility.GetInstance().SetMonitorSelected(1, true);
            string sensor = Path.Combine(Path.GetDirectoryName(typeof(CVideoWallUtility).Assembly.Location), "SimulatedWall.ini");
            File.WriteAllText(sensor, "[sensor]\nId = 3\n");
            try
            {
                // DoWork is given the calibrator type and the target monitor; the same monitor
                // object must come back as the worker's result, and no completed handler is
                // passed.
                Assert.Same(wall[1], ProgramWall.Run(new Emulation().CalibrationBackgroundWorker_DoWork, null, new List<object> { 2, wall[1] }));
            }
            finally
            {
                // Deleting in finally keeps a failed assertion from leaving the sensor placement
                // for later tests.
                File.Delete(sensor);
            }
            // The measurement left in Wf must fall in 2800–6000 K with luminance of at least 50,
            // read from the source the sensor sits on rather than from the target passed in.
            Assert.InRange(ProgramWall.Wf.GetTemp(), 2800, 6000);
            Assert.True(ProgramWall.Wf.GetLuminance() >= 50);
        }

        [Fact]
        public void FastGammaRunFollowsTheCurveAndBalancesWhite()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            IDGGammCorrectionCM5Arguments args = ProgramWall.FastGamma(monitor);

            Assert.True(args.Result);
            // Gamma must land within 2.2 ± 0.11 (5%), with one luminance reading for each of 256
            // levels, and white within 50 K of 6500.
            Assert.InRange(args.AverageGamma, 2.09, 2.31);
            Assert.Equal(256, args.LuminanceResult.Count);
            Assert.InRange(args.AutoResultCT, 6450, 6550);
            Assert.True(monitor.CalibrationObj.IsCalibratedForGamma);
            Assert.True(monitor.CalibrationObj.IsCalibratedForWB);
        }

        [Fact]
        public void GammaStepOutsideTheCurveStepsStartsNoRun()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            // 48 is a step the gamma run does not accept, so RunCalibration is expected to return
            // false without starting.
            monitor.PictureSettingsObj.GammaCurveStepValue = 48;
            monitor.PictureSettingsObj.RGBGamma = 2.2;
            // An earlier verified run is kept.
            monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Success;
            monitor.CalibrationObj.IsGammaRunValidForICCProfile = true;

            Assert.False(new GammaCalibration().RunCalibration(monitor, 2));
            Assert.Equal(CalibrationResult.Success, monitor.CalibrationObj.CalibrationStatus);
            Assert.True(monitor.CalibrationObj.IsGammaRunValidForICCProfile);
        }

        [Fact]
        public void DicomRunFollowsTheGreyscaleFunction()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            // Steps is 64, yet 18 luminance readings are expected below, so the number of readings
            // does not follow Steps one to one.
            DICOMCurveAdjustmentNucArguments args = new DICOMCurveAdjustmentNucArguments { MonitorIndex = 0, CalibratorType = 2, Steps = 64 };
            DICOMCalibration dicom = new DICOMCalibration();
            ProgramWall.Run(dicom.CalibrationBackgroundWorker_DoWork, dicom.CalibrationBackgroundWorker_RunWorkerCompleted, new List<object> { monitor, args });

            Assert.True(args.Result);
            Assert.Equal(18, args.LuminanceResult.Count);
            // MaxErrorRate must be the largest per-step error, and that error must be at least
            // 0.0001 and at most 0.1.
            Assert.Equal(args.ErrorRate.Max(), args.MaxErrorRate);
            Assert.InRange(args.MaxErrorRate, 0.0001, 0.1);
            Assert.True(monitor.CalibrationObj.IsCalibratedForDICOM);
        }

        [Fact]
        public void UniformityRunEvensTheZones()
        {
            ProgramWall.Build(1);
            // The user presses Enter in the uniformity dialog each time the sensor is to be placed.
            ProgramWall.Wf.OnPlaceCalibrator += (row, column) => ProgramWall.Wf.SetEnterPressed(true);
            // A 3 × 5 grid gives 15 zones, so 15 delta values are expected; ResultDeltaValues
            // starts as an empty list for the run to fill.
            LocalUniformityArguments args = new LocalUniformityArguments { MonitorIndex = 0, CalibratorType = 2, Rows = 3, Columns = 5, yRatio = -1, RunVerification = true, ResultDeltaValues = new List<double>() };
            LocalUniformity uniformity = new LocalUniformity();
            // The arguments object is passed directly rather than in a list as the other workers
            // take it, and no completed handler is passed.
            ProgramWall.Run(uniformity.CalibrationBackgroundWorker_DoWork, null, args);

            Assert.True(args.Result);
            Assert.Equal(15, args.ResultDeltaValues.Count);
            Assert.Equal(args.ResultDeltaValues.Max(), args.MeasuredDelta);
            Assert.InRange(args.MeasuredDelta, 0.0001, 1);
            Assert.InRange(args.iLumPerc, 98, 100);
        }
    }
}
