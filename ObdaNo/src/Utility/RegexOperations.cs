using System.Text.RegularExpressions;

namespace ObdaNo.Utility
{
    public static class RegexOperations
    {
        private static Regex _displayFileName;

        public static void Init()
        {
            if (_displayFileName == null)
            {
                _displayFileName = new Regex(@"([^\\/]*?)(\.pdf)?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }

        /// <summary>
        /// The file's name without folder and .pdf extension, from a full path or a bare name.
        /// </summary>
        public static string ExtractDisplayFileName(string fileName)
        {
            return _displayFileName.Match(fileName).Groups[1].Value;
        }
    }
}
