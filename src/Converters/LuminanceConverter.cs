/*
 * Builds a display label for the white balance and luminance choice from the current global
 * settings, ignoring the bound value. The label updates only when the binding re-evaluates.
 */
using System;
using System.Windows.Data;
using DorveTra.Common;
using DorveTra.ViewModel;
using System.Globalization;

namespace DorveTra.Converters
{
    public class LuminanceConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays empty for any white balance or luminance option not handled below, so the
            // bound text shows blank.
            string text = string.Empty;
            switch (LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.WBSelection)
            {
                case WhiteBalanceOption.Emulation:
                    text = "Emulation";
                    break;
                case WhiteBalanceOption.Use:
                    switch (LFDSettingsModel.Current.LuminanceSelection)
                    {
                        case LuminanceOption.MaxPossibleMatching:
                            text = "Max Possible";
                            break;
                        case LuminanceOption.SpecificValue:
                            // The specific target luminance is formatted with the current culture,
                            // so the decimal separator follows the user's locale.
                            text = LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.TargetLuminance.ToString(CultureInfo.CurrentCulture);
                            break;
                    }
                    break;
            }
            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; a binding that tries to write back throws here.
            throw new NotSupportedException();
        }

        #endregion
    }
}
