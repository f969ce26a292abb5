// Stand-in for the maker's calibration-workflow library. It works on the simulated wall: verifies
// and numbers the monitors, keeps each monitor's picture state (gains, offsets, backlight,
// brightness, contrast, pattern, correction curves, uniformity zones), measures it with the
// simulated sensor, fine-tunes and resets it, converts colour temperatures and writes and reads
// its own plain-text ICC profile format. The calibration runs are in WorkflowCLIWrapper.Runs.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using WrapperSimulation;

namespace ACMWorkflowCLIWrapper
{
    public partial class WorkflowCLIWrapper
    {
        public delegate void CloseMeasureWindow();
        public delegate void MeasureWindowWithColor(int r, int g, int b);
        public delegate void ShowCalibrationMessage(int nVideoWallIndex, int nDlgType, int nMessageType, ref bool bResult);
        public delegate void UpdateCalibrationProgress(int nTime, int nPercentage, int nStep);
        public delegate void ShowLocalUniformityStatus(int rows, int columns, int nVideoWallIndex);
        public delegate void ChangeColor(int row, int column, byte r, byte g, byte b);
        public delegate void PlaceCalibrator(int row, int column);
        public delegate void EndLocalUniformityProgressStatus();

        public event CloseMeasureWindow OnCloseMeasureWindow;
        public event MeasureWindowWithColor OnMeasureWindowWithColor;
        public event ShowCalibrationMessage OnShowCalibrationMessage;
        public event UpdateCalibrationProgress OnUpdateCalibrationProgress;
        public event ShowLocalUniformityStatus OnShowLocalUniformityDialog;
        public event ChangeColor OnChangeColor;
        public event PlaceCalibrator OnPlaceCalibrator;
        public event EndLocalUniformityProgressStatus OnCloseUniformityDialog;

        private const string IccHeader = "SIMULATED-WALL ICC PROFILE 1";
        private static readonly object sync = new object();
        private static WorkflowCLIWrapper instance;

        private volatile bool cancelPressed, enterPressed, calibratorDisconnected;
        private volatile int targetAnswer;
        private int messageTarget, messagePanelMax, messageColourTemp;
        private double measuredX, measuredY, measuredLuminance = -1;
        private int measuredTemp = -1;

        private WorkflowCLIWrapper()
        {
        }

        public static WorkflowCLIWrapper GetInstance()
        {
            lock (sync)
            {
                return instance ?? (instance = new WorkflowCLIWrapper());
            }
        }

        public static void DeleteInstance()
        {
            lock (sync)
            {
                instance = null;
            }
        }

        #region Connection / monitor state

        public void VerifyAll()
        {
            Verify(false);
        }

        public void VerifySelected()
        {
            Verify(true);
        }

        /// <summary>
        /// A monitor with an ID and a COM port (RS232) or a non-zero IP (RJ45) becomes verified;
        /// each one is reported with seven progress steps and the monitor-update callback.
        /// </summary>
        private void Verify(bool selectedOnly)
        {
            foreach (SimMonitor m in SimWall.Monitors.Where(x => !selectedOnly || x.Selected).ToList())
            {
                if (cancelPressed)
                {
                    break;
                }
                for (int step = 1; step <= 7; step++)
                {
                    Progress(step * 100 / 7, 1);
                }
                m.Verified = m.Id.HasValue && (m.Ethernet ? m.Ip != null && m.Ip.GetAddressBytes().Any(b => b != 0) : !string.IsNullOrEmpty(m.Port));
                if (m.Verified)
                {
                    m.EnsureState();
                }
                SimWall.Report(m);
            }
        }

        public void AutoSetID(int firstId, int monitorCount, string portOrIp, int isRJ45)
        {
            IPAddress ip;
            IPAddress.TryParse(portOrIp ?? string.Empty, out ip);
            foreach (SimMonitor m in SimWall.Monitors.Take(monitorCount))
            {
                m.Id = firstId + m.Index;
                m.Ethernet = isRJ45 == 1;
                if (m.Ethernet)
                {
                    m.Ip = ip;
                }
                else
                {
                    m.Port = portOrIp;
                }
            }
        }

