/*
 * Shows one of four background brushes on the grid `grd`, chosen by the string `Step` property.
 * Setting `Step` fires the registered change callback, which passes the new value as a string to
 * `SetStep`. `SetStep` looks up a resource keyed by the step and assigns it as the background;
 * callers can also invoke it directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for ProgressImg.xaml
    /// </summary>
    public partial class ProgressImg : UserControl
    {

        /// <summary>
        /// The default is "1"; WPF runs the change callback only when the value actually changes,
        /// so the default alone never calls `SetStep`.
        /// </summary>
        public static readonly DependencyProperty StepProperty =
        DependencyProperty.Register("Step",
        typeof(string),
        typeof(ProgressImg),
        new UIPropertyMetadata("1",
            (s, e) => (s as ProgressImg).OnStepChanged(Convert.ToString(e.NewValue, System.Globalization.CultureInfo.CurrentCulture))));

        public ProgressImg()
        {
            InitializeComponent();
        }

        public string Step
        {
            get
            {
                return (string)GetValue(StepProperty);
            }
            set
            {
                SetValue(StepProperty, value);
            }
        }

        private void OnStepChanged(string step)
        {
            SetStep(step);
        }

        public void SetStep(string step)
        {
            // The `as` cast leaves the background null if the found resource is not a `Brush`.
            switch (step)
            {
                case "1":
                    grd.Background = FindResource("image1") as System.Windows.Media.Brush;
                    break;
                case "2":
                    grd.Background = FindResource("image2") as System.Windows.Media.Brush;
                    break;
                case "3":
                    grd.Background = FindResource("image3") as System.Windows.Media.Brush;
                    break;
                case "4":
                    grd.Background = FindResource("image4") as System.Windows.Media.Brush;
                    break;
                // Any other value, such as "5", "" or null, falls back to the first image.
                default:
                    grd.Background = FindResource("image1") as System.Windows.Media.Brush;
                    break;
            }
        }
    }
}
