// Stand-in for the WPF charting toolkit: the series a Chart draws. Each item of ItemsSource
// gives one point, read through IndependentValuePath and DependentValuePath (Key and Value by
// default). LineSeries joins its points with straight lines; ScatterSeries draws them as dots.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// Derives from FrameworkElement, not Control as the toolkit's series do, so it has no
    /// template, Title or DataPointStyle, and the owning Chart draws it.
    /// </summary>
    public abstract class DataPointSeries : FrameworkElement
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(DataPointSeries), new PropertyMetadata(null, Chart.OnElementChanged));

        public static readonly DependencyProperty IndependentValuePathProperty = DependencyProperty.Register(
            nameof(IndependentValuePath), typeof(string), typeof(DataPointSeries), new PropertyMetadata("Key", Chart.OnElementChanged));

        public static readonly DependencyProperty DependentValuePathProperty = DependencyProperty.Register(
            nameof(DependentValuePath), typeof(string), typeof(DataPointSeries), new PropertyMetadata("Value", Chart.OnElementChanged));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string IndependentValuePath
        {
            get { return (string)GetValue(IndependentValuePathProperty); }
            set { SetValue(IndependentValuePathProperty, value); }
        }

        public string DependentValuePath
        {
            get { return (string)GetValue(DependentValuePathProperty); }
            set { SetValue(DependentValuePathProperty, value); }
        }

        /// <summary>The items as (independent, dependent) points, leaving out those that are not numbers.</summary>
        internal List<Point> GetPoints()
        {
            List<Point> points = new List<Point>();
            if (ItemsSource != null)
            {
                foreach (object item in ItemsSource)
                {
                    double x = ToDouble(ReadPath(item, IndependentValuePath));
                    double y = ToDouble(ReadPath(item, DependentValuePath));
                    if (!double.IsNaN(x) && !double.IsInfinity(x) && !double.IsNaN(y) && !double.IsInfinity(y))
                    {
                        points.Add(new Point(x, y));
                    }
                }
            }
            return points;
        }

        /// <summary>Draws the points, already in the chart's coordinates.</summary>
        internal abstract void Draw(DrawingContext dc, IList<Point> points, Brush brush);

        private static object ReadPath(object item, string path)
        {
            foreach (string name in (path ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Reflection.PropertyInfo property = item == null ? null : item.GetType().GetProperty(name);
                item = property == null ? null : property.GetValue(item, null);
            }
            return item;
        }

        private static double ToDouble(object value)
        {
            return value is IConvertible ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : double.NaN;
        }
    }

    public class LineSeries : DataPointSeries
    {
        /// <summary>
        /// Draws only a two-pixel polyline through the points sorted by X, without the marker at
        /// each point that the toolkit's LineSeries shows.
        /// </summary>
        internal override void Draw(DrawingContext dc, IList<Point> points, Brush brush)
        {
            if (points.Count == 0)
            {
                return;
            }
            List<Point> sorted = points.OrderBy(p => p.X).ToList();
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(sorted[0], false, false);
                context.PolyLineTo(sorted.Skip(1).ToList(), true, true);
            }
            geometry.Freeze();
            dc.DrawGeometry(null, new Pen(brush, 2), geometry);
        }
    }

    public class ScatterSeries : DataPointSeries
    {
        /// <summary>
        /// Each dot has a fixed three-pixel radius, with no DataPointStyle to change it.
        /// </summary>
        internal override void Draw(DrawingContext dc, IList<Point> points, Brush brush)
        {
            foreach (Point point in points)
            {
                dc.DrawEllipse(brush, null, point, 3, 3);
            }
        }
    }
}
