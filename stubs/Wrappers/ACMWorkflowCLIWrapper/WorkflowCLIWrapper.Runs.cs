// Stand-in for the maker's calibration-workflow library: the calibration runs on the simulated
// wall. Each run measures the simulated monitor with the simulated sensor, moves its picture state
// towards the targets (gains and backlight, correction curves, uniformity zones), measures again
// and hands back what it measured. Progress, messages and sensor-placement requests are raised on
// the calling thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using WrapperSimulation;

namespace ACMWorkflowCLIWrapper
{
    public partial class WorkflowCLIWrapper
    {
        private enum RunKind
        {
            AutoCalibration,
            AutoCalibrationNuc,
            GreyScaleMars,
            Mga,
            Gamma,
            Dicom,
            Uniformity
        }

        private sealed class Backup
        {
            public SimMonitor Monitor;
            public PictureState State;
            public Parts Parts;
        }

        /// <summary>Ends a run early: cancelled, sensor gone, or a question left unanswered.</summary>
        private sealed class RunStopped : Exception
        {
        }

        /// <summary>How long a run waits for the user (Enter, or the answer to a question).</summary>
        private static readonly TimeSpan AnswerLimit = TimeSpan.FromMinutes(10);
        /// <summary>How long an automatic uniformity run gives the user to move the sensor.</summary>
        private static readonly TimeSpan AutoProceed = TimeSpan.FromSeconds(3);
        private readonly Dictionary<RunKind, Backup> backups = new Dictionary<RunKind, Backup>();
        private SimMonitor lastCalibrated;
        private bool measureWindow, inRun;

        #region Calibration runs

        /// <summary>Non-ACM white balance; the caller seeds resX/resY with its target chromaticity.</summary>
        public bool RunAutoCalibration(int monitorIndex, int calibrator, double luminance, double maxLuminance, double colourTemp, ref double resColourTemp, ref double resLuminance, ref double resMaxLuminance, bool applyAll, ref double resX, ref double resY, bool hdmiBlackLevel)
        {
            double[] target = Target(resX, resY, colourTemp);
            Reading white = null;
            double max = 0;
            bool ok = Execute(RunKind.AutoCalibration, monitorIndex, calibrator, Parts.Picture, true, m =>
            {
                m.HdmiBlackLevel = hdmiBlackLevel;
                max = BalanceWhite(m, target, luminance, colourTemp);
                white = Finish(m, target, colourTemp, luminance);
            });
            if (ok)
            {
                resColourTemp = white.Cct;
                resLuminance = white.Luminance;
                resMaxLuminance = max;
                resX = white.x;
                resY = white.y;
            }
            return ok;
        }

        public bool RunAutoCalibrationNuc(int monitorIndex, int calibrator, double luminance, double maxLuminance, double colourTemp, double x, double y, double rGamma, double bGamma, double gGamma, bool applyAll, ref double resColourTemp, ref double resLuminance, ref double resMaxLuminance, ref double resX, ref double resY, bool hdmiBlackLevel)
        {
            double[] target = Target(x, y, colourTemp);
            Reading white = null;
            double max = 0;
            bool ok = Execute(RunKind.AutoCalibrationNuc, monitorIndex, calibrator, Parts.Picture | Parts.Curves, false, m =>
            {
                m.HdmiBlackLevel = hdmiBlackLevel;
                max = BalanceWhite(m, target, luminance, colourTemp);
                FitChannelGammas(m, rGamma, gGamma, bGamma);
                white = Finish(m, target, colourTemp, luminance);
            });
            if (ok)
            {
                resColourTemp = white.Cct;
                resLuminance = white.Luminance;
                resMaxLuminance = max;
                resX = white.x;
                resY = white.y;
            }
            return ok;
        }

