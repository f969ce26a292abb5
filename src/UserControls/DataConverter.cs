/*
 * Binding converter for ID text: null displays as an empty string, and typed text goes back
 * unchanged only if it parses as an unsigned 32-bit integer, otherwise as null. For example "7"
 * stays "7", while "-3" or "" become null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace DorveTra.UserControls
{
    public class DataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            uint result;
            bool isParsed = uint.TryParse(value == null ? null : value.ToString(), out result);
            if (isParsed)
                return value == null || value.ToString().Trim().Length == 0 ? null : value;
            return null;
        }
    }
}
