/*
 * Tests the Monitor Settings paths that send commands to the wall: internal pattern, power,
 * source, volume, mute and IR lock, remote keys and uniformity reset. Each test first calls
 * ProgramWall.Build, which replaces both LFDSettingsModel.Current and the simulated monitors. It
 * then runs the tab's worker or command and reads every simulated monitor back through
 * ProgramWall.Sims. Most tests check the selected monitors first, then switch the selection to All
 * and check again. The shared collection keeps these tests from running in parallel with other
 * classes that touch the same statics.
 */
using System.Collections.Generic;
using DorveTra.Common;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using Xunit;
using MDC = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper;

namespace AlbeRex.Tests
{
    /// <summary>
    /// The internal patterns and the Monitor Settings dialog. The tabs' workers run on
    /// controls made without their constructors (their XAML cannot load); where a tab's own code
    /// starts by reading its WPF controls, the test makes its wrapper call and checks the program's
    /// part around it.
    /// </summary>
    [Collection("Program statics")]
    public class MonitorSettingsTests
    {
        /// <summary>
        /// Reads LFDSettingsModel.Current on every use, so it always follows the model installed by
        /// the latest Build.
        /// </summary>
        private static LFDSettingsModel Settings
        {
            get { return LFDSettingsModel.Current; }
        }

        [Fact]
        public void InternalPatternGoesToTheSelectedThenToAllConnectedAcmMonitors()
        {
            ProgramWall.Build(3, 0);
            // This monitor is the non-ACM one, so it stays at 0 even in the All case.
            ProgramWall.Set(Settings.MonitorCollection[2], "_monitorType", MonitorTypeEnum.NonACM);
            // Both apply-time values are statics on InternalPatternView, so the finally block puts
            // them back and later callers of ShowPattern don't inherit them.
            try
            {
                // What Apply keeps from the dialog for ShowPattern.
                typeof(InternalPatternView).GetField("patternSelectionWhenApplied", ProgramWall.Any).SetValue(null, INTERNALPATTERNS.GRAY128_PATTERN);
                InternalPatternView.ShowPattern();
                // With only index 0 selected and the All flag still false, the pattern reaches the
                // first simulated monitor alone.
                Assert.Equal(new[] { 13, 0, 0 }, ProgramWall.Sims(m => ProgramWall.Get<int>(m, "PatternId")));
                Assert.Equal(128, ProgramWall.Get<int>(ProgramWall.Sim(0), "PatternLevel"));

                typeof(InternalPatternView).GetField("patternSelectionWhenApplied", ProgramWall.Any).SetValue(null, INTERNALPATTERNS.RED_PATTERN);
                typeof(InternalPatternView).GetField("monitorAllSelectionWhenApplied", ProgramWall.Any).SetValue(null, true);
                // With the All flag set, both ACM monitors get the new pattern, but the non-ACM
                // third does not.
                InternalPatternView.ShowPattern();
                Assert.Equal(new[] { 5, 5, 0 }, ProgramWall.Sims(m => ProgramWall.Get<int>(m, "PatternId")));
            }
            finally
            {
                typeof(InternalPatternView).GetField("patternSelectionWhenApplied", ProgramWall.Any).SetValue(null, INTERNALPATTERNS.NONE_PATTERN);
                typeof(InternalPatternView).GetField("monitorAllSelectionWhenApplied", ProgramWall.Any).SetValue(null, false);
            }
        }

        [Fact]
        public void PowerGoesToTheSelectedThenToAllMonitorsAndTheModelsFollow()
        {
            ProgramWall.Build(2, 0);
            var tab = ProgramWall.New<PowerTab>();
            // The worker takes a list holding the on-delay and then the mode; before PowerApplyTo
            // is changed, only the selected first monitor is switched off and given the delay.
            ProgramWall.Work(tab, "powerBackgroundworker_DoWork", new List<object> { 5, PowerMode.Off });
            Assert.Equal(new[] { false, true }, ProgramWall.Sims(m => ProgramWall.Get<bool>(m, "PowerOn")));
            Assert.Equal(5, ProgramWall.Get<int>(ProgramWall.Sim(0), "PowerOnDelay"));

            Settings.PowerApplyTo = MonitorsSelection.All;
            ProgramWall.Work(tab, "powerBackgroundworker_DoWork", new List<object> { 0, PowerMode.On });
            Assert.Equal(new[] { true, true }, ProgramWall.Sims(m => ProgramWall.Get<bool>(m, "PowerOn")));
            // Besides the simulated monitors, each program model's PowerMode is updated too.
            Assert.All(Settings.MonitorCollection, m => Assert.Equal(PowerMode.On, m.PowerMode));
        }