        /// <summary>White balance, then each channel is made to follow gamma 2.2 so greys keep the white's colour.</summary>
        public bool RunGreyScaleLinearityMARS(int monitorIndex, int calibrator, double luminance, double maxLuminance, double colourTemp, bool applyAll, ref double resColourTemp, ref double resLuminance, ref double resMaxLuminance)
        {
            double[] target = Target(0, 0, colourTemp);
            Reading white = null;
            double max = 0;
            bool ok = Execute(RunKind.GreyScaleMars, monitorIndex, calibrator, Parts.Picture | Parts.Curves, true, m =>
            {
                max = BalanceWhite(m, target, luminance, colourTemp);
                FitChannelGammas(m, 2.2, 2.2, 2.2);
                white = Finish(m, target, colourTemp, luminance);
            });
            if (ok)
            {
                resColourTemp = white.Cct;
                resLuminance = white.Luminance;
                resMaxLuminance = max;
            }
            return ok;
        }

        /// <summary>Zero targets keep the monitor's own white and luminance; a zero gamma is 2.2.</summary>
        public bool RunMGACalibration(int monitorIndex, int calibrator, double luminance, double colourTemp, double x, double y, double rGamma, double bGamma, double gGamma, bool applyAll, bool hdmiBlackLevel)
        {
            double[] target = Target(x, y, colourTemp);
            return Execute(RunKind.Mga, monitorIndex, calibrator, Parts.Picture | Parts.Curves, false, m =>
            {
                m.HdmiBlackLevel = hdmiBlackLevel;
                if (double.IsNaN(target[0]) && luminance <= 0)
                {
                    Reading own = Measure(m, m.State, 255, 255, 255);
                    target = new[] { own.x, own.y };
                }
                else
                {
                    BalanceWhite(m, target, luminance, colourTemp);
                }
                FitChannelGammas(m, rGamma > 0 ? rGamma : 2.2, gGamma > 0 ? gGamma : 2.2, bGamma > 0 ? bGamma : 2.2);
                Finish(m, target, colourTemp, luminance);
            });
        }

        /// <summary>
        /// Fits the grey curve to rgbGamma at the given number of steps (after a white balance in
        /// the fast mode or with custom targets), then measures all 256 grey levels.
        /// </summary>
        public bool RunGammaCorrectionCM5Calibration(int monitorIndex, int steps, bool runVerification, double rgbGamma, ColourEyeType calibrator, bool useCustomValues, double luminance, double colourTemp, double x, double y, bool applyAll, List<double> luminanceTarget, List<double> luminanceResult, List<double> colourTemperatureResult, ref double averageGamma, ref double maximumDelta, bool isFastAlgo, ref double autoResultx, ref double autoResulty, ref double autoResultCT, ref double autoResultY, ref double resultantMaxLuminance, ref bool wbCalibFastAlgoResult)
        {
            double[] target = Target(x, y, colourTemp), wanted = new double[256], got = new double[256], cct = new double[256];
            double gamma = 0, delta = 0, max = 0;
            Reading white = null;
            bool ok = Execute(RunKind.Gamma, monitorIndex, (int)calibrator, Parts.Picture | Parts.Curves, false, m =>
            {
                if (isFastAlgo || useCustomValues)
                {
                    max = BalanceWhite(m, target, luminance, colourTemp);
                }
                Progress(65, 2);
                FitCurve(m, steps, -1, u => Math.Pow(u, rgbGamma));
                Progress(70, 3);
                PictureState s = m.State;
                Reading black = Measure(m, s, 0, 0, 0), full = Measure(m, s, 255, 255, 255);
                double lo = black.Luminance, hi = full.Luminance, sum = 0;
                int count = 0;
                for (int level = 0; level < 256; level++)
                {
                    Reading r = Measure(m, s, level, level, level);
                    double u = level / 255.0;
                    wanted[level] = lo + (hi - lo) * Math.Pow(u, rgbGamma);
                    got[level] = r.Luminance;
                    cct[level] = r.Cct;
                    if (level >= 16 && level <= 239)
                    {
                        sum += Math.Log((r.Luminance - lo) / (hi - lo)) / Math.Log(u);
                        count++;
                    }
                    if (level >= 16)
                    {
                        delta = Math.Max(delta, Colour.DeltaE(r.Xyz, Colour.XyToXyz(full.x, full.y, wanted[level]), full.Xyz, 1));
                    }
                }
                gamma = sum / count;
                m.Icc.GammaStep = steps;
                m.Icc.GammaTarget = rgbGamma;
                m.Icc.GammaResult = gamma;
                if (isFastAlgo || useCustomValues)
                {
                    white = Finish(m, target, colourTemp, luminance);
                }
                Progress(100, 4);
            });
            Fill(luminanceTarget, wanted);
            Fill(luminanceResult, got);
            Fill(colourTemperatureResult, cct);
            if (ok)
            {
                averageGamma = gamma;
                maximumDelta = delta;
                if (isFastAlgo)
                {
                    // The fast run also balanced white: its White Balance tab reverts the picture part.
                    lock (backups)
                    {
                        Backup run = backups[RunKind.Gamma];
                        backups[RunKind.AutoCalibrationNuc] = new Backup { Monitor = run.Monitor, State = run.State, Parts = Parts.Picture };
                    }
                    autoResultx = white.x;
                    autoResulty = white.y;
                    autoResultCT = white.Cct;
                    autoResultY = white.Luminance;
                    resultantMaxLuminance = max;
                    wbCalibFastAlgoResult = true;
                }
            }
            return ok;
        }

