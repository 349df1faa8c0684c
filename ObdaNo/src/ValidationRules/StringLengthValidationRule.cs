/*
 * Validation rule that checks a string's length against MinimumLength and MaximumLength, both
 * inclusive, with defaults of 1 and 100.
 */
using System.Globalization;
using System.Windows.Controls;

namespace ObdaNo.ValidationRules
{
    public class StringLengthValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var stringValue = value as string;

            if (string.IsNullOrEmpty(stringValue))
            {
                // Empty, null or non-string input passes only when MinimumLength is below 1.
                return MinimumLength < 1 ? new ValidationResult(true, null) : new ValidationResult(false, ErrorMessage);
            }

            // For example, with the defaults, 101 characters fails.
            return stringValue.Length > MaximumLength || stringValue.Length < MinimumLength ? new ValidationResult(false, ErrorMessage) : new ValidationResult(true, null);
        }

        public int MinimumLength { get; set; } = 1;
        public int MaximumLength { get; set; } = 100;

        public string ErrorMessage { get; set; } = "Value is empty or too long";
    }
}