        public void ShowIDPopup(bool show, bool showDisplay)
        {
            SimWall.ShowIds = show;
            SimWall.ShowIdsOnDisplay = showDisplay;
        }

        public bool GetStatusMonitorConnected(int videoWallIndex)
        {
            return SimWall.Reachable(videoWallIndex) != null;
        }

        public bool GetIsMonitorCM5(int videoWallIndex)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            return m != null && m.Profile.Acm;
        }

        public void SetVideoWallStatus(int videoWallIndex)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            if (m != null) m.Calibrating = true;
        }

        public void SetSource(int videoWallIndex)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            if (m != null) m.SourceSet = true;
        }

        /// <summary>Sets the source OSD; 1 when that changed it (to restore later), 0 when it was already so.</summary>
        public int SourceOSDStatusChange(bool on, int videoWallIndex)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            if (m == null || m.SourceOsd == on)
            {
                return 0;
            }
            m.SourceOsd = on;
            return 1;
        }

        public bool IsHDMIBlackLevelSupport(int videoWallIndex)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            return m != null && m.Verified && m.Profile.HdmiBlackLevel;
        }

        #endregion

        #region Run-control flags

        public void SetCancelPressed(bool pressed)
        {
            cancelPressed = pressed;
        }

        public bool GetCancelPressed()
        {
            return cancelPressed;
        }

        public void SetEnterPressed(bool pressed)
        {
            enterPressed = pressed;
        }

        public void SetCalibratorDisconnected(bool disconnected)
        {
            calibratorDisconnected = disconnected;
        }

        /// <summary>2 = go on above the panel's maximum, 3 = stop.</summary>
        public void SetIsTargetLumMoreThanPannelLumYesPressed(int answer)
        {
            targetAnswer = answer;
        }

        public void GetTargetMoreThanPanelMaxValue(ref int targetLuminance, ref int panelMaxLuminance, ref int colorTemperature)
        {
            targetLuminance = messageTarget;
            panelMaxLuminance = messagePanelMax;
            colorTemperature = messageColourTemp;
        }

        #endregion

        #region Measurement

        /// <summary>
        /// Reads, with the sensor of this device code, what the monitor the sensor rests on (the one
        /// [sensor] Id names, else the one selected last) displays: its internal pattern, or the PC's
        /// white window.
        /// </summary>
        public void MeasureMonitor(int calibrator, int displayMode, bool flag)
        {
            SimMonitor m = SimWall.SensorMonitor;
            if (m == null || !m.Reachable || calibratorDisconnected || !SimWall.SensorAttached || calibrator != SimWall.SensorCode)
            {
                measuredX = measuredY = 0;
                measuredLuminance = measuredTemp = -1;
                return;
            }
            int[] levels = m.DisplayedLevels();
            Reading reading = m.Read(m.State, levels[0], levels[1], levels[2]);
            measuredX = double.IsNaN(reading.x) ? 0 : reading.x;
            measuredY = double.IsNaN(reading.y) ? 0 : reading.y;
            measuredLuminance = reading.Luminance;
            measuredTemp = double.IsNaN(reading.Cct) ? -1 : (int)Math.Round(reading.Cct);
        }

        public int GetTemp()
        {
            return measuredTemp;
        }

        public double GetLuminance()
        {
            return measuredLuminance;
        }

        public double GetX()
        {
            return measuredX;
        }

        public double GetY()
        {
            return measuredY;
        }

        #endregion

        #region Fine tune

        /// <summary>
        /// Channel 0-2 R/G/B gain, 3 backlight, 4 contrast, 5 brightness, 6-8 R/G/B offset. A gain
        /// is kept within the panel's gain range; result is the value kept.
        /// </summary>
        public void HandleFineTuneSliders(bool flag, int channel, int value, ref int result, bool applyAll, bool seriesFlag)
        {
            foreach (SimMonitor m in SimWall.Monitors.Where(x => x.Selected && x.Verified))
            {
                PictureState s = m.State;
                int[] range = m.Profile.Gain;
                int kept = value;
                if (channel >= 0 && channel <= 2) s.Gain[channel] = kept = Math.Max(range[0], Math.Min(range[1], value));
                else if (channel == 3) s.Backlight = value;
                else if (channel == 4) s.Contrast = value;
                else if (channel == 5) s.Brightness = value;
                else if (channel >= 6 && channel <= 8) s.Offset[channel - 6] = value;
                else continue;
                result = kept;
            }
        }

        /// <summary>Also keeps the values read as the "previous" copy for undo.</summary>
        public void GetManualCalibrationDataNUC(FineTuneData data, int videoWallIndex)
        {
            GetManualCalibrationDataNonNUC(data, videoWallIndex);
        }

        public void GetManualCalibrationDataNonNUC(FineTuneData data, int videoWallIndex)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            if (m != null && m.Verified)
            {
                m.Previous = m.State.Clone();
                Fill(data, m.State);
            }
        }

        public void GetPreviousManualCalibrationData(FineTuneData data, int videoWallIndex)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            if (m != null && m.Verified) Fill(data, m.Previous);
        }

        public bool GetResetCalibrationDataNUC(FineTuneData data, int videoWallIndex)
        {
            return GetResetCalibrationDataNonNUC(data, videoWallIndex);
        }

        public bool GetResetCalibrationDataNonNUC(FineTuneData data, int videoWallIndex)
        {
            SimMonitor m = SimWall.Reachable(videoWallIndex);
            if (m != null) Fill(data, m.Reset);
            return m != null;
        }

        public void RemoveAdjustmentManualCalibrationDataNUC(int videoWallIndex, bool applyAll)
        {
            RestorePrevious(videoWallIndex, false);
        }

        public void RemoveAdjustmentManualCalibrationDataNonNUC(int videoWallIndex, bool applyAll)
        {
            RestorePrevious(videoWallIndex, false);
        }

        public void RemoveAdjustmentRGBOffsetDataNUC(int videoWallIndex)
        {
            RestorePrevious(videoWallIndex, true);
        }

        public void RemoveAdjustmentRGBOffsetDataNonNUC(int videoWallIndex)
        {
            RestorePrevious(videoWallIndex, true);
        }

        public void ResetCalibrationCM5(int videoWallIndex, bool applyAll)
        {
            Restore(videoWallIndex, Parts.Picture | Parts.Curves);
        }

        public void ResetCalibrationNonCM5(int videoWallIndex, bool applyAll)
        {
            Restore(videoWallIndex, Parts.Picture | Parts.Curves);
        }

        public void UniformityResetOperation(int videoWallIndex)
        {
            Restore(videoWallIndex, Parts.Zones);
        }

        private static void Restore(int videoWallIndex, Parts parts)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            if (m != null) m.State.CopyFrom(m.Reset, parts);
        }

        private static void RestorePrevious(int videoWallIndex, bool offsets)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            if (m == null)
            {
                return;
            }
            PictureState s = m.State, p = m.Previous;
            if (offsets)
            {
                s.Offset = (int[])p.Offset.Clone();
            }
            else
            {
                s.Gain = (int[])p.Gain.Clone();
                s.Backlight = p.Backlight;
                s.Contrast = p.Contrast;
                s.Brightness = p.Brightness;
            }
        }

        /// <summary>Gains as kept; the rest as raw bytes, as the monitor reports them (a negative value wraps to 128-255).</summary>
        private static void Fill(FineTuneData data, PictureState s)
        {
            data.rGain = s.Gain[0];
            data.gGain = s.Gain[1];
            data.bGain = s.Gain[2];
            data.rOffset = (byte)s.Offset[0];
            data.gOffset = (byte)s.Offset[1];
            data.bOffset = (byte)s.Offset[2];
            data.Contrast = (byte)s.Contrast;
            data.Brightness = (byte)s.Brightness;
            data.Backlight = (byte)s.Backlight;
        }

        #endregion

        #region Patterns, colour maths, ICC

        /// <summary>3 black, 4 white, 5 red, 6 green, 7 blue, 13 grey at rgbValue; blank clears it.</summary>
        public void DrawInternalPattern(int videoWallIndex, int patternId, bool blank, int rgbValue)
        {
            SimMonitor m = SimWall.Get(videoWallIndex);
            if (m == null)
            {
                return;
            }
            m.Blank = blank;
            m.PatternId = blank ? 0 : patternId;
            m.PatternLevel = rgbValue;
        }

        public void CT2XY(double colourTemperature, ref double x, ref double y)
        {
            Colour.CctToXy(colourTemperature, out x, out y);
        }

        public void XY2CT(double x, double y, ref double colourTemperature)
        {
            colourTemperature = Colour.XyToCct(x, y);
        }

        /// <summary>Writes the targets and results of the last calibrated monitor (else the selected one).</summary>
        public void CreateICCProfile(string fileName)
        {
            SimMonitor m = lastCalibrated ?? SimWall.Monitors.FirstOrDefault(x => x.Selected && x.Verified);
            if (m == null)
            {
                return;
            }
            IccRecord r = m.Icc;
            var c = CultureInfo.InvariantCulture;
            File.WriteAllLines(fileName, new[]
            {
                IccHeader,
                "GammaStep=" + r.GammaStep.ToString(c),
                "GammaTarget=" + r.GammaTarget.ToString("0.00", c),
                "GammaResult=" + r.GammaResult.ToString("0.00", c),
                "TargetCct=" + Math.Round(r.TargetCct).ToString(c),
                "TargetLuminance=" + Math.Round(r.TargetLuminance).ToString(c),
                "ResultCct=" + Math.Round(r.ResultCct).ToString(c),
                "ResultLuminance=" + Math.Round(r.ResultLuminance).ToString(c),
                "TargetWhite=" + r.TargetX.ToString("0.0000", c) + "," + r.TargetY.ToString("0.0000", c),
                "ResultWhite=" + r.ResultX.ToString("0.0000", c) + "," + r.ResultY.ToString("0.0000", c)
            });
        }

        /// <summary>Reads a profile written by CreateICCProfile; false for any other file.</summary>
        public bool ReadICCProfile(string fileName, ref int tgtGammaStep, ref double tgtGammaValue, ref int targetColorTemp, ref int targetLuminance, ref double resGammaValue, ref int resultColorTemp, ref int resultLuminance, ref double targetWx, ref double targetWy, ref double resultWx, ref double resultWy)
        {
            try
            {
                string[] lines = File.ReadAllLines(fileName);
                if (lines.Length == 0 || lines[0] != IccHeader)
                {
                    return false;
                }
                Dictionary<string, double[]> v = lines.Skip(1).Where(l => l.Contains("=")).ToDictionary(
                    l => l.Substring(0, l.IndexOf('=')),
                    l => l.Substring(l.IndexOf('=') + 1).Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray());
                tgtGammaStep = (int)v["GammaStep"][0];
                tgtGammaValue = v["GammaTarget"][0];
                resGammaValue = v["GammaResult"][0];
                targetColorTemp = (int)v["TargetCct"][0];
                targetLuminance = (int)v["TargetLuminance"][0];
                resultColorTemp = (int)v["ResultCct"][0];
                resultLuminance = (int)v["ResultLuminance"][0];
                targetWx = v["TargetWhite"][0];
                targetWy = v["TargetWhite"][1];
                resultWx = v["ResultWhite"][0];
                resultWy = v["ResultWhite"][1];
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