        /// <summary>
        /// Fits the grey curve to the DICOM grey-scale function between the panel's black and
        /// white, then measures 18 grey levels (0, 15 … 255).
        /// </summary>
        public bool RunDicomAdjustmentCalibration(bool applyAll, int monitorIndex, int steps, ColourEyeType calibrator, List<double> luminanceTarget, List<double> luminanceResult, List<double> errorRate, List<double> sigmai, List<double> sigmaid, List<double> averageJND, ref double maxErrorRate, ref int maxLuminanceTarget, ref int maxLuminanceResult, ref int minLuminanceTarget, ref int minLuminanceResult, ref int colorTemperature)
        {
            double[] t = new double[18], r = new double[18], e = new double[18], si = new double[18], sid = new double[18], jnd = new double[18];
            double cct = 0;
            bool ok = Execute(RunKind.Dicom, monitorIndex, (int)calibrator, Parts.Curves, false, m =>
            {
                Progress(5, 1);
                PictureState plain = m.State.Clone();
                plain.Curve = new double[3][];
                double lo = Measure(m, plain, 0, 0, 0).Luminance, hi = Measure(m, plain, 255, 255, 255).Luminance;
                double j0 = Colour.GsdfIndex(lo), j1 = Colour.GsdfIndex(hi);
                Func<double, double> gsdf = u => Colour.GsdfLuminance(j0 + (j1 - j0) * u);
                Progress(20, 2);
                FitCurve(m, steps, -1, u => (gsdf(u) - lo) / (hi - lo));
                Progress(60, 3);
                var index = new double[18];
                for (int i = 0; i < 18; i++)
                {
                    int level = i * 15;
                    t[i] = gsdf(level / 255.0);
                    r[i] = Measure(m, m.State, level, level, level).Luminance;
                    e[i] = Math.Abs(r[i] - t[i]) / t[i];
                    index[i] = Colour.GsdfIndex(t[i]);
                    jnd[i] = i == 0 ? index[0] : (index[i] + index[i - 1]) / 2;
                    if (i > 0)
                    {
                        double step = index[i] - index[i - 1];
                        si[i] = 2 * (r[i] - r[i - 1]) / (r[i] + r[i - 1]) / step;
                        sid[i] = 2 * (t[i] - t[i - 1]) / (t[i] + t[i - 1]) / step;
                    }
                }
                cct = Measure(m, m.State, 255, 255, 255).Cct;
                Progress(100, 4);
            });
            Fill(luminanceTarget, t);
            Fill(luminanceResult, r);
            Fill(errorRate, e);
            Fill(sigmai, si);
            Fill(sigmaid, sid);
            Fill(averageJND, jnd);
            if (ok)
            {
                maxErrorRate = e.Max();
                maxLuminanceTarget = (int)Math.Round(t.Max());
                maxLuminanceResult = (int)Math.Round(r.Max());
                minLuminanceTarget = (int)Math.Round(t.Min());
                minLuminanceResult = (int)Math.Round(r.Min());
                colorTemperature = (int)Math.Round(cct);
            }
            return ok;
        }

