// Stand-in for the maker's common helper library: rounding and percentage conversions between a
// value and its position in a min..max range.
using System;

namespace QuavilorVD.CommonMiddleware.CommonUtility.Net
{
    public static class MathHelpers
    {
        public static double Round(double value)
        {
            return Math.Round(value, 2);
        }

        public static double CalculatePercentageValue(double value, double min, double max)
        {
            return (value - min) * 100 / (max - min);
        }

        public static double CalculateValueFromPercentage(double percentage, double min, double max)
        {
            return min + percentage * (max - min) / 100;
        }
    }
}
