/*
 * One-way converter that maps a GammaOption to the DICOM or gamma curve step value from the
 * current picture settings, and returns the text "Not Use" for any other option.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DorveTra.Common;
using DorveTra.ViewModel;

namespace DorveTra.Converters
{
    public class GammaCurveConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed GammaOption; null or another type throws on this cast.
            switch ((GammaOption)value)
            {
                case GammaOption.DICOMCurve:
                    return LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.DICOMCurveStepValue;
                case GammaOption.GammaCurve:
                    return LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.GammaCurveStepValue;
                default:
                    return "Not Use";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