        /// <summary>
        /// Measures black, white and the three primaries in every zone (the user places the
        /// sensor), sets per-zone corrections that bring every zone to the centre's white (or the
        /// custom targets) at the highest luminance all zones reach, then measures each zone again
        /// and reports its ΔE against the target (lightness weighted by yRatio when it is not -1).
        /// </summary>
        public bool RunLocalUniformity(int monitorIndex, int calibrator, int rows, int columns, bool useCustomValues, double luminance, double colourTemp, double x, double y, double yRatio, bool applyAll, bool runVerification, bool isProceedingManual, List<double> resultDeltaValues, ref double measuredDelta, ref int lumPerc)
        {
            int n = Math.Max(0, rows * columns);
            double[] deltas = Enumerable.Repeat(double.NaN, n).ToArray();
            double worst = double.NaN;
            int percent = 0;
            try
            {
                bool ok = n > 0 && Execute(RunKind.Uniformity, monitorIndex, calibrator, Parts.Zones, false, m =>
                {
                    var show = OnShowLocalUniformityDialog;
                    if (show != null) show(rows, columns, m.Index);
                    Progress(0, 1);
                    PictureState plain = m.State.Clone();
                    plain.Zone = null;
                    var white = new Reading[n];
                    var black = new double[n][];
                    var primary = new double[n][][];
                    for (int z = 0; z < n; z++)
                    {
                        int row = z / columns, column = z % columns;
                        PlaceSensor(m, row, column, isProceedingManual, z * 50 / n);
                        Progress(z * 50 / n, 5);
                        black[z] = MeasureZone(m, plain, row, column, rows, columns, 0, 0, 0).Xyz;
                        white[z] = MeasureZone(m, plain, row, column, rows, columns, 255, 255, 255);
                        primary[z] = Enumerable.Range(0, 3).Select(c => Minus(MeasureZone(m, plain, row, column, rows, columns, c == 0 ? 255 : 0, c == 1 ? 255 : 0, c == 2 ? 255 : 0).Xyz, black[z])).ToArray();
                    }
                    Progress(55, 2);
                    Reading centre = white[rows / 2 * columns + columns / 2];
                    double[] chroma = useCustomValues ? Target(x, y, colourTemp) : new[] { centre.x, centre.y };
                    // Zone z needs channel multipliers k0 + L * k1 for luminance L; the target is
                    // the highest L that no zone needs more than full drive for.
                    double[] unit = Colour.XyToXyz(chroma[0], chroma[1], 1);
                    double lum = useCustomValues && luminance > 0 ? luminance : double.MaxValue;
                    var k0 = new double[n][];
                    var k1 = new double[n][];
                    for (int z = 0; z < n; z++)
                    {
                        k0[z] = Colour.Solve(primary[z][0], primary[z][1], primary[z][2], Minus(new double[3], black[z]));
                        k1[z] = Colour.Solve(primary[z][0], primary[z][1], primary[z][2], unit);
                        for (int c = 0; c < 3; c++)
                        {
                            lum = Math.Min(lum, (1 - k0[z][c]) / k1[z][c]);
                        }
                    }
                    double[] want = Colour.XyToXyz(chroma[0], chroma[1], lum);
                    // Stored as 10-bit register values.
                    var zone = new double[n * 3];
                    for (int z = 0; z < n; z++)
                    {
                        for (int c = 0; c < 3; c++)
                        {
                            zone[z * 3 + c] = Math.Round(Math.Max(0, Math.Min(1, k0[z][c] + lum * k1[z][c])) * 1023) / 1023;
                        }
                    }
                    m.State.ZoneRows = rows;
                    m.State.ZoneColumns = columns;
                    m.State.Zone = zone;
                    var after = new Reading[n];
                    for (int z = 0; z < n; z++)
                    {
                        int row = z / columns, column = z % columns;
                        if (runVerification)
                        {
                            PlaceSensor(m, row, column, isProceedingManual, 60 + z * 35 / n);
                        }
                        Progress(60 + z * 35 / n, runVerification ? 3 : 4);
                        after[z] = MeasureZone(m, m.State, row, column, rows, columns, 255, 255, 255);
                        deltas[z] = Colour.DeltaE(after[z].Xyz, want, want, yRatio >= 0 ? yRatio : 1);
                    }
                    worst = deltas.Max();
                    percent = (int)Math.Round(after.Min(a => a.Luminance) / after.Max(a => a.Luminance) * 100);
                    Progress(100, 4);
                });
                Fill(resultDeltaValues, deltas);
                if (ok)
                {
                    measuredDelta = worst;
                    lumPerc = percent;
                }
                return ok;
            }
            finally
            {
                CloseUniformity();
            }
        }

