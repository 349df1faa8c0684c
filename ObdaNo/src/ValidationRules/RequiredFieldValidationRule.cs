/*
 * Validation rule that fails with ErrorMessage when the value is null, empty or not a string; any
 * other string, even one of only spaces, passes.
 */
using System.Globalization;
using System.Windows.Controls;

namespace ObdaNo.ValidationRules
{
    public class RequiredFieldValidationRule : ValidationRule
    {
        protected string _errorMessage;

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string text = value as string;

            if (string.IsNullOrEmpty(text))
                return new ValidationResult(false, ErrorMessage);

            return new ValidationResult(true, null);
        }
    }
}
