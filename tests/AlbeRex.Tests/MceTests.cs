using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveTra.MCE;
using DorveTra.MCE.DataModel;
using DorveTra.ViewModel.Monitors;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Below the MCE window: Write's worker on the window made without its constructor (its XAML cannot
    /// load), and Save and Open, whose buttons hand the grid rows to SaveFile.Write and take them back from
    /// SaveFile.Read (an internal class, called here by reflection with the list overloads the buttons use).
    /// </summary>
    [Collection("Program statics")]
    public class MceTests
    {
        private static bool SaveFile(string name, object[] arguments)
        {
            MethodInfo method = typeof(MainData).Assembly.GetType("DorveTra.MCE.SaveFile").GetMethods().Single(m =>
            {
                ParameterInfo[] p = m.GetParameters();
                if (m.Name != name || p.Length != 2) return false;
                System.Type list = p[1].ParameterType.IsByRef ? p[1].ParameterType.GetElementType() : p[1].ParameterType;
                return list.IsGenericType && list.GetGenericTypeDefinition() == typeof(List<>);
            });
            return (bool)method.MakeGenericMethod(typeof(MainData)).Invoke(null, arguments);
        }

        /// <summary>Write hands the grid rows to its worker, which writes each ticked row to the monitor of its ID.</summary>
        [Fact]
        public void WriteSendsTheTickedRowsGainsAndBacklightToTheirMonitors()
        {
            ACMMonitorInfoModel[] wall = ProgramWall.Build(2);
            MceMainV window = ProgramWall.New<MceMainV>();
            ProgramWall.Set(window, "bgwWrite", new BackgroundWorker { WorkerReportsProgress = true });
            ProgramWall.Work(window, "bgwWriteGain_DoWork", new List<MainData>
            {
                new MainData(2) { R_Gain = 400, G_Gain = 400, B_Gain = 400, Backlight = 40, Use = false },
                new MainData(1) { R_Gain = 300, G_Gain = 250, B_Gain = 200, Backlight = 50 }
            });

            Assert.Equal(new[] { "300 250 200 50 False", "256 256 256 70 False" }, ProgramWall.Sims(m =>
                string.Join(" ", ProgramWall.Get<int[]>(m, "State.Gain")) + " " + ProgramWall.Get<int>(m, "State.Backlight") + " " + ProgramWall.Get<bool>(m, "Selected")));
            Assert.Equal(300u, wall[0].FineTuneObj.RGain);

            // A grid opened from a file may lack a monitor's row: that monitor is left as it is.
            ProgramWall.Work(window, "bgwWriteGain_DoWork", new List<MainData> { new MainData(2) { R_Gain = 100, G_Gain = 120, B_Gain = 140, Backlight = 30 } });
            Assert.Equal(new[] { "300 250 200 50", "100 120 140 30" }, ProgramWall.Sims(m =>
                string.Join(" ", ProgramWall.Get<int[]>(m, "State.Gain")) + " " + ProgramWall.Get<int>(m, "State.Backlight")));
        }

        [Fact]
        public void GainTableSavedIsOpenedWithTheSameRows()
        {
            string file = Path.GetTempFileName();
            try
            {
                List<MainData> grid = new List<MainData>
                {
                    new MainData(1) { R_Gain = 300, G_Gain = 512, B_Gain = 0, Backlight = 80, RefSet = true },
                    new MainData(2) { R_Gain = 511, G_Gain = 256, B_Gain = 17, Backlight = 100, Use = false }
                };
                Assert.True(SaveFile("Write", new object[] { file, grid }));

                object[] open = { file, new List<MainData>() };
                Assert.True(SaveFile("Read", open));
                List<MainData> rows = (List<MainData>)open[1];
                Assert.Equal(new[] { "1 True True 300 512 0 80", "2 False False 511 256 17 100" },
                    rows.Select(r => string.Join(" ", r.Id, r.Use, r.RefSet, r.R_Gain, r.G_Gain, r.B_Gain, r.Backlight)));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
