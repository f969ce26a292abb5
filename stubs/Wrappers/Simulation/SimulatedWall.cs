// Stand-in for the maker's wrapper libraries: the one internal model of the simulated video wall
// that the workflow, video-wall, monitor-control and firmware stand-ins share. It holds each
// monitor's connection settings, control state and picture state, and computes what the simulated
// sensor reads from a monitor.
using System;
using System.Linq;
using System.Net;
using VideoWallUtilityCLIWrapper;

namespace WrapperSimulation
{
    [Flags]
    internal enum Parts
    {
        Picture = 1,
        Curves = 2,
        Zones = 4,
        All = 7
    }

    /// <summary>The adjustable picture state of one monitor.</summary>
    internal sealed class PictureState
    {
        public int[] Gain, Offset;
        public int Backlight, Brightness, Contrast;
        /// <summary>Grey-level correction per channel: output level (0-255) for each input level; null = none.</summary>
        public double[][] Curve = new double[3][];
        public int ZoneRows, ZoneColumns;
        /// <summary>Per-zone channel multipliers, row-major, three per zone; null = none.</summary>
        public double[] Zone;

        public PictureState(HardwareProfile p)
        {
            Gain = Enumerable.Repeat(p.Gain[2], 3).ToArray();
            Offset = Enumerable.Repeat(p.Offset[2], 3).ToArray();
            Backlight = p.Backlight[2];
            Brightness = p.Brightness[2];
            Contrast = p.Contrast[2];
        }

        public PictureState Clone()
        {
            var copy = (PictureState)MemberwiseClone();
            copy.Gain = (int[])Gain.Clone();
            copy.Offset = (int[])Offset.Clone();
            copy.Curve = (double[][])Curve.Clone();
            return copy;
        }

        public void CopyFrom(PictureState s, Parts parts)
        {
            if ((parts & Parts.Picture) != 0)
            {
                Gain = (int[])s.Gain.Clone();
                Offset = (int[])s.Offset.Clone();
                Backlight = s.Backlight;
                Brightness = s.Brightness;
                Contrast = s.Contrast;
            }
            if ((parts & Parts.Curves) != 0)
            {
                Curve = (double[][])s.Curve.Clone();
            }
            if ((parts & Parts.Zones) != 0)
            {
                ZoneRows = s.ZoneRows;
                ZoneColumns = s.ZoneColumns;
                Zone = s.Zone;
            }
        }

        public double ZoneGain(int channel, double px, double py)
        {
            if (Zone == null)
            {
                return 1;
            }
            int row = Math.Min(ZoneRows - 1, (int)(py * ZoneRows)), column = Math.Min(ZoneColumns - 1, (int)(px * ZoneColumns));
            return Zone[(row * ZoneColumns + column) * 3 + channel];
        }
    }

    /// <summary>Targets and results of the monitor's last runs, as written to an ICC profile.</summary>
    internal sealed class IccRecord
    {
        public int GammaStep;
        public double GammaTarget, GammaResult;
        public double TargetCct, TargetLuminance, ResultCct, ResultLuminance;
        public double TargetX, TargetY, ResultX, ResultY;
    }

    internal sealed class SimMonitor
    {
        public readonly int Index;
        public int? Id;
        public bool Ethernet;
        public IPAddress Ip;
        public string Port;
        public bool Connected, Selected, Verified;
        /// <summary>When the monitor was last selected (SimWall.Selections at that time).</summary>
        public long SelectedAt;
        public bool PowerOn = true, Mute;
        public int PowerOnDelay, Volume = 10, Source = 33, RemoteControl = 1, LastKey = -1;
        public string Firmware;
        public int PatternId, PatternLevel;
        public bool Blank, HdmiBlackLevel, Calibrating, SourceSet, SourceOsd;
        public PictureState State, Previous, Reset;
        public IccRecord Icc = new IccRecord();
        private HardwareProfile stateProfile;

        public SimMonitor(int index)
        {
            Index = index;
            EnsureState();
        }

        public HardwareProfile Profile
        {
            get { return HardwareProfile.For(Id ?? -1); }
        }

        public bool Reachable
        {
            get { return Verified && PowerOn; }
        }

        public string SerialNumber
        {
            get { return string.Format("SIM{0:X2}{1:D5}", Profile.ModelCode, Index + 1); }
        }

        public string FirmwareVersion
        {
            get { return Firmware ?? Profile.Firmware; }
        }

        /// <summary>A monitor that turns out to have another profile starts from that profile's factory state.</summary>
        public void EnsureState()
        {
            if (stateProfile != Profile)
            {
                stateProfile = Profile;
                State = new PictureState(stateProfile);
                Previous = State.Clone();
                Reset = State.Clone();
            }
        }

