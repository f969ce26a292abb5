using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ACMWorkflowCLIWrapper;
using DorveTra.Calibration;
using DorveTra.CalibrationArguments;
using DorveTra.Common;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel.PictureSettings;
using MDCUtilityCLIWrapper;
using VideoWallUtilityCLIWrapper;
using Xunit;
using Cal = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Shared setup of the picture-settings, calibration and report tests: a wall of verified, powered ACM monitors in
    /// the stand-ins with the sensor attached, and the program's models of them. Under Mono the models' constructors
    /// cannot run (they build WPF values, Thickness and Application.Current, whose reference-copy bodies are empty), so
    /// a monitor runs only MonitorInfoModel's constructor and LFDSettingsModel.Current is a bare instance holding the
    /// monitors.
    /// </summary>
    internal static class Sim
    {
        internal static WorkflowCLIWrapper Wf { get { return WorkflowCLIWrapper.GetInstance(); } }

        internal static T Bare<T>()
        {
            return (T)FormatterServices.GetUninitializedObject(typeof(T));
        }

        internal static ACMMonitorInfoModel[] Wall(int count)
        {
            WorkflowCLIWrapper.DeleteInstance();
            CVideoWallUtility.DeleteInstance();
            Cal.DeleteInstance();
            Logger.IsLogging = false;
            LFDSettingsModel settings = Bare<LFDSettingsModel>();
            typeof(LFDSettingsModel).GetField("_monitorCollection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, new ObservableCollection<MonitorInfoModel>());
            typeof(LFDSettingsModel).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, settings);
            CVideoWallUtility.GetInstance().CreateVideoWall(1, count);
            ACMMonitorInfoModel[] monitors = new ACMMonitorInfoModel[count];
            for (int i = 0; i < count; i++)
            {
                ACMMonitorInfoModel m = monitors[i] = Bare<ACMMonitorInfoModel>();
                typeof(MonitorInfoModel).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(m, null);
                m.PictureSettingsObj = Bare<ACMPictureSettingsModel>();
                m.VideoWallDataIndex = i;
                m.Port = "COM1";
                m.Cable = CableType.RS232;
                m.MonitorID = i + 1;
                settings.MonitorCollection.Add(m);
                m.PushDataToVideoWallAdapter();
                CVideoWallUtility.GetInstance().SetMonitorSelected(i, false);
                Wf.ResetCalibrationCM5(i, true);
                Wf.UniformityResetOperation(i);
                Wf.DrawInternalPattern(i, 0, true, 0);
            }
            Wf.VerifyAll();
            MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance().ChangePower(true, 1, 0, monitors.Select(m => m.MonitorID.Value).ToList());
            Cal.GetInstance().ZeroCalibration((int)CalibratorUtilityCLIWrapper.CalibratorType.DEV_EYE_ONE_D3);
            foreach (ACMMonitorInfoModel m in monitors)
            {
                m.MonitorStatus = Status.Connected;
                m.CalibrationObj.CalibrationStatus = CalibrationResult.Started;
            }
            return monitors;
        }

        /// <summary>A calibration class's worker as its BackgroundWorker runs it, then its completion handler.</summary>
        internal static void Run(DoWorkEventHandler work, RunWorkerCompletedEventHandler completed, object argument)
        {
            DoWorkEventArgs e = new DoWorkEventArgs(argument);
            work(null, e);
            if (completed != null)
            {
                completed(null, new RunWorkerCompletedEventArgs(e.Result, null, false));
            }
        }

        internal static FineTuneData Panel(int index)
        {
            FineTuneData data = new FineTuneData();
            Wf.GetManualCalibrationDataNonNUC(data, index);
            return data;
        }

        /// <summary>The gamma run of an ACM monitor with gamma curve and no uniformity: the fast mode, white balance too.</summary>
        internal static IDGGammCorrectionCM5Arguments FastGamma(MonitorInfoModel monitor)
        {
            IDGGammCorrectionCM5Arguments args = new IDGGammCorrectionCM5Arguments { MonitorIndex = monitor.VideoWallDataIndex, CalibratorType = 2, Steps = 32, RGBGamma = 2.2, RunVerification = true, IsfastAlgo = true, Luminance = 200, ColourTemp = 6500 };
            monitor.CalibrationObj.IsFastAlgo = true;
            GammaCalibration gamma = new GammaCalibration();
            Run(gamma.CalibrationBackgroundWorker_DoWork, gamma.CalibrationBackgroundWorker_RunWorkerCompleted, new List<object> { monitor, args });
            return args;
        }
    }

    [Collection("Program statics")]
    public class CalibrationTests
    {
        [Fact]
        public void AutoDetectInitialisesAndSelectsTheAttachedSensor()
        {
            Sim.Wall(1);
            Cal.GetInstance().UnInitializeCalibrators();

            Assert.Equal(2, CalibratorHelper.AutoSelectCalibDevice());
            Assert.Equal(2, Cal.GetInstance().GetCalibDeviceType());
            Assert.True(Cal.GetInstance().IsDeviceInitialized(2));
        }

        [Fact]
        public void WhiteBalanceRunBringsThePanelToItsTargetsAndRecordsTheResult()
        {
            ACMMonitorInfoModel monitor = Sim.Wall(1)[0];
            AutoCalibrationNucArguments args = new AutoCalibrationNucArguments { MonitorIndex = 0, CalibratorType = 2, Luminance = 200, ColourTemp = 6500 };
            ACMWhiteBalance wb = new ACMWhiteBalance();
            Sim.Run(wb.CalibrationBackgroundWorker_DoWork, wb.CalibrationBackgroundWorker_RunWorkerCompleted, new List<object> { monitor, args });

            Assert.True(args.Result);
            Assert.InRange(args.ResultantColorTemp, 6450, 6550);
            Assert.InRange(args.ResultantLuminance, 197, 203);
            Assert.NotEqual(256, Sim.Panel(0).bGain);
            Assert.Equal(CalibrationResult.Success, monitor.CalibrationObj.CalibrationStatus);
            Assert.True(monitor.CalibrationObj.IsCalibratedForWB);
            Assert.Equal((int)args.ResultantColorTemp, monitor.PictureSettingsObj.ResultColorTemperature);
        }

        [Fact]
        public void RunWithoutSensorEndsFailedAndLeavesThePanel()
        {
            ACMMonitorInfoModel monitor = Sim.Wall(1)[0];
            Cal.GetInstance().UnInitializeCalibrators();
            AutoCalibrationNucArguments args = new AutoCalibrationNucArguments { MonitorIndex = 0, CalibratorType = 2, Luminance = 200, ColourTemp = 5000 };
            ACMWhiteBalance wb = new ACMWhiteBalance();
            Sim.Run(wb.CalibrationBackgroundWorker_DoWork, wb.CalibrationBackgroundWorker_RunWorkerCompleted, new List<object> { monitor, args });

            Assert.False(args.Result);
            Assert.Equal(CalibrationResult.Failed, monitor.CalibrationObj.CalibrationStatus);
            Assert.False(monitor.CalibrationObj.IsCalibratedForWB);
            FineTuneData panel = Sim.Panel(0);
            Assert.Equal(new[] { 256, 256, 256, 70 }, new[] { panel.rGain, panel.gGain, panel.bGain, panel.Backlight });
        }

        [Fact]
        public void EmulationMeasuresTheSourceMonitorAndTheTargetTakesItsWhite()
        {
            ACMMonitorInfoModel[] wall = Sim.Wall(2);
            int gain = 0;
            CVideoWallUtility.GetInstance().SetMonitorSelected(0, true);
            Sim.Wf.HandleFineTuneSliders(false, 2, 180, ref gain, false, false);
            Emulation emulation = new Emulation();
            DoWorkEventArgs e = new DoWorkEventArgs(new List<object> { 2, wall[1] });
            emulation.CalibrationBackgroundWorker_DoWork(null, e);

            Assert.Same(wall[1], e.Result);
            int sourceTemp = Sim.Wf.GetTemp();
            Assert.InRange(sourceTemp, 2800, 6000);
            Assert.True(Sim.Wf.GetLuminance() >= 50);
            // ACM EmulateMe hands the source's luminance and colour temperature to the target's white balance.
            AutoCalibrationNucArguments args = new AutoCalibrationNucArguments { MonitorIndex = 1, CalibratorType = 2, Luminance = (int)Sim.Wf.GetLuminance(), ColourTemp = sourceTemp };
            new ACMWhiteBalance().CalibrationBackgroundWorker_DoWork(null, new DoWorkEventArgs(new List<object> { wall[1], args }));
            Assert.True(args.Result);
            Assert.InRange(args.ResultantColorTemp, sourceTemp - 50, sourceTemp + 50);
        }

        [Fact]
        public void FastGammaRunFollowsTheCurveAndBalancesWhite()
        {
            ACMMonitorInfoModel monitor = Sim.Wall(1)[0];
            IDGGammCorrectionCM5Arguments args = Sim.FastGamma(monitor);

            Assert.True(args.Result);
            Assert.InRange(args.AverageGamma, 2.09, 2.31);
            Assert.Equal(256, args.LuminanceResult.Count);
            Assert.InRange(args.AutoResultCT, 6450, 6550);
            Assert.True(monitor.CalibrationObj.IsCalibratedForGamma);
            Assert.True(monitor.CalibrationObj.IsCalibratedForWB);
        }

        [Fact]
        public void GammaStepOutsideTheCurveStepsStartsNoRun()
        {
            ACMMonitorInfoModel monitor = Sim.Wall(1)[0];
            monitor.PictureSettingsObj.GammaCurveStepValue = 48;
            monitor.PictureSettingsObj.RGBGamma = 2.2;

            Assert.False(new GammaCalibration().RunCalibration(monitor, 2));
            Assert.Equal(CalibrationResult.Started, monitor.CalibrationObj.CalibrationStatus);
            Assert.False(monitor.CalibrationObj.IsGammaRunValidForICCProfile);
        }

        [Fact]
        public void DicomRunFollowsTheGreyscaleFunction()
        {
            ACMMonitorInfoModel monitor = Sim.Wall(1)[0];
            DICOMCurveAdjustmentNucArguments args = new DICOMCurveAdjustmentNucArguments { MonitorIndex = 0, CalibratorType = 2, Steps = 64 };
            DICOMCalibration dicom = new DICOMCalibration();
            Sim.Run(dicom.CalibrationBackgroundWorker_DoWork, dicom.CalibrationBackgroundWorker_RunWorkerCompleted, new List<object> { monitor, args });

            Assert.True(args.Result);
            Assert.Equal(18, args.LuminanceResult.Count);
            Assert.InRange(args.MaxErrorRate, 0, 0.1);
            Assert.True(monitor.CalibrationObj.IsCalibratedForDICOM);
        }

        [Fact]
        public void UniformityRunEvensTheZones()
        {
            Sim.Wall(1);
            // The user presses Enter in the uniformity dialog each time the sensor is to be placed.
            Sim.Wf.OnPlaceCalibrator += (row, column) => Sim.Wf.SetEnterPressed(true);
            LocalUniformityArguments args = new LocalUniformityArguments { MonitorIndex = 0, CalibratorType = 2, Rows = 3, Columns = 5, yRatio = -1, RunVerification = true, ResultDeltaValues = new List<double>() };
            LocalUniformity uniformity = new LocalUniformity();
            Sim.Run(uniformity.CalibrationBackgroundWorker_DoWork, null, args);

            Assert.True(args.Result);
            Assert.Equal(15, args.ResultDeltaValues.Count);
            Assert.InRange(args.MeasuredDelta, 0, 1);
            Assert.InRange(args.iLumPerc, 98, 100);
        }
    }
}
