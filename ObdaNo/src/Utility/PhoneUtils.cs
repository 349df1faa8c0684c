/*
 * Validates phone numbers against a small table of calling codes. A code outside the table is
 * unknown to both methods.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObdaNo.Utility
{
    public static class PhoneUtils
    {
        /// <summary>
        /// Calling codes with the lengths a national number may have after them.
        /// </summary>
        private static readonly Dictionary<int, int[]> NationalNumberLengths = new Dictionary<int, int[]>
        {
            { 31, new[] { 9 } },
            { 44, new[] { 9, 10 } },
            { 45, new[] { 8 } },
            { 46, new[] { 7, 8, 9 } },
            { 47, new[] { 8 } },
            { 358, new[] { 5, 6, 7, 8, 9, 10 } }
        };

        public static bool PhoneCodeExist(int code)
        {
            return NationalNumberLengths.ContainsKey(code);
        }

        public static bool IsPhoneValidByCountryCode(int code, string nationalNumber)
        {
            // Only the length is checked, so the number must be passed without the code, spaces or
            // signs. For example, code 45 with "12345678" gives true, code 46 with ten characters
            // gives false, and an unlisted code gives false.
            return NationalNumberLengths.TryGetValue(code, out int[] lengths) && lengths.Contains(nationalNumber.Length);
        }
    }
}