        #endregion

        #region Measurement runs

        /// <summary>
        /// Measures white at the four corners and the centre of the grid (reading order), with the
        /// user placing the sensor at each; ΔE is against the centre. 1 = done, -1 = the display
        /// is not connected, 0 = cancelled or no sensor.
        /// </summary>
        public int MeasureUniformity(bool isConnected, int monitorIndex, int calibrator, int rows, int columns, List<double> resultDeltaValues, ref double measuredDelta, ref int lumPerc)
        {
            try
            {
                SimMonitor m = SimWall.Reachable(monitorIndex);
                if (!isConnected || m == null)
                {
                    return -1;
                }
                if (calibrator == 0 || rows < 1 || columns < 1 || cancelPressed || calibratorDisconnected || !SimWall.SensorAttached)
                {
                    return 0;
                }
                int[][] points = { new[] { 0, 0 }, new[] { 0, columns - 1 }, new[] { rows / 2, columns / 2 }, new[] { rows - 1, 0 }, new[] { rows - 1, columns - 1 } };
                var readings = new List<Reading>();
                try
                {
                    foreach (int[] p in points)
                    {
                        PlaceSensor(m, p[0], p[1], true, readings.Count * 20);
                        Progress(readings.Count * 20 + 10, 5);
                        readings.Add(MeasureZone(m, m.State, p[0], p[1], rows, columns, 255, 255, 255));
                    }
                }
                catch (RunStopped)
                {
                    return 0;
                }
                Reading centre = readings[2];
                Fill(resultDeltaValues, readings.Select(r => Colour.DeltaE(r.Xyz, centre.Xyz, centre.Xyz, 1)).ToArray());
                measuredDelta = resultDeltaValues.Max();
                lumPerc = (int)Math.Round(readings.Min(r => r.Luminance) / readings.Max(r => r.Luminance) * 100);
                Progress(100, 4);
                return 1;
            }
            finally
            {
                CloseUniformity();
            }
        }

        /// <summary>The luminance reachable at full backlight once white is balanced to colourTemp.</summary>
        public bool GetMaxLuminance(int monitorIndex, int calibrator, double luminance, double colourTemp, ref double resultColourTemp, ref double resultLuminance)
        {
            return MaxLuminance(monitorIndex, calibrator, colourTemp, 0, 0, true, ref resultColourTemp, ref resultLuminance);
        }

        public bool GetMaxLuminanceMARS(int monitorIndex, int calibrator, double luminance, double colourTemp, ref double resultColourTemp, ref double resultLuminance)
        {
            return MaxLuminance(monitorIndex, calibrator, colourTemp, 0, 0, true, ref resultColourTemp, ref resultLuminance);
        }

        public bool GetMaxLuminanceNUC(int monitorIndex, int calibrator, double luminance, double colourTemp, double x, double y, double rGamma, double bGamma, double gGamma, ref double resultColourTemp, ref double resultLuminance)
        {
            return MaxLuminance(monitorIndex, calibrator, colourTemp, x, y, false, ref resultColourTemp, ref resultLuminance);
        }