        /// <summary>Input levels of the displayed pattern; the PC's full-white window when none.</summary>
        public int[] DisplayedLevels()
        {
            switch (PatternId)
            {
                case 3: return new[] { 0, 0, 0 };
                case 5: return new[] { 255, 0, 0 };
                case 6: return new[] { 0, 255, 0 };
                case 7: return new[] { 0, 0, 255 };
                case 13: return new[] { PatternLevel, PatternLevel, PatternLevel };
                default: return new[] { 255, 255, 255 };
            }
        }

        /// <summary>
        /// What the sensor reads from the panel in picture state s for input levels r, g, b at the
        /// relative screen position (px, py): the grey-level correction, the native gamma, gains,
        /// contrast, offsets and brightness give each channel's drive; the panel's shading and the
        /// zone corrections scale it; the primaries mix additively; backlight scales it all, and a
        /// little light leaks through at black.
        /// </summary>
        public Reading Read(PictureState s, int r, int g, int b, double px = 0.5, double py = 0.5)
        {
            HardwareProfile p = Profile;
            var xyz = new double[3];
            if (!PowerOn)
            {
                return new Reading(xyz);
            }
            double peak = p.MaxLuminance * s.Backlight / p.Backlight[1];
            double contrast = HardwareProfile.Factor(s.Contrast, p.Contrast);
            double lift = 0.05 * (s.Brightness - p.Brightness[2]) / (p.Brightness[1] - p.Brightness[0] + 1.0);
            double dx = px - 0.5, dy = py - 0.5, shade = 1 - p.Shading * (dx * dx + dy * dy);
            int[] levels = { r, g, b };
            for (int c = 0; c < 3; c++)
            {
                int level = Math.Max(0, Math.Min(255, levels[c]));
                double v = (s.Curve[c] == null ? level : s.Curve[c][level]) / 255.0;
                double drive = Math.Pow(v, p.Gamma) * HardwareProfile.Factor(s.Gain[c], p.Gain) * contrast + s.Offset[c] / 2550.0 + lift;
                double tint = c == 0 ? 1 + 0.06 * dx : c == 2 ? 1 - 0.06 * dy : 1;
                drive = Math.Max(0, Math.Min(1, drive)) * shade * tint * s.ZoneGain(c, px, py);
                for (int k = 0; k < 3; k++)
                {
                    xyz[k] += drive * p.PrimaryXyz[c][k] * peak;
                }
            }
            for (int k = 0; k < 3; k++)
            {
                xyz[k] += p.WhiteXyz[k] * peak / p.ContrastRatio;
            }
            return new Reading(xyz);
        }
    }

    internal static class SimWall
    {
        public static readonly object Sync = new object();
        public static SimMonitor[] Monitors = new SimMonitor[0];
        public static int Rows, Columns;
        public static bool ShowIds, ShowIdsOnDisplay;
        public static long Selections;
        public static CVideoWallUtility.MonitorUpdatedCallback MonitorUpdated;
        public static CVideoWallUtility.ShowProgressCallback ShowProgress;

        public static SimMonitor Get(int index)
        {
            SimMonitor[] all = Monitors;
            return index >= 0 && index < all.Length ? all[index] : null;
        }

        /// <summary>The monitor addressed by the program, only when it is verified and on.</summary>
        public static SimMonitor Reachable(int index)
        {
            SimMonitor m = Get(index);
            return m != null && m.Reachable ? m : null;
        }

        public static bool SensorAttached
        {
            get { return SensorCode != 0; }
        }

        /// <summary>Device code of the attached (selected) sensor; 0 when there is none.</summary>
        public static int SensorCode
        {
            get { return global::CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().GetCalibDeviceType(); }
        }

        /// <summary>
        /// The monitor the sensor rests on: the one the settings file's [sensor] Id names, else the one
        /// selected last (the program's display monitor).
        /// </summary>
        public static SimMonitor SensorMonitor
        {
            get
            {
                int? id = HardwareProfile.SensorId();
                return id.HasValue ? Monitors.FirstOrDefault(m => m.Id == id)
                    : Monitors.Where(m => m.Selected).OrderBy(m => m.SelectedAt).LastOrDefault();
            }
        }

        /// <summary>Reports the monitor through the registered monitor-update callback.</summary>
        public static void Report(SimMonitor m)
        {
            var callback = MonitorUpdated;
            if (callback != null)
            {
                callback(MonitorData.From(m));
            }
        }
    }
}
