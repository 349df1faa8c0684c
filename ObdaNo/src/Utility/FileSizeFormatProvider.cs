/*
 * Used as the provider in string.Format: GetFormat hands itself out as the ICustomFormatter, and
 * Format divides by 1024 until the value is below 1024 or the unit is GB.
 */
using System;

namespace ObdaNo.Utility
{
    /// <summary>
    /// Formats a byte count with "{0:fs}" as bytes, KB, MB or GB; other formats pass through.
    /// </summary>
    public class FileSizeFormatProvider : IFormatProvider, ICustomFormatter
    {
        private static readonly string[] Units = { "bytes", "KB", "MB", "GB" };

        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Any format other than "fs" goes to the argument's own ToString with that format;
            // null gives an empty string.
            if (format != "fs" || !(arg is IConvertible))
            {
                return arg is IFormattable formattable ? formattable.ToString(format, null) : arg?.ToString() ?? string.Empty;
            }

            decimal size = Convert.ToDecimal(arg);
            int unit = 0;
            // For example, 1536 gives 1.5 then "1.5 KB". 1099511627776 stops at the last unit and
            // gives "1024 GB".
            while (size >= 1024 && unit < Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return string.Format("{0:0.##} {1}", size, Units[unit]);
        }
    }
}
