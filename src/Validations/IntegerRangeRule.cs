/*
 * Binding validation rule that checks text input as a whole number between inclusive Min and Max
 * bounds.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace DorveTra.Validations
{
    public class IntegerRangeRule : ValidationRule
    {
       
        private int _min;
        private int _max;

        public int Min
        {
            get
            { return _min; }
            set
            { _min = value; }
        }

        public int Max
        {
            get
            { return _max; }
            set
            { _max = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
          // Stays 0 for empty input, so an empty box is judged as 0 against Min and Max.
          double number=0;

            try
            {
                // Int32.Parse rejects decimals and values out of range: "12.5" throws a
                // FormatException and "3000000000" an OverflowException, and both are reported
                // with the exception message.
                if (((string)value).Length > 0)
                    number =Int32.Parse((String)value);
            }
            catch (Exception e)
            {
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }
           
            // Inclusive bounds: with Min 100 and Max 400, 400 passes and 401 fails.
            if ((number < Min) || (number > Max))
            {
                return new ValidationResult(false,
                  "Please enter luminance in the range: " + Min + " - " + Max + ".");
            }
            else
            {
                return new ValidationResult(true, null);
            }
        }
    }
}
