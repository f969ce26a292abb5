/*
 * Two one-way WPF value converters turn a bound slider value into display text by adding a unit:
 * cd/m2 for luminance and K for colour temperature, so 120 shows as "120 cd/m2" and 6500 as "6500
 * K".
 */
using System;
using System.Windows.Data;

namespace DorveTra.UserControls
{
    public class SliderDisplayConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.ToString() + " cd/m2";
        }

        /// <summary>
        /// Converting the display text back is not done; null is returned.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class SliderDisplayConverterCT : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.ToString() + " K";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
