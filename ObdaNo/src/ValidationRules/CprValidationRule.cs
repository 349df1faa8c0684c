/*
 * WPF validation rule for a CPR value. Empty input passes; otherwise the value needs six digits,
 * an optional dash and four digits, with a real day and month in the first four digits.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace ObdaNo.ValidationRules
{
    public class CprValidationRule : ValidationRule
    {
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string cpr = value as string;

            if (string.IsNullOrEmpty(cpr))
            {
                return new ValidationResult(true, null);
            }

            if (!Regex.IsMatch(cpr, "^\\d{6}-?\\d{4}$"))
            {
                return new ValidationResult(false, ErrorMessage);
            }

            string cprAsNum = cpr.Replace("-", "");
            if (cprAsNum.Length != 10 || !cprAsNum.All(Char.IsDigit))
            {
                return new ValidationResult(false, ErrorMessage);
            }
            // The first two digits are the day and the next two the month; for example,
            // "3104121234" gives day 31, month 4.
            int day = int.Parse(cprAsNum.Substring(0, 2));
            int month = int.Parse(cprAsNum.Substring(2, 2));
            if (month < 1 || month > 12)
            {
                return new ValidationResult(false, ErrorMessage);
            }

            // The leap year 2000 is used, so day 29 is accepted for month 2, while day 31 in month
            // 4 fails.
            int daysInMonth = DateTime.DaysInMonth(2000, month);
            if (day > 0 && day <= daysInMonth)
            {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, ErrorMessage);
        }
    }
}
