using System.Globalization;
using System.Resources;
using System.Threading;
using WelralinPrint = Galbemex.Welralin.Resources.Localization.Resources.WelralinPrint.Resources;

namespace Galbemex.Welralin.Resources.Localization
{
    /// <summary>
    /// Static lookup facade over the resource manager of the WelralinPrint resources class; every
    /// method returns the entry for the given key, falling back through parent cultures.
    /// </summary>
    public class ResourceManager
    {
        private static System.Resources.ResourceManager _systemResourceManager;

        /// <summary>
        /// Lazy cache without locking; two threads racing here only assign the same instance twice.
        /// </summary>
        private static System.Resources.ResourceManager WelralinPrintResourceManager =>
            _systemResourceManager ?? (_systemResourceManager = WelralinPrint.ResourceManager);

        public static string Get(string name)
        {
            return WelralinPrintResourceManager.GetString(name);
        }

        public static string Get(string name, string culture)
        {
            // Empty or null culture falls back to the current UI culture.
            if (string.IsNullOrEmpty(culture))
            {
                return WelralinPrintResourceManager.GetString(name);
            }
            else
            {
                // Throws CultureNotFoundException for an unknown culture name.
                var cult = new CultureInfo(culture);
                return WelralinPrintResourceManager.GetString(name, cult);
            }

        }

        public static string GetCurrent(string name)
        {
            return WelralinPrintResourceManager.GetString(name, Thread.CurrentThread.CurrentCulture);
        }
    }
}
