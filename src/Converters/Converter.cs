/*
 * Three WPF converters for uniformity display: one turns a uniformity option and a row-or-column
 * parameter into a grid dimension, and two turn booleans into Visibility values.
 * UniformityResultConverter reads the matrix size from the global display monitor's picture
 * settings, so its result depends on shared state and not only on the bound value. None of them
 * converts back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DorveTra.Common;
using DorveTra.ViewModel;

namespace DorveTra.Converters
{
    /// <summary>
    /// Converts the Uniformity Option into the row or column count
    /// of the Uniformity matrix
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class UniformityResultConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The parameter must be a boxed RowColType and the value a boxed UniformityOption, since
        /// both are unboxed by cast. NotUse gives 3 rows or 5 columns; otherwise FiveByThree gives
        /// 3 rows or 5 columns, FiveByFive gives 5, SevenBySeven gives 7, and any other size falls
        /// back to 3 rows or 5 columns.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            RowColType rType = (RowColType)parameter;
            if ((UniformityOption)value == UniformityOption.NotUse)
            {
                if (rType == RowColType.RowType) return 3;
                 else return 5;
            }
            else
            {
                switch (LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.UniformitySizeMatrix)
                {
                    case UniformitySize.FiveByThree:
                        if (rType == RowColType.RowType) return 3;
                        else return 5;
                    case UniformitySize.FiveByFive:
                        return 5;
                    case UniformitySize.SevenBySeven:
                        return 7;
                }
                if (rType == RowColType.RowType) return 3;
                else return 5;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Converts for Showing the Uniformity Results for Uniformity Tag on MonitorUIControl
    /// </summary>
    /// <seealso cref="System.Windows.Data.IMultiValueConverter" />
    public class UpdateMonitorStatusVisibilityConverter:IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// values must hold a bool, a nullable bool and an int, in that order. Visible needs a true
        /// uniformity result and either a true verification or a false verification on a nonzero
        /// monitor index, e.g. (true, false, 2) is Visible but (true, false, 0) and (true, null, 2)
        /// are Collapsed; a false result is always Collapsed.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility returnValue = Visibility.Visible;

            bool uniformityResult = (bool)values[0];
            bool? uniformityVerificationResult = (bool?)values[1];
            int monitorIndex = (int)values[2];

            if (uniformityResult)
            {

                if (uniformityVerificationResult == true)
                {
                    returnValue = Visibility.Visible;
                }
                else if (uniformityVerificationResult == false && monitorIndex != 0)
                {
                    returnValue = Visibility.Visible;
                }
                else
                {
                    returnValue = Visibility.Collapsed;
                }
            }
            else
            {
                returnValue = Visibility.Collapsed;
            }

           
            return returnValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// Inverts the Boolean To Visiblity
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public sealed class InvertBoolToVisiblityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Only a boxed false gives Visible; true, null and any non-bool value, which the as-cast
        /// turns into null, give Collapsed.
        /// </summary>
        object IValueConverter.Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility returnValue = Visibility.Collapsed;
            bool? val = value as bool?;
            if (val != null)
            {
                if (val == true)
                {
                    returnValue = Visibility.Collapsed;
                }
                else
                {
                    returnValue = Visibility.Visible;
                }
            }
            else
            {
                returnValue = Visibility.Collapsed;
            }
            return returnValue;
        }

        object IValueConverter.ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
