/*
 * One-way WPF converter that ignores the bound value and parameter and builds a label from the
 * white-balance mode and target temperature in the global settings model.
 */
using DorveTra.Common;
using DorveTra.ViewModel;

using System;
using System.Globalization;
using System.Windows.Data;

namespace DorveTra.Converters
{
    public class ColorTemperatureConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType,
                     Object parameter, CultureInfo culture)
        {
            String strColorTemp = String.Empty;

            // Emulation gives "Emulation". Use gives the temperature formatted in the current
            // culture plus "K", so 6500 gives "6500K". Any other mode gives an empty string.
            switch (LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.WBSelection)
            {
            case WhiteBalanceOption.Emulation:
                strColorTemp = "Emulation";
                break;

            case WhiteBalanceOption.Use:
                strColorTemp = LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.TargetColorTemperature.ToString(CultureInfo.CurrentCulture) + "K";
                break;

            default:
              break;
            }

            return strColorTemp;
        }

        public Object ConvertBack(Object value, Type targetType,
                  Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