        /// <summary>Balances a trial copy of the state; the monitor is left as it was.</summary>
        private bool MaxLuminance(int monitorIndex, int calibrator, double colourTemp, double x, double y, bool window, ref double resultColourTemp, ref double resultLuminance)
        {
            Reading white = null;
            bool ok = Execute(null, monitorIndex, calibrator, Parts.All, window, m =>
            {
                BalanceWhite(m, Target(x, y, colourTemp), 0, colourTemp);
                m.State.Backlight = m.Profile.Backlight[1];
                white = Measure(m, m.State, 255, 255, 255);
                Progress(100, 4);
            });
            if (ok)
            {
                resultColourTemp = white.Cct;
                resultLuminance = white.Luminance;
            }
            return ok;
        }

        #endregion

        #region Revert

        public void RevertAutoCalibration()
        {
            Revert(RunKind.AutoCalibration);
        }

        public void RevertAutoCalibrationNuc()
        {
            Revert(RunKind.AutoCalibrationNuc);
        }

        public void RevertGreyScaleLinearityMARS()
        {
            Revert(RunKind.GreyScaleMars);
        }

        public void RevertDicomAdjustment()
        {
            Revert(RunKind.Dicom);
        }

        public void RevertLocalUniformityAdjustment()
        {
            Revert(RunKind.Uniformity);
        }

        public void RevertGammaCorrectionCM5()
        {
            Revert(RunKind.Gamma);
        }

        /// <summary>Restores what the last run of this kind changed, as it was before that run.</summary>
        private void Revert(RunKind kind)
        {
            Backup backup;
            lock (backups)
            {
                if (!backups.TryGetValue(kind, out backup))
                {
                    return;
                }
                backups.Remove(kind);
            }
            backup.Monitor.State.CopyFrom(backup.State, backup.Parts);
        }

        #endregion

        #region Run helpers

        /// <summary>
        /// Runs body on a reachable monitor with a sensor attached. A stopped run restores the
        /// state it started from; a finished one is kept for Revert (kind null: always restored).
        /// </summary>
        private bool Execute(RunKind? kind, int monitorIndex, int calibrator, Parts parts, bool window, Action<SimMonitor> body)
        {
            SimMonitor m = SimWall.Reachable(monitorIndex);
            try
            {
                if (m == null || calibrator == 0 || cancelPressed || calibratorDisconnected || !SimWall.SensorAttached)
                {
                    return false;
                }
                PictureState before = m.State.Clone();
                measureWindow = window;
                inRun = true;
                try
                {
                    body(m);
                }
                catch (RunStopped)
                {
                    m.State.CopyFrom(before, Parts.All);
                    return false;
                }
                if (kind == null)
                {
                    m.State.CopyFrom(before, Parts.All);
                }
                else
                {
                    lock (backups)
                    {
                        backups[kind.Value] = new Backup { Monitor = m, State = before, Parts = parts };
                    }
                    lastCalibrated = m;
                }
                return true;
            }
            finally
            {
                measureWindow = inRun = false;
                var close = OnCloseMeasureWindow;
                if (window && close != null) close();
            }
        }

        /// <summary>
        /// Starts from the factory gains, measures black and the three primaries, and sets the
        /// gains so that white has the target chromaticity (twice, to settle rounding); then sets
        /// the backlight for the target luminance (unless it is 0), asking first when the target is
        /// above what the panel reaches. Returns the luminance at full backlight.
        /// </summary>
        private double BalanceWhite(SimMonitor m, double[] target, double luminance, double colourTemp)
        {
            if (double.IsNaN(target[0]))
            {
                throw new RunStopped();
            }
            HardwareProfile p = m.Profile;
            PictureState s = m.State;
            double[] want = Colour.XyToXyz(target[0], target[1], 1);
            s.Gain = Enumerable.Repeat(p.Gain[2], 3).ToArray();
            for (int pass = 0; pass < 2; pass++)
            {
                Progress(10 + 20 * pass, 1);
                double[] black = Measure(m, s, 0, 0, 0).Xyz;
                double[][] primary = Enumerable.Range(0, 3).Select(c => Minus(Measure(m, s, c == 0 ? 255 : 0, c == 1 ? 255 : 0, c == 2 ? 255 : 0).Xyz, black)).ToArray();
                double[] k = Colour.Solve(primary[0], primary[1], primary[2], want);
                double top = k.Max();
                for (int c = 0; c < 3; c++)
                {
                    s.Gain[c] = HardwareProfile.Value(HardwareProfile.Factor(s.Gain[c], p.Gain) * Math.Max(0, k[c]) / top, p.Gain);
                }
            }
            Progress(50, 2);
            int backlight = s.Backlight;
            s.Backlight = p.Backlight[1];
            double max = Measure(m, s, 255, 255, 255).Luminance;
            s.Backlight = backlight;
            if (luminance > 0)
            {
                if (luminance > max + 0.5)
                {
                    AskAboveMaximum(m, luminance, max, colourTemp > 0 ? colourTemp : Colour.XyToCct(target[0], target[1]));
                }
                s.Backlight = Math.Max(p.Backlight[0], Math.Min(p.Backlight[1], (int)Math.Round(p.Backlight[1] * luminance / max)));
            }
            return max;
        }

