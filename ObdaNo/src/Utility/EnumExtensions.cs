using System;
using System.Collections.Generic;

namespace ObdaNo.Utility
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Each member's value with the localized text of resource TYPENAME_MEMBERNAME, or the
        /// member's name where there is no such resource.
        /// </summary>
        public static Dictionary<int, string> GetEnumDescriptionsLocalized(Type enumType)
        {
            var descriptions = new Dictionary<int, string>();
            foreach (object value in Enum.GetValues(enumType))
            {
                string name = Enum.GetName(enumType, value);
                string text = Galbemex.Welralin.Resources.Localization.ResourceManager.Get((enumType.Name + "_" + name).ToUpperInvariant());
                descriptions[Convert.ToInt32(value)] = text ?? name;
            }
            return descriptions;
        }
    }
}
