/*
 * Validation rule that accepts an empty value or exactly eight digits; anything else fails with
 * ErrorMessage.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace ObdaNo.ValidationRules
{
    public class CvrValidationRule : ValidationRule
    {
        protected string _errorMessage;

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string cvr = value as string;

            // Null and non-string values count as empty and pass.
            if (string.IsNullOrEmpty(cvr))
                return new ValidationResult(true, null);
            // For example, "1234567" and "1234567a" both fail.
            if (cvr.Length != 8 || !cvr.All(Char.IsDigit))
                return new ValidationResult(false, ErrorMessage);

            return new ValidationResult(true, null);
        }
    }
}
