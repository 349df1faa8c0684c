/*
 * A WPF validation rule that checks a bound value against a regular expression and reports a
 * configurable error message on failure, optionally accepting empty input.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace ObdaNo.ValidationRules
{
    public class RegexValidationRule : ValidationRule
    {
        protected string expression;
        protected RegexOptions regexOptions;
        protected Regex regex;
        protected bool allowEmpty;
        protected string errorMessage = "Value is invalid";

        public string Expression
        {
            get { return expression; }
            set
            {
                expression = value;
                // The pattern is compiled with the options held at this moment, so RegexOptions
                // must be assigned before Expression.
                regex = new Regex(value, regexOptions);
            }
        }

        public RegexOptions RegexOptions
        {
            get { return regexOptions; }
            set
            {
                // Changing options here does not recompile an existing pattern.
                regexOptions = value;
            }
        }

        public bool AllowEmpty
        {
            get { return allowEmpty; }
            set { allowEmpty = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A non-string value becomes null here and is handled as empty.
            string strVal = value as string;

            if (string.IsNullOrEmpty(strVal))
            {
                return (this.allowEmpty) ? new ValidationResult(true, null) : new ValidationResult(false, this.ErrorMessage);
            }

            // IsMatch succeeds on a match anywhere, so the unanchored pattern "\d+" accepts "a1".
            if (!this.regex.IsMatch(strVal))
            {
                return new ValidationResult(false, this.ErrorMessage);
            }

            return new ValidationResult(true, null);
        }
    }
}