        [Fact]
        public void SourceVolumeMuteAndIrLockReachTheSelectedMonitorAndAreReadBackWhenMonitorSettingsOpens()
        {
            ProgramWall.Build(2, 0);
            // The calls the Source, Volume and IR Control tabs make for the selected monitors, with
            // the monitor-settings callback they set around them.
            Settings.ConnectionObj.SetCallbackForMonitorSettings();
            MDC.GetInstance().ChangeSource(false, (int)VideoInputs.DisplayPort1);
            MDC.GetInstance().ChangeVolume(false, 30);
            MDC.GetInstance().MuteVolume(false, true);
            MDC.GetInstance().EnableRemoteControl(false, 0);
            Settings.ConnectionObj.ResetCallback();

            // This is made without its constructor; its read-back worker copies each monitor's
            // current source, volume, mute and IR state into the models.
            ProgramWall.Work(ProgramWall.New<MonitorSettings>(), "GetComponentData_DoWork");
            MonitorInfoModel chosen = Settings.MonitorCollection[0], other = Settings.MonitorCollection[1];
            Assert.Equal(new object[] { VideoInputs.DisplayPort1, 30, true, IRControlState.Inactive }, new object[] { chosen.Source, chosen.Volume, chosen.IsMute, chosen.IRControl });
            // The second monitor keeps the simulated values it started with, which shows the
            // earlier calls reached only the selected one.
            Assert.Equal(new object[] { VideoInputs.HDMI1, 10, false, IRControlState.Active }, new object[] { other.Source, other.Volume, other.IsMute, other.IRControl });
        }

        [Fact]
        public void RemoteKeysGoToTheSelectedThenToAllMonitors()
        {
            // Index 1 is selected, so the first monitor's LastKey stays at -1 after the
            // single-monitor key.
            ProgramWall.Build(2, 1);
            var remote = new RemoteCtrlViewModel();
            remote.OnDownKeyButtonClick.Execute(null);
            Assert.Equal(new[] { -1, 7 }, ProgramWall.Sims(m => ProgramWall.Get<int>(m, "LastKey")));

            remote.RemoteButtonMonSel = MonitorsSelection.All;
            remote.OnInfoKeyButtonClick.Execute(null);
            Assert.Equal(new[] { 8, 8 }, ProgramWall.Sims(m => ProgramWall.Get<int>(m, "LastKey")));
        }

        [Fact]
        public void UniformityResetClearsTheTickedThenAllAcmMonitors()
        {
            // Monitors 0 and 1 are ticked, and the fourth is then made non-ACM.
            ProgramWall.Build(4, 0, 1);
            ProgramWall.Set(Settings.MonitorCollection[3], "_monitorType", MonitorTypeEnum.NonACM);
            // Every simulated monitor gets a non-null Zone array, so a reset shows up as null.
            foreach (object sim in ProgramWall.Sims(m => m))
            {
                ProgramWall.Set(ProgramWall.Get<object>(sim, "State"), "Zone", new double[27]);
            }

            var reset = new ResetUniformityView();
            ProgramWall.Work(reset, "ResetUniformityBackgroundWorker_DoWork");
            Assert.Equal(new[] { true, true, false, false }, ProgramWall.Sims(m => ProgramWall.Get<double[]>(m, "State.Zone") == null));

            reset.ResetUnifBtnMonSel = MonitorsSelection.All;
            ProgramWall.Work(reset, "ResetUniformityBackgroundWorker_DoWork");
            // Switching to All reaches the third monitor, while the non-ACM fourth keeps its zone
            // data.
            Assert.Equal(new[] { true, true, true, false }, ProgramWall.Sims(m => ProgramWall.Get<double[]>(m, "State.Zone") == null));
        }
    }
}
