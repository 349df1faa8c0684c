/*
 * Regex rule for email addresses: a dotted local part, an @, a domain, and a 2 to 6 letter ending,
 * ignoring case.
 */
using System.Text.RegularExpressions;

namespace ObdaNo.ValidationRules
{
    public class EmailValidationRule : RegexValidationRule
    {
        public EmailValidationRule()
        {
            regexOptions = RegexOptions.IgnoreCase;
            Expression = @"^([a-zA-Z0-9_-]+(?:\.[a-zA-Z0-9_-]+)*)@((?:[a-zA-Z0-9_-]+\.)*[a-zA-Z0-9_][a-zA-Z0-9_-]{0,66})\.([a-z]{2,6}(?:\.[a-z]{2})?)$";
        }
    }
}
