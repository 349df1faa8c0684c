/*
 * Pairs a callback type value with a URL string.
 */
using ObdaNo.Models.WelralinEnums;

namespace ObdaNo.Models
{
    public class Callback
    {
        public CallBackTypeEnum type { get; set; }
        public string Url { get; set; }
    }
}
