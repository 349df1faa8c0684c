/*
 * Validates a phone number with an optional leading plus, ignoring spaces. The digits must form a
 * nonzero number at least six digits long. Its first one to three digits must be a country code
 * that PhoneUtils accepts together with the rest of the number.
 */
using ObdaNo.Utility;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace ObdaNo.ValidationRules
{
    public class PhoneValidationRule : RegexValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var phoneNumberString = (string)value;

            if (string.IsNullOrEmpty(phoneNumberString))
            {
                return new ValidationResult(true, null);
            }

            phoneNumberString = phoneNumberString.Trim();
            phoneNumberString = phoneNumberString.Replace(" ", "");

            if (!Regex.IsMatch(phoneNumberString, "^\\+?\\d+$"))
            {
                // Failures here and below carry no error message.
                return new ValidationResult(false, null);
            }

            if (phoneNumberString.StartsWith("+"))
            {
                phoneNumberString = phoneNumberString.Substring(1);
            }

            long x;
            // TryParse leaves 0 on failure, so an all-zero number, or one too long for a long, is
            // rejected by the check below.
            long.TryParse(phoneNumberString, out x);
            if (x == 0)
            {
                return new ValidationResult(false, null);
            }

            const int minimumNumberLength = 6;
            if (phoneNumberString.Length < minimumNumberLength)
            {
                return new ValidationResult(false, null);
            }

            // Tries prefixes of one, two and three digits; for example, "4512345678" tries 4, 45
            // and 451, and the first prefix whose country check passes makes the number valid.
            for (int i = 1; i < 4; i++)
            {
                int parsedInt = int.Parse(phoneNumberString.Substring(0, i));

                if (PhoneUtils.PhoneCodeExist(parsedInt))
                {
                    if (PhoneUtils.IsPhoneValidByCountryCode(parsedInt, phoneNumberString.Substring(i)))
                        return new ValidationResult(true, null);
                }
            }

            return new ValidationResult(false, null);
        }
    }
}
