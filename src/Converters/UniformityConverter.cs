/*
 * Turns a UniformityOption into a display label: "Not Use" for NotUse, otherwise a matrix size
 * label read from the current monitor's picture settings rather than from the bound value.
 */
using DorveTra.Common;
using DorveTra.ViewModel;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DorveTra.Converters
{
    public class UniformityConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            UniformityOption Opt = (UniformityOption)value;
            if (Opt == UniformityOption.NotUse)
               return "Not Use";

            switch (LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.UniformitySizeMatrix)
            {
                case UniformitySize.FiveByThree:
                    return "5 x 3";
                case UniformitySize.FiveByFive:
                    return "5 x 5";
                // Any size other than five by three or five by five is shown as "7 x 7".
                default:
                    return "7 x 7";
            }
        }
        /// <summary>
        /// One-way only; returning null gives the binding no value to write back.
        /// </summary>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
