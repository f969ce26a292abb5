/*
 * A WPF multi-binding converter that ANDs the bool values it receives. Non-bool entries after the
 * first are skipped.
 */
using System;
using System.Windows.Data;

namespace DorveTra.Converters
{
    public class MultipleBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-bool first value returns false, and an empty array throws. For example, {true,
            // "x", false} gives false.
            bool? result = values[0] as bool?;

            if (!result.HasValue)
                return false;

            foreach (var value in values)
            {
                bool? currentBool = value as bool?;

                if (currentBool.HasValue)
                    result = result & currentBool;
            }

            return result;
        }

        /// <summary>
        /// Wraps the value in a one-element array, whatever targetTypes holds. A null value gives
        /// an empty array.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return new object[0];
            }

            return new[] { value };
        } 
    }
}
