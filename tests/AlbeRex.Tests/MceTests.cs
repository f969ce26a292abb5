using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveTra.MCE.DataModel;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Job 31, Save and Open: the MCE window's buttons hand the grid rows to SaveFile.Write and take them back
    /// from SaveFile.Read (an internal class, called here by reflection with the list overloads the buttons use).
    /// The window and its gain write to the monitors need LFDSettingsModel.Current, which does not construct under Mono.
    /// </summary>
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