        /// <summary>Message 11, then waits (bounded, cancellable) for the answer: 2 goes on at full backlight.</summary>
        private void AskAboveMaximum(SimMonitor m, double target, double max, double colourTemp)
        {
            messageTarget = (int)Math.Round(target);
            messagePanelMax = (int)max;
            messageColourTemp = (int)Math.Round(colourTemp);
            targetAnswer = 0;
            Message(m, 11);
            Wait(() => targetAnswer != 0, AnswerLimit);
            Check(m);
            if (targetAnswer != 2)
            {
                throw new RunStopped();
            }
        }

        /// <summary>Makes each channel whose gamma is given (above 0) follow it.</summary>
        private void FitChannelGammas(SimMonitor m, double rGamma, double gGamma, double bGamma)
        {
            double[] gammas = { rGamma, gGamma, bGamma };
            for (int c = 0; c < 3; c++)
            {
                double gamma = gammas[c];
                if (gamma > 0)
                {
                    FitCurve(m, 32, c, u => Math.Pow(u, gamma));
                }
            }
        }

        /// <summary>
        /// Measures the uncorrected ramp of one channel (all three for -1) at steps + 1 levels and
        /// sets the channel's correction curve so that its relative response follows target
        /// (0-1 to 0-1), interpolating between the steps.
        /// </summary>
        private void FitCurve(SimMonitor m, int steps, int channel, Func<double, double> target)
        {
            int[] channels = channel < 0 ? new[] { 0, 1, 2 } : new[] { channel };
            PictureState plain = m.State.Clone();
            foreach (int c in channels)
            {
                plain.Curve[c] = null;
            }
            int n = Math.Max(2, steps);
            double[] levels = Enumerable.Range(0, n + 1).Select(k => Math.Min(255.0, k * 256.0 / n)).ToArray();
            double[] y = levels.Select(l => Measure(m, plain, Lit(channels, 0, l), Lit(channels, 1, l), Lit(channels, 2, l)).Luminance).ToArray();
            double[] relative = y.Select(v => (v - y[0]) / (y[n] - y[0])).ToArray();
            double[] points = levels.Select(l => Interpolate(relative, levels, target(l / 255.0))).ToArray();
            double[] curve = Enumerable.Range(0, 256).Select(l => Interpolate(levels, points, l)).ToArray();
            foreach (int c in channels)
            {
                m.State.Curve[c] = curve;
            }
        }

        private static int Lit(int[] channels, int channel, double level)
        {
            return channels.Contains(channel) ? (int)level : 0;
        }

        /// <summary>Piecewise-linear ys at x over increasing xs, held at the ends.</summary>
        private static double Interpolate(double[] xs, double[] ys, double x)
        {
            if (x <= xs[0])
            {
                return ys[0];
            }
            for (int i = 1; i < xs.Length; i++)
            {
                if (x <= xs[i])
                {
                    return ys[i - 1] + (ys[i] - ys[i - 1]) * (x - xs[i - 1]) / (xs[i] - xs[i - 1]);
                }
            }
            return ys[ys.Length - 1];
        }

