/*
 * Validates one IP address part typed as text: it must parse as an integer no greater than 255.
 */
using DorveTra.GUIHelpers;
using System.Globalization;
using System.Windows.Controls;

namespace DorveTra.Validations
{
    public class IPRangeValidator : ValidationRule
    {
        private const int TWOFIFTYFIVE = 255;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int result = 0;
            // check if string is valid number
            if (int.TryParse(value.ToString(), out result))
            {
                // Above 255 the rule shows a popup and also returns a failure, so 256 brings up a
                // message box on each validation pass while 255 passes.
                if (result > TWOFIFTYFIVE)
                {
                    ACMMessageBox.Show("IP Address maximum value is 255.");
                    return new ValidationResult(false,
                    "IP Address maximum value is 255. \n Please change it if you want it to be other than 255.");
                }
                return new ValidationResult(true, null);
            }
            // ip number isn't valid
            return new ValidationResult(false, "Value must be numeric");
        }
    }
}
