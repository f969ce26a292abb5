/*
 * Accepts text only when it parses as a 32-bit integer.
 */
using System.Globalization;
using System.Windows.Controls;

namespace DorveTra.Validations
{
    public class NumberValidator : ValidationRule
    {
        #region Members

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // TryParse fails instead of throwing, so "12" passes while "", "1.5" or a value beyond
            // the Int32 range returns the numeric error.
            int result = 0;
            // check if string is valid number
            if (int.TryParse(value.ToString(), out result))
                return new ValidationResult(true, null);
            // number isn't valid
            return new ValidationResult(false, "Value must be numeric");
        }

        #endregion // Members

    }
}
