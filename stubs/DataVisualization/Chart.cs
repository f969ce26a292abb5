// Stand-in for the WPF charting toolkit: a chart that draws its series in one plot area against
// the linear axes in Axes, or automatic linear axes where none is given. It draws plainly in
// OnRender, with tick labels and optional grid lines; it has no template, legend or animation.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    [ContentProperty("Series")]
    public class Chart : Control
    {
        private const double LEFT_MARGIN = 50, TOP_MARGIN = 10, RIGHT_MARGIN = 15, BOTTOM_MARGIN = 25;
        private const int MAX_TICKS = 100;
        /// <summary>
        /// Series colours come from this fixed list by position, wrapping after six, whereas the
        /// toolkit's Chart takes them from its Palette property, which this stub does not have.
        /// </summary>
        private static readonly Brush[] Palette =
        {
            Brushes.SteelBlue, Brushes.OrangeRed, Brushes.ForestGreen, Brushes.DarkOrchid, Brushes.Goldenrod, Brushes.Teal
        };

        public Chart()
        {
            // Series and Axes take only DataPointSeries and LinearAxis here; the toolkit's Chart
            // accepts any ISeries and IAxis, such as category or date-time axes.
            ObservableCollection<DataPointSeries> series = new ObservableCollection<DataPointSeries>();
            ObservableCollection<LinearAxis> axes = new ObservableCollection<LinearAxis>();
            series.CollectionChanged += OnChildrenChanged;
            axes.CollectionChanged += OnChildrenChanged;
            Series = series;
            Axes = axes;
        }

        /// <summary>The series, drawn in order in the one plot area.</summary>
        public Collection<DataPointSeries> Series { get; }

        /// <summary>The axes; a missing orientation gets an automatic linear axis.</summary>
        public Collection<LinearAxis> Axes { get; }

        protected override IEnumerator LogicalChildren
        {
            get { return Series.Cast<object>().Concat(Axes).GetEnumerator(); }
        }

        /// <summary>Redraws the chart that owns a series or axis whose settings changed.</summary>
        internal static void OnElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Chart chart = ((FrameworkElement)d).Parent as Chart;
            if (chart != null)
            {
                chart.InvalidateVisual();
            }
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    RemoveLogicalChild(item);
                }
            }
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    AddLogicalChild(item);
                }
            }
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Background ?? Brushes.White, null, new Rect(RenderSize));
            // The plot area sits inside fixed margins, and the stub has no Title. Long tick labels
            // therefore get no extra room, unlike the toolkit's templated layout, which sizes the
            // axes to their labels.
            Rect plot = new Rect(LEFT_MARGIN, TOP_MARGIN,
                Math.Max(0, RenderSize.Width - LEFT_MARGIN - RIGHT_MARGIN), Math.Max(0, RenderSize.Height - TOP_MARGIN - BOTTOM_MARGIN));

            List<List<Point>> data = Series.Select(s => s.GetPoints()).ToList();
            LinearAxis xAxis = Axes.FirstOrDefault(a => a.Orientation == AxisOrientation.X);
            LinearAxis yAxis = Axes.FirstOrDefault(a => a.Orientation == AxisOrientation.Y);
            double xMin, xMax, xStep, yMin, yMax, yStep;
            LinearAxis.GetRange(xAxis, data.SelectMany(p => p).Select(p => p.X), out xMin, out xMax, out xStep);
            LinearAxis.GetRange(yAxis, data.SelectMany(p => p).Select(p => p.Y), out yMin, out yMax, out yStep);
            Func<double, double> toX = v => plot.Left + (v - xMin) / (xMax - xMin) * plot.Width;
            Func<double, double> toY = v => plot.Bottom - (v - yMin) / (yMax - yMin) * plot.Height;

            Pen gridPen = new Pen(Brushes.LightGray, 1);
            Brush textBrush = Foreground ?? Brushes.Black;
            foreach (double v in Ticks(xMin, xMax, xStep))
            {
                if (xAxis != null && xAxis.ShowGridLines)
                {
                    dc.DrawLine(gridPen, new Point(toX(v), plot.Top), new Point(toX(v), plot.Bottom));
                }
                FormattedText text = Label(v, textBrush);
                dc.DrawText(text, new Point(toX(v) - text.Width / 2, plot.Bottom + 4));
            }
            foreach (double v in Ticks(yMin, yMax, yStep))
            {
                if (yAxis != null && yAxis.ShowGridLines)
                {
                    dc.DrawLine(gridPen, new Point(plot.Left, toY(v)), new Point(plot.Right, toY(v)));
                }
                FormattedText text = Label(v, textBrush);
                dc.DrawText(text, new Point(plot.Left - text.Width - 4, toY(v) - text.Height / 2));
            }
            dc.DrawRectangle(null, new Pen(Brushes.Gray, 1), plot);

            dc.PushClip(new RectangleGeometry(plot));
            for (int i = 0; i < data.Count; i++)
            {
                if (Series[i].Visibility == Visibility.Visible)
                {
                    Series[i].Draw(dc, data[i].Select(p => new Point(toX(p.X), toY(p.Y))).ToList(), Palette[i % Palette.Length]);
                }
            }
            dc.Pop();
        }

        private static IEnumerable<double> Ticks(double min, double max, double step)
        {
            double first = Math.Ceiling(min / step) * step;
            for (int k = 0; k < MAX_TICKS && first + k * step <= max + step * 1e-9; k++)
            {
                yield return Math.Round(first + k * step, 10);
            }
        }

        private FormattedText Label(double value, Brush brush)
        {
            return new FormattedText(value.ToString("G6", CultureInfo.CurrentCulture), CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, brush,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }
    }
}
