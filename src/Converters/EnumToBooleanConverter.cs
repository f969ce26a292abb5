/*
 * Maps an enum-valued binding to a checked state, one parameter value per radio button, and maps a
 * check back to that parameter.
 */
#region Directives

using System;
using System.Windows.Data;
using System.Windows;

#endregion

namespace DorveTra.Converters
{
    public class EnumToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unchecking yields Binding.DoNothing, so the source keeps the value that the newly
            // checked button set.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }

        #endregion
    }
}
