/*
 * WPF converters for the monitor settings views. One shrinks a size by a fixed margin and one
 * builds context-menu info labels. The rest turn monitor type, gamma option and picture mode into
 * visibility for warnings and mode-specific elements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DorveTra.Common;
using DorveTra.ViewModel;

namespace DorveTra.Converters
{
    /// <summary>
    /// Shrinks a bound width or height by 10, so 250.0 becomes 240.0. If the value is not a boxed
    /// double, such as null or a boxed int, the unboxing cast throws and the converter returns 100
    /// instead.
    /// </summary>
    public class WidthHeightConverter : IValueConverter
    {
        private const int TEN = 10;
        private const int HUNDRED = 100;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return (double)value - TEN;
            }
            catch
            {
                return HUNDRED;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

    public sealed class ContextMenuTextConverter : IValueConverter
    {
        /// <summary>
        /// The parameter picks the label: MONITOR, FIRMWARE or SERIAL. A null value yields the
        /// label with nothing after it. A null or unrecognised parameter yields an empty string.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string para = parameter != null ? parameter.ToString() : null;
            if (para != null)
            {
                switch (para)
                {
                    case "MONITOR":
                        return " - Model Code : " + (value != null ? value.ToString() : string.Empty);
                    case "FIRMWARE":
                        return " - Firmware Version : " + (value != null ? value.ToString() : string.Empty);
                    case "SERIAL":
                        return " - Serial Number : " + (value != null ? value.ToString() : string.Empty);
                    default:
                        break;

                }
            }

            return string.Empty;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }
    }
    /// <summary>
    /// Shows the warning only for an ACM monitor whose gamma option is NotUse while the shared
    /// picture mode is General. value[0] must be the monitor type and value[1] the gamma option, or
    /// the casts throw.
    /// </summary>
    public class ICCProfileNotUseWarningVibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visib = Visibility.Collapsed;
            if(((MonitorTypeEnum)value[0]) == MonitorTypeEnum.ACM && ((GammaOption)value[1]) == GammaOption.NotUse &&  UIHelpers.PictureMode == PictureSettingMode.General)
            {
                visib = Visibility.Visible;
            }
            return visib;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Applies the same test as the previous converter, but for the DICOMCurve gamma option.
    /// </summary>
    public class ICCProfileDicomWarningVibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visib = Visibility.Collapsed;
            if (((MonitorTypeEnum)value[0]) == MonitorTypeEnum.ACM && ((GammaOption)value[1]) == GammaOption.DICOMCurve && UIHelpers.PictureMode == PictureSettingMode.General)
            {
                visib = Visibility.Visible;
            }
            return visib;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The parameter names the mode an element belongs to, and the element is hidden when the bound
    /// mode is the opposite one. With parameter Broadcasting and value General the result is
    /// Hidden, and any other pairing stays Visible. Hidden keeps the element's layout space, unlike
    /// Collapsed.
    /// </summary>
    public class PictureModeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var model = (PictureSettingMode)value;
            var para = (PictureSettingMode)parameter;

            var visib = Visibility.Visible;
            switch (para)
            {
                case PictureSettingMode.Broadcasting:
                    if (model == PictureSettingMode.General)
                    {
                        visib = Visibility.Hidden;
                    }
                    break;
                case PictureSettingMode.General:
                    if (model == PictureSettingMode.Broadcasting)
                    {
                        visib = Visibility.Hidden;
                    }
                    break;
                default:
                    visib = Visibility.Visible;
                    break;
            }

            return visib;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }
    }
}
