// Stand-in for the WPF charting toolkit: a linear axis of a Chart. Minimum, Maximum and Interval
// are fixed when set and otherwise follow the data; ShowGridLines draws a line at every tick.
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public enum AxisOrientation
    {
        X,
        Y
    }

    public class LinearAxis : FrameworkElement
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            nameof(Orientation), typeof(AxisOrientation), typeof(LinearAxis), new PropertyMetadata(AxisOrientation.X, Chart.OnElementChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double?), typeof(LinearAxis), new PropertyMetadata(null, Chart.OnElementChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double?), typeof(LinearAxis), new PropertyMetadata(null, Chart.OnElementChanged));

        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(
            nameof(Interval), typeof(double?), typeof(LinearAxis), new PropertyMetadata(null, Chart.OnElementChanged));

        public static readonly DependencyProperty ShowGridLinesProperty = DependencyProperty.Register(
            nameof(ShowGridLines), typeof(bool), typeof(LinearAxis), new PropertyMetadata(false, Chart.OnElementChanged));

        public AxisOrientation Orientation
        {
            get { return (AxisOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double? Minimum
        {
            get { return (double?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double? Maximum
        {
            get { return (double?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double? Interval
        {
            get { return (double?)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        public bool ShowGridLines
        {
            get { return (bool)GetValue(ShowGridLinesProperty); }
            set { SetValue(ShowGridLinesProperty, value); }
        }

        /// <summary>
        /// The range and tick step of an axis (null for an automatic one) over the given values.
        /// Ends that are not set are rounded outwards to the step, which is about an eighth of the
        /// range rounded to 1, 2 or 5 times a power of ten when not set.
        /// </summary>
        internal static void GetRange(LinearAxis axis, IEnumerable<double> values, out double min, out double max, out double interval)
        {
            double? fixedMin = axis == null ? null : axis.Minimum;
            double? fixedMax = axis == null ? null : axis.Maximum;
            double? fixedInterval = axis == null ? null : axis.Interval;
            min = fixedMin ?? values.DefaultIfEmpty(0).Min();
            max = fixedMax ?? values.DefaultIfEmpty(1).Max();
            if (max <= min)
            {
                max = min + 1;
            }
            interval = fixedInterval > 0 ? fixedInterval.Value : NiceInterval(max - min);
            if (fixedMin == null)
            {
                min = Math.Floor(min / interval) * interval;
            }
            if (fixedMax == null)
            {
                max = Math.Ceiling(max / interval) * interval;
            }
            if (max <= min)
            {
                max = min + interval;
            }
        }

        private static double NiceInterval(double range)
        {
            double raw = range / 8;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double norm = raw / magnitude;
            return (norm <= 1 ? 1 : norm <= 2 ? 2 : norm <= 5 ? 5 : 10) * magnitude;
        }
    }
}