        /// <summary>Measures white after a run and records targets and results for the ICC profile.</summary>
        private Reading Finish(SimMonitor m, double[] target, double colourTemp, double luminance)
        {
            Progress(80, 3);
            Reading white = Measure(m, m.State, 255, 255, 255);
            IccRecord r = m.Icc;
            r.TargetX = target[0];
            r.TargetY = target[1];
            r.TargetCct = colourTemp > 0 ? colourTemp : Colour.XyToCct(target[0], target[1]);
            r.TargetLuminance = luminance > 0 ? luminance : white.Luminance;
            r.ResultCct = white.Cct;
            r.ResultLuminance = white.Luminance;
            r.ResultX = white.x;
            r.ResultY = white.y;
            Progress(100, 4);
            return white;
        }

        /// <summary>One sensor reading; stops the run on cancel or a lost sensor.</summary>
        private Reading Measure(SimMonitor m, PictureState s, int r, int g, int b, double px = 0.5, double py = 0.5)
        {
            Check(m);
            var paint = OnMeasureWindowWithColor;
            if (measureWindow && paint != null)
            {
                paint(r, g, b);
            }
            return m.Read(s, r, g, b, px, py);
        }

        private Reading MeasureZone(SimMonitor m, PictureState s, int row, int column, int rows, int columns, int r, int g, int b)
        {
            var change = OnChangeColor;
            if (change != null)
            {
                change(row, column, (byte)r, (byte)g, (byte)b);
            }
            return Measure(m, s, r, g, b, (column + 0.5) / columns, (row + 0.5) / rows);
        }

        /// <summary>
        /// Asks the user to put the sensor on a zone and waits for Enter: when proceeding manually
        /// up to AnswerLimit (no answer stops the run), otherwise at most AutoProceed.
        /// </summary>
        private void PlaceSensor(SimMonitor m, int row, int column, bool manual, int percentage)
        {
            enterPressed = false;
            var place = OnPlaceCalibrator;
            if (place != null)
            {
                place(row, column);
            }
            Progress(percentage, 6);
            bool entered = Wait(() => enterPressed, manual ? AnswerLimit : AutoProceed);
            enterPressed = false;
            Check(m);
            if (manual && !entered)
            {
                throw new RunStopped();
            }
        }

        /// <summary>Raises message 3 (cancelled) or 2 (sensor disconnected) and stops the run.</summary>
        private void Check(SimMonitor m)
        {
            int code = cancelPressed ? 3 : calibratorDisconnected || !SimWall.SensorAttached ? 2 : 0;
            if (code != 0)
            {
                Message(m, code);
                throw new RunStopped();
            }
        }

        /// <summary>Calibration messages belong to calibration runs only.</summary>
        private void Message(SimMonitor m, int code)
        {
            bool result = false;
            var show = OnShowCalibrationMessage;
            if (inRun && show != null)
            {
                show(m.Index, 0, code, ref result);
            }
        }

        /// <summary>Waits until the condition holds, the user cancels or the limit passes.</summary>
        private bool Wait(Func<bool> condition, TimeSpan limit)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (cancelPressed || watch.Elapsed > limit)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>nTime is the estimated minutes left.</summary>
        private void Progress(int percentage, int step)
        {
            var progress = OnUpdateCalibrationProgress;
            if (progress != null)
            {
                progress((100 - percentage + 24) / 25, percentage, step);
            }
        }

        private void CloseUniformity()
        {
            var close = OnCloseUniformityDialog;
            if (close != null)
            {
                close();
            }
        }

        /// <summary>The requested chromaticity, else that of the colour temperature (NaN outside 1667-25000 K).</summary>
        private static double[] Target(double x, double y, double colourTemp)
        {
            if (x > 0 && y > 0)
            {
                return new[] { x, y };
            }
            double tx, ty;
            Colour.CctToXy(colourTemp, out tx, out ty);
            return new[] { tx, ty };
        }

        private static double[] Minus(double[] a, double[] b)
        {
            return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
        }

        private static void Fill(List<double> list, double[] values)
        {
            list.Clear();
            list.AddRange(values);
        }

        #endregion
    }
}
