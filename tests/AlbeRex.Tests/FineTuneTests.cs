using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ACMWorkflowCLIWrapper;
using DorveTra.Common;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.FineTune;
using DorveTra.ViewModel.Monitors;
using VideoWallUtilityCLIWrapper;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Fine Tune (jobs 17-19): the workers of the tab's and the More dialog's nested FineTuner, which
    /// the sliders and buttons start once their window code has pushed the values into the model.
    /// </summary>
    [Collection("Program statics")]
    public class FineTuneTests
    {
        private static object Tuner(Type dialog)
        {
            return Activator.CreateInstance(dialog.GetNestedType("FineTuner", BindingFlags.NonPublic), new object[] { null });
        }

        private static object Work(object tuner, string worker, object argument = null)
        {
            var e = new DoWorkEventArgs(argument);
            ProgramWall.Call(tuner, worker, null, e);
            return e.Result;
        }

        [Fact]
        public void GainAndBacklightReachOnlyTheChosenMonitorAndRemoveAdjustmentTakesThemBack()
        {
            ProgramWall.Build(2, 0);
            FineTuneModel fineTune = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj;
            fineTune.GetLFDFineTuneData();
            Assert.Equal(256, fineTune.RGain);

            object tuner = Tuner(typeof(FineTune));
            fineTune.RGain = 300;
            Assert.Equal(300, Work(tuner, "fineTuneBackgroundWorker_Update", SLIDERTYPE.RGAIN));
            fineTune.Backlight = 40;
            Work(tuner, "fineTuneBackgroundWorker_Update", SLIDERTYPE.BACKLIGHT);
            Assert.Equal(new[] { 300, 256 }, ProgramWall.Sims(m => ProgramWall.Get<int[]>(m, "State.Gain")[0]));
            Assert.Equal(new[] { 40, 70 }, ProgramWall.Sims(m => ProgramWall.Get<int>(m, "State.Backlight")));

            Work(tuner, "fineTuneBackgroundWorker_RemoveAdjustment");
            Assert.Equal(256, ProgramWall.Get<int[]>(ProgramWall.Sim(0), "State.Gain")[0]);
            Assert.Equal(70, ProgramWall.Get<int>(ProgramWall.Sim(0), "State.Backlight"));
        }

        [Fact]
        public void NothingIsWrittenWhileTwoMonitorsAreSelected()
        {
            ProgramWall.Build(2, 0, 1);
            LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.RGain = 300;
            Assert.Equal(NumericConstants.FineTuneErrValue, Work(Tuner(typeof(FineTune)), "fineTuneBackgroundWorker_Update", SLIDERTYPE.RGAIN));
            Assert.Equal(new[] { 256, 256 }, ProgramWall.Sims(m => ProgramWall.Get<int[]>(m, "State.Gain")[0]));
        }

        [Fact]
        public void OffsetReachesOnlyTheChosenMonitorAndRemoveAdjustmentTakesItBack()
        {
            ProgramWall.Build(2, 1);
            object tuner = Tuner(typeof(MoreFineTune));
            LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.ROffset = -20;
            Work(tuner, "moreFineTuneBackgroundWorker_Update", SLIDERTYPE.ROFFSET);
            Assert.Equal(new[] { 0, -20 }, ProgramWall.Sims(m => ProgramWall.Get<int[]>(m, "State.Offset")[0]));

            Work(tuner, "moreFineTuneBackgroundWorker_RemoveAdjustment");
            Assert.Equal(0, ProgramWall.Get<int[]>(ProgramWall.Sim(1), "State.Offset")[0]);
        }

        [Fact]
        public void ResetCalibrationRestoresTheChosenMonitorAndReloadsItsValues()
        {
            ProgramWall.Build(2, 0);
            foreach (object sim in ProgramWall.Sims(m => m))
            {
                ProgramWall.Get<int[]>(sim, "State.Gain")[0] = 100;
                ProgramWall.Set(ProgramWall.Get<object>(sim, "State"), "Backlight", 30);
            }

            Work(Tuner(typeof(FineTune)), "fineTuneBackgroundWorker_ResetCalibration");
            Assert.Equal(new[] { 256, 100 }, ProgramWall.Sims(m => ProgramWall.Get<int[]>(m, "State.Gain")[0]));
            Assert.Equal(new[] { 70, 30 }, ProgramWall.Sims(m => ProgramWall.Get<int>(m, "State.Backlight")));

            // What the worker's completed handler does next.
            FineTuneModel fineTune = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj;
            fineTune.GetLFDFineTuneDataForResetCalibration();
            Assert.Equal(256, fineTune.RGainPrev);
            Assert.Equal(70, fineTune.Backlight);
        }
    }

    /// <summary>
    /// Test helper: a wall of simulated monitors, numbered 1..n on RS232 and verified in the stand-ins,
    /// with the program's models of it (LFDSettingsModel.Current holding ACM monitor models, the last
    /// selected one displayed) as the connection job leaves them. Under Mono the models cannot run
    /// their constructors (they build WPF values such as Thickness, whose reference-assembly bodies
    /// are empty), nor their selection setters (they refresh the main window), so they are made
    /// without them and given the fields those would set. Also reads the stand-ins' internal state.
    /// </summary>
    internal static class ProgramWall
    {
        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private static readonly Type SimWall = Type.GetType("WrapperSimulation.SimWall, Wrappers", true);

        public static void Build(int count, params int[] selected)
        {
            WorkflowCLIWrapper.DeleteInstance();
            CVideoWallUtility.DeleteInstance();
            SimWall.GetField("Monitors").SetValue(null, Array.CreateInstance(Type.GetType("WrapperSimulation.SimMonitor, Wrappers", true), 0));
            CVideoWallUtility wall = CVideoWallUtility.GetInstance();
            wall.CreateVideoWall(1, count);
            for (int i = 0; i < count; i++)
            {
                wall.UpdateMonitorID(i, i + 1);
                wall.UpdateConnectionType(i, ConnectionType.RS232);
                wall.UpdateMonitorPort(i, "COM1");
            }
            WorkflowCLIWrapper.GetInstance().VerifyAll();
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().ZeroCalibration(2);

            var model = New<LFDSettingsModel>();
            Set(model, "_monitorCollection", new ObservableCollection<MonitorInfoModel>());
            Set(model, "_connection", new ConnectionModel());
            model.SelectedMonitorIndices = new List<int>();
            LFDSettingsModel.Current = model;
            for (int i = 0; i < count; i++)
            {
                var monitor = New<ACMMonitorInfoModel>();
                foreach (var field in new Dictionary<string, object>
                {
                    { "_videoWallDataIndex", i }, { "_monitorID", (int?)(i + 1) }, { "_vwUtility", wall },
                    { "_monitorType", MonitorTypeEnum.ACM }, { "_fineTune", new ACMFineTune() }, { "_cable", CableType.RS232 },
                    { "_port", "COM1" }, { "lfdPropertyText", "" }, { "monitorSettingsText", "" }, { "isMonitorSelected", selected.Contains(i) }
                })
                {
                    typeof(MonitorInfoModel).GetField(field.Key, Any).SetValue(monitor, field.Value);
                }
                model.MonitorCollection.Add(monitor);
            }
            foreach (int i in selected)
            {
                wall.SetMonitorSelected(i, true);
                model.SelectedMonitorIndices.Add(i);
            }
            Set(model, "_displayMonitor", model.MonitorCollection[selected.Last()]);
        }

        public static T New<T>()
        {
            return (T)FormatterServices.GetUninitializedObject(typeof(T));
        }

        /// <summary>The stand-ins' monitor at this wall index (WrapperSimulation.SimMonitor).</summary>
        public static object Sim(int index)
        {
            return ((Array)SimWall.GetField("Monitors").GetValue(null)).GetValue(index);
        }

        public static T[] Sims<T>(Func<object, T> read)
        {
            return ((Array)SimWall.GetField("Monitors").GetValue(null)).Cast<object>().Select(read).ToArray();
        }

        /// <summary>A field or property path ("State.Gain") read from an object of any accessibility.</summary>
        public static T Get<T>(object target, string path)
        {
            foreach (string name in path.Split('.'))
            {
                FieldInfo field = Field(target.GetType(), name);
                target = field != null ? field.GetValue(target) : target.GetType().GetProperty(name, Any).GetValue(target);
            }
            return (T)target;
        }

        public static void Set(object target, string name, object value)
        {
            Field(target.GetType(), name).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, Any).Invoke(target, args);
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null) return field;
            }
            return null;
        }
    }
}
