/*
 * Runs the nested FineTuner workers of the FineTune tab and the More dialog by reflection on a
 * wall made by ProgramWall.Build. Each test then reads each monitor's State through ProgramWall to
 * check which monitor a write reached. The model values are set before each worker runs, because
 * the worker only sends what the model already holds.
 */
using System;
using System.Reflection;
using DorveTra.Common;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.FineTune;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Fine Tune: the workers of the tab's and the More dialog's nested FineTuner, which
    /// the sliders and buttons start once their window code has pushed the values into the model.
    /// </summary>
    [Collection("Program statics")]
    public class FineTuneTests
    {
        private static object Tuner(Type dialog)
        {
            // Creates the private nested FineTuner class of the given dialog type, passing null as
            // its only constructor argument, so its workers run without any window.
            return Activator.CreateInstance(dialog.GetNestedType("FineTuner", BindingFlags.NonPublic), new object[] { null });
        }

        [Fact]
        public void GainAndBacklightReachOnlyTheChosenMonitorAndRemoveAdjustmentTakesThemBack()
        {
            // Two monitors with index 0 selected, so sim 0 is the chosen monitor.
            ProgramWall.Build(2, 0);
            FineTuneModel fineTune = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj;
            fineTune.GetLFDFineTuneData();
            Assert.Equal(256, fineTune.RGain);

            object tuner = Tuner(typeof(FineTune));
            fineTune.RGain = 300;
            // Work returns the worker's result, here the red gain written, 300.
            Assert.Equal(300, ProgramWall.Work(tuner, "fineTuneBackgroundWorker_Update", SLIDERTYPE.RGAIN));
            fineTune.Backlight = 40;
            ProgramWall.Work(tuner, "fineTuneBackgroundWorker_Update", SLIDERTYPE.BACKLIGHT);
            // Sim 0 holds gain 300 and backlight 40, while sim 1 keeps the starting 256 and 70, so
            // only the selected monitor was written.
            Assert.Equal(new[] { 300, 256 }, ProgramWall.Sims(m => ProgramWall.Get<int[]>(m, "State.Gain")[0]));
            Assert.Equal(new[] { 40, 70 }, ProgramWall.Sims(m => ProgramWall.Get<int>(m, "State.Backlight")));

            // Removing the adjustment brings sim 0 back to the starting 256 and 70.
            ProgramWall.Work(tuner, "fineTuneBackgroundWorker_RemoveAdjustment");
            Assert.Equal(256, ProgramWall.Get<int[]>(ProgramWall.Sim(0), "State.Gain")[0]);
            Assert.Equal(70, ProgramWall.Get<int>(ProgramWall.Sim(0), "State.Backlight"));
        }

        [Fact]
        public void NothingIsWrittenWhileTwoMonitorsAreSelected()
        {
            // With both monitors selected, the worker returns FineTuneErrValue and neither gain
            // moves from 256.
            ProgramWall.Build(2, 0, 1);
            LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.RGain = 300;
            Assert.Equal(NumericConstants.FineTuneErrValue, ProgramWall.Work(Tuner(typeof(FineTune)), "fineTuneBackgroundWorker_Update", SLIDERTYPE.RGAIN));
            Assert.Equal(new[] { 256, 256 }, ProgramWall.Sims(m => ProgramWall.Get<int[]>(m, "State.Gain")[0]));
        }

        [Fact]
        public void OffsetReachesOnlyTheChosenMonitorAndRemoveAdjustmentTakesItBack()
        {
            // Index 1 is selected here, so the offset of -20 lands on sim 1 while sim 0 keeps its
            // starting 0.
            ProgramWall.Build(2, 1);
            object tuner = Tuner(typeof(MoreFineTune));
            LFDSettingsModel.Current.DisplayMonitor.FineTuneObj.ROffset = -20;
            ProgramWall.Work(tuner, "moreFineTuneBackgroundWorker_Update", SLIDERTYPE.ROFFSET);
            Assert.Equal(new[] { 0, -20 }, ProgramWall.Sims(m => ProgramWall.Get<int[]>(m, "State.Offset")[0]));

            ProgramWall.Work(tuner, "moreFineTuneBackgroundWorker_RemoveAdjustment");
            Assert.Equal(0, ProgramWall.Get<int[]>(ProgramWall.Sim(1), "State.Offset")[0]);
        }

        [Fact]
        public void ResetCalibrationRestoresTheChosenMonitorAndReloadsItsValues()
        {
            ProgramWall.Build(2, 0);
            foreach (object sim in ProgramWall.Sims(m => m))
            {
                // Changes the gain array in place through the reference that Get returns, while
                // Backlight is set on the State object through Set.
                ProgramWall.Get<int[]>(sim, "State.Gain")[0] = 100;
                ProgramWall.Set(ProgramWall.Get<object>(sim, "State"), "Backlight", 30);
            }

            // The reset restores only the selected sim 0 to 256 and 70, and sim 1 keeps the 100
            // and 30 written above.
            ProgramWall.Work(Tuner(typeof(FineTune)), "fineTuneBackgroundWorker_ResetCalibration");
            Assert.Equal(new[] { 256, 100 }, ProgramWall.Sims(m => ProgramWall.Get<int[]>(m, "State.Gain")[0]));
            Assert.Equal(new[] { 70, 30 }, ProgramWall.Sims(m => ProgramWall.Get<int>(m, "State.Backlight")));

            // What the worker's completed handler does next.
            FineTuneModel fineTune = LFDSettingsModel.Current.DisplayMonitor.FineTuneObj;
            // Reloads from the restored monitor, so RGainPrev becomes 256 and Backlight becomes
            // 70.
            fineTune.GetLFDFineTuneDataForResetCalibration();
            Assert.Equal(256, fineTune.RGainPrev);
            Assert.Equal(70, fineTune.Backlight);
        }
    }
}
