/*
 * Value converter that negates a bool in both directions, so true becomes false; the value is cast
 * directly, so it must be a bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DorveTra.UserControls 
{
    public class ToolTipSetter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
