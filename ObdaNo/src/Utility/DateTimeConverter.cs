using System;
using System.Globalization;

namespace ObdaNo.Utility
{
    public static class DateTimeConverter
    {
        /// <summary>
        /// The ISO 8601 text the service takes as a signing's StartDate.
        /// </summary>
        public static string convertDateTime(DateTime dateTime)
        {
            return dateTime.ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
