/*
 * Binding validation rule that checks text input as a number between inclusive Min and Max bounds.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace DorveTra.Validations
{
    public class DoubleRangeRule : ValidationRule
    {
       
        private double _min;
        private double _max;

        public double Min { get => _min; set => _min = value; } 
        public double Max { get => _max; set => _max = value; } 

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Empty input leaves 0 here, so an empty box passes only when 0 lies within Min..Max.
            double number = 0;

            try
            {
                // Double.Parse without a provider uses the current culture; text such as "abc"
                // throws and is reported below with the exception message.
                if (((string)value).Length > 0)
                    number = Double.Parse((String)value);
            }
            catch (Exception e)
            {
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }
           
            // Bounds are inclusive: with Min 0 and Max 5, 5 passes and 5.1 fails.
            if ((number < Min) || (number > Max))
            {
                return new ValidationResult(false,
                  "Please enter delta E in the range: " + Min + " - " + Max + ".");
            }
            else
            {
                return new ValidationResult(true, null);
            }
        }
    }
}
