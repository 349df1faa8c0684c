/*
 * Validation rule for a Norwegian SSN value. Empty or non-string input passes; otherwise exactly
 * eleven digits are required, and only length and digits are checked.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace ObdaNo.ValidationRules
{
    public class NorwegianSsnValidationRule : ValidationRule
    {
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string ssn = value as string;

            if (string.IsNullOrEmpty(ssn))
                return new ValidationResult(true, null);
            // For example, a ten-digit value fails.
            if (ssn.Length != 11 || !ssn.All(Char.IsDigit))
                return new ValidationResult(false, ErrorMessage);

            return new ValidationResult(true, null);
        }
    }
}
