/*
 * Joins two bound values into one display string, the value then its unit, for multi-bindings;
 * converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace DorveTra.CommonControls
{
    /// <summary>
    /// Value converter which displays a value followed by its unit.
    /// </summary>
    public class SliderValueDisplayConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs at least two non-null values; for 5 and "px" it gives "5 px".
            return values[0].ToString() + " " + values[1].ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
