// Stand-in for the maker's wrapper libraries: the fixed hardware facts of each simulated monitor.
//
// Default profile (every monitor, unless the optional settings file says otherwise):
//   ACM panel, model name "SIM-ACM55", model code 0xA0 (160; GetModelCode reports "A0"),
//   model number 60, firmware "SIM-1010" (NAME-number, as the firmware-update list reads it),
//   C4 record: flag true, v1 = 1 (board_type ACM), v2 = 0 (framework), v3 = 2 (mgaSupport),
//   and 4 video sources (the GetC4CmdData return value).
//   R/G/B gains 0-512, the program's ACM manual range (factory 256).
//   Panel: primaries R 0.680/0.320, G 0.265/0.690, B 0.150/0.060, native white 0.3100/0.3300,
//   450 cd/m² at full backlight, native gamma 2.35, contrast ratio 1200:1.
// An ACM monitor is reported with MonitorData.m_IsACM = true, so the program builds its ACM model
// without looking the code up in lfdconfig.xml. A code listed there turns a monitor that reports
// board_type 1 but m_IsACM false into the plain non-ACM model (MonitorFactory.DetermineModel).
//
// Optional settings file SimulatedWall.ini beside this assembly: "[default]" and "[id N]" sections
// (N = monitor ID) of "Field = value" lines naming the fields below; arrays are comma-separated,
// the model code is hexadecimal. Example: [id 3] / Acm = false / C4 = 2,0,3 / ModelName = SIM-LFD46
// Where the sensor rests is the user's hand, which no call of the program tells: an optional
// "[sensor]" section with "Id = N" puts it on the monitor with ID N. It is read at each measurement,
// so it can be set while the program runs, when the program asks to place the sensor. Without it the
// sensor rests on the monitor selected last (the display monitor). For an emulation: select the
// targets, pick the source ID, and set [sensor] Id to the source's ID when the program asks for the
// sensor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WrapperSimulation
{
    internal sealed class HardwareProfile
    {
        public bool Acm = true;
        public string ModelName = "SIM-ACM55";
        public int ModelCode = 0xA0;
        public int ModelNumber = 60;
        public string Firmware = "SIM-1010";
        public bool C4Flag = true;
        public int[] C4 = { 1, 0, 2 };
        public int VideoSources = 4;
        public bool HdmiBlackLevel = true;
        // Ranges: minimum, maximum, factory value.
        public int[] Gain = { 0, 512, 256 };
        public int[] Offset = { -128, 127, 0 };
        public int[] Contrast = { 0, 100, 50 };
        public int[] Brightness = { 0, 100, 50 };
        public int[] Backlight = { 0, 100, 70 };
        public double[] Primaries = { 0.680, 0.320, 0.265, 0.690, 0.150, 0.060 };
        public double[] White = { 0.3100, 0.3300 };
        public double MaxLuminance = 450;
        public double Gamma = 2.35;
        public double ContrastRatio = 1200;
        /// <summary>Luminance fall-off towards the corners (0 = perfectly uniform panel).</summary>
        public double Shading = 0.3;

        /// <summary>XYZ of each primary at full drive, scaled so that full white has Y = 1.</summary>
        public double[][] PrimaryXyz;
        public double[] WhiteXyz;

        private static readonly object sync = new object();
        private static Dictionary<string, Dictionary<string, string>> settings;
        private static readonly Dictionary<int, HardwareProfile> cache = new Dictionary<int, HardwareProfile>();

        /// <summary>The profile of the monitor with this ID (-1 when it has none yet).</summary>
        public static HardwareProfile For(int id)
        {
            lock (sync)
            {
                HardwareProfile profile;
                if (!cache.TryGetValue(id, out profile))
                {
                    settings = settings ?? ReadSettings();
                    profile = new HardwareProfile();
                    profile.Apply("default");
                    profile.Apply("id " + id);
                    profile.Derive();
                    cache[id] = profile;
                }
                return profile;
            }
        }

        /// <summary>The monitor ID in the settings file's [sensor] section, read anew at each call; null without one.</summary>
        public static int? SensorId()
        {
            Dictionary<string, string> section;
            string id;
            return ReadSettings().TryGetValue("sensor", out section) && section.TryGetValue("Id", out id)
                ? int.Parse(id, CultureInfo.InvariantCulture) : (int?)null;
        }

        private void Apply(string section)
        {
            Dictionary<string, string> values;
            if (!settings.TryGetValue(section, out values))
            {
                return;
            }
            foreach (var pair in values)
            {
                FieldInfo field = GetType().GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (field == null || field.IsInitOnly || field.FieldType == typeof(double[][]))
                {
                    continue;
                }
                string[] parts = pair.Value.Split(',').Select(s => s.Trim()).ToArray();
                object value;
                if (field.FieldType == typeof(int[])) value = parts.Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                else if (field.FieldType == typeof(double[])) value = parts.Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                else if (field.Name == "ModelCode") value = Convert.ToInt32(pair.Value, 16);
                else value = Convert.ChangeType(pair.Value, field.FieldType, CultureInfo.InvariantCulture);
                field.SetValue(this, value);
            }
        }

        private void Derive()
        {
            var columns = new double[3][];
            for (int c = 0; c < 3; c++)
            {
                columns[c] = Colour.XyToXyz(Primaries[2 * c], Primaries[2 * c + 1], 1);
            }
            WhiteXyz = Colour.XyToXyz(White[0], White[1], 1);
            double[] s = Colour.Solve(columns[0], columns[1], columns[2], WhiteXyz);
            PrimaryXyz = columns.Select((col, c) => col.Select(v => v * s[c]).ToArray()).ToArray();
        }

        private static Dictionary<string, Dictionary<string, string>> ReadSettings()
        {
            var result = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            string path = Path.Combine(Path.GetDirectoryName(typeof(HardwareProfile).Assembly.Location), "SimulatedWall.ini");
            if (!File.Exists(path))
            {
                return result;
            }
            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal))
                {
                    string name = string.Join(" ", line.Trim('[', ']').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    if (!result.TryGetValue(name, out section))
                    {
                        result[name] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    }
                }
                else if (section != null && line.Contains("=") && !line.StartsWith("#", StringComparison.Ordinal))
                {
                    int at = line.IndexOf('=');
                    section[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
                }
            }
            return result;
        }

        /// <summary>Gain, contrast and similar controls as a multiplier (1 at the factory value).</summary>
        public static double Factor(int value, int[] range)
        {
            return Math.Max(0, (value - range[0] + 1.0) / (range[2] - range[0] + 1.0));
        }

        /// <summary>The control value that gives the multiplier, within the range.</summary>
        public static int Value(double factor, int[] range)
        {
            int value = (int)Math.Round(factor * (range[2] - range[0] + 1.0) + range[0] - 1);
            return Math.Max(range[0], Math.Min(range[1], value));
        }
    }
}
