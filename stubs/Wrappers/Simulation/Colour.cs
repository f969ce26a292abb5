// Stand-in for the maker's wrapper libraries: the colour maths of the simulated wall and sensor
// (CIE xy and XYZ, correlated colour temperature, CIELAB colour difference, the DICOM grey-scale
// display function).
using System;

namespace WrapperSimulation
{
    /// <summary>
    /// One sensor reading: tristimulus values in cd/m², chromaticity and correlated colour
    /// temperature (NaN when nothing is lit).
    /// </summary>
    internal sealed class Reading
    {
        public readonly double[] Xyz;

        public Reading(double[] xyz)
        {
            Xyz = xyz;
        }

        public double Luminance { get { return Xyz[1]; } }
        public double x { get { return Sum > 0 ? Xyz[0] / Sum : double.NaN; } }
        public double y { get { return Sum > 0 ? Xyz[1] / Sum : double.NaN; } }
        public double Cct { get { return Sum > 0 ? Colour.XyToCct(x, y) : double.NaN; } }
        private double Sum { get { return Xyz[0] + Xyz[1] + Xyz[2]; } }
    }

    internal static class Colour
    {
        /// <summary>
        /// CIE daylight locus from 4000 K to 25000 K, a cubic fit of the Planckian locus from
        /// 1667 K to 4000 K; NaN outside 1667-25000 K.
        /// </summary>
        public static void CctToXy(double t, out double x, out double y)
        {
            x = y = double.NaN;
            if (double.IsNaN(t) || t < 1667 || t > 25000)
            {
                return;
            }
            double t2 = t * t, t3 = t2 * t;
            if (t >= 4000)
            {
                x = t <= 7000 ? -4.6070e9 / t3 + 2.9678e6 / t2 + 0.09911e3 / t + 0.244063
                              : -2.0064e9 / t3 + 1.9018e6 / t2 + 0.24748e3 / t + 0.237040;
                y = -3.0 * x * x + 2.87 * x - 0.275;
            }
            else
            {
                x = -0.2661239e9 / t3 - 0.2343589e6 / t2 + 0.8776956e3 / t + 0.179910;
                y = t <= 2222 ? -1.1063814 * x * x * x - 1.34811020 * x * x + 2.18555832 * x - 0.20219683
                              : -0.9549476 * x * x * x - 1.37418593 * x * x + 2.09137015 * x - 0.16748867;
            }
        }

        /// <summary>McCamy's approximation.</summary>
        public static double XyToCct(double x, double y)
        {
            double n = (x - 0.3320) / (0.1858 - y);
            return 449 * n * n * n + 3525 * n * n + 6823.3 * n + 5520.33;
        }

        public static double[] XyToXyz(double x, double y, double luminance)
        {
            return new[] { x / y * luminance, luminance, (1 - x - y) / y * luminance };
        }

        /// <summary>
        /// CIE76 difference in CIELAB against the given white; the lightness term is weighted by
        /// lightnessWeight.
        /// </summary>
        public static double DeltaE(double[] a, double[] b, double[] white, double lightnessWeight)
        {
            double[] p = Lab(a, white), q = Lab(b, white);
            double dl = (p[0] - q[0]) * lightnessWeight;
            return Math.Sqrt(dl * dl + (p[1] - q[1]) * (p[1] - q[1]) + (p[2] - q[2]) * (p[2] - q[2]));
        }

        private static double[] Lab(double[] v, double[] white)
        {
            double fx = F(v[0] / white[0]), fy = F(v[1] / white[1]), fz = F(v[2] / white[2]);
            return new[] { 116 * fy - 16, 500 * (fx - fy), 200 * (fy - fz) };
        }

        private static double F(double t)
        {
            const double d = 6.0 / 29;
            return t > d * d * d ? Math.Pow(t, 1.0 / 3) : t / (3 * d * d) + 4.0 / 29;
        }

        /// <summary>Solves c0*k0 + c1*k1 + c2*k2 = r for k (Cramer's rule).</summary>
        public static double[] Solve(double[] c0, double[] c1, double[] c2, double[] r)
        {
            double d = Det(c0, c1, c2);
            return new[] { Det(r, c1, c2) / d, Det(c0, r, c2) / d, Det(c0, c1, r) / d };
        }

        private static double Det(double[] a, double[] b, double[] c)
        {
            return a[0] * (b[1] * c[2] - b[2] * c[1]) - a[1] * (b[0] * c[2] - b[2] * c[0]) + a[2] * (b[0] * c[1] - b[1] * c[0]);
        }

        /// <summary>DICOM PS3.14 grey-scale display function: luminance of JND index j.</summary>
        public static double GsdfLuminance(double j)
        {
            double l = Math.Log(j), l2 = l * l, l3 = l2 * l, l4 = l3 * l, l5 = l4 * l;
            double num = -1.3011877 + 8.0242636e-2 * l + 1.3646699e-1 * l2 - 2.5468404e-2 * l3 + 1.3635334e-3 * l4;
            double den = 1 - 2.5840191e-2 * l - 1.0320229e-1 * l2 + 2.8745620e-2 * l3 - 3.1978977e-3 * l4 + 1.2992634e-4 * l5;
            return Math.Pow(10, num / den);
        }

        /// <summary>DICOM PS3.14: JND index of luminance l (cd/m²).</summary>
        public static double GsdfIndex(double luminance)
        {
            double a = Math.Log10(luminance);
            double[] k = { 71.498068, 94.593053, 41.912053, 9.8247004, 0.28175407, -1.1878455, -0.18014349, 0.14710899, -0.017046845 };
            double j = 0, p = 1;
            foreach (double c in k)
            {
                j += c * p;
                p *= a;
            }
            return j;
        }
    }
}
