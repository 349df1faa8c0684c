/*
 * Loads and stores the user's locale settings as XML in isolated storage scoped to the current
 * user and assembly. Constructing a LocalizationModel reads that file, or writes en-US defaults
 * when it is absent. After a read, the phone code is derived from the locale rather than taken
 * from the file. SaveLocalization replaces the whole file with one locale used for both Locale and
 * LocaleUI.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;

namespace ObdaNo.Models
{
    [XmlRoot]
    public class LocaleSettingsDTO
    {
        [XmlElement]
        public string Locale { get; set; }
        [XmlElement]
        public string LocaleUI { get; set; }

        /// <summary>
        /// SaveLocalization never sets it; LoadLocalization fills it from Locale, and for a locale
        /// outside its list it keeps whatever the file held.
        /// </summary>
        public string PhoneCode { get; set; }
    }

    public class LocalizationModel
    {
        const string UserLocaleData = "WelralinUserLocaleData";
        public LocaleSettingsDTO LocaleSettings;

        public LocalizationModel()
        {
            LoadLocalization();

        }

        void LoadLocalization()
        {
            using (IsolatedStorageFile userFile = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!userFile.FileExists(UserLocaleData))
                {
                    LocaleSettings = new LocaleSettingsDTO { Locale = "en-US", LocaleUI = "en-US", PhoneCode= "+44" };
                    // The save result is ignored, so a failed write still leaves the defaults in
                    // memory, and the next load tries again.
                    SaveLocalization(LocaleSettings.Locale);
                    return;
                }

                using (var stream = userFile.OpenFile(UserLocaleData, FileMode.Open))
                {
                    var serializer = new XmlSerializer(typeof(LocaleSettingsDTO));
                    // Deserialize throws on a malformed file, and that exception leaves the
                    // constructor.
                    LocaleSettings = serializer.Deserialize(stream) as LocaleSettingsDTO;

                    // update phone code
                    if (LocaleSettings.Locale == "en-US")
                    {
                        // For example, a file with Locale da-DK ends up with PhoneCode +45, while
                        // en-US maps to +44, matching the defaults above.
                        LocaleSettings.PhoneCode = "+44";
                    }
                    else if (LocaleSettings.Locale == "da-DK")
                    {
                        LocaleSettings.PhoneCode = "+45";
                    }
                    else if (LocaleSettings.Locale == "nb-NO")
                    {
                        LocaleSettings.PhoneCode = "+47";
                    }
                    else if (LocaleSettings.Locale == "sv")
                    {
                        LocaleSettings.PhoneCode = "+46";
                    }
                    else if (LocaleSettings.Locale == "fi")
                    {
                        LocaleSettings.PhoneCode = "+358";
                    }
                    else if (LocaleSettings.Locale == "nl")
                    {
                        LocaleSettings.PhoneCode = "+31";
                    }
                }

            }
        }

        public static bool SaveLocalization(String locale)
        {
            try
            {
                using (IsolatedStorageFile userFile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    using (var stream = userFile.OpenFile(UserLocaleData, FileMode.Create, FileAccess.Write))
                    {
                        var serializer = new XmlSerializer(typeof(LocaleSettingsDTO));
                        // FileMode.Create truncates any existing file, so every earlier setting is
                        // replaced.
                        serializer.Serialize(stream, new LocaleSettingsDTO { Locale = locale, LocaleUI = locale });
                    }

                }
                return true;
            }
            catch
            {
                // Any storage or serialization failure is reported as false rather than thrown.
                return false;
            }

        }
    }
}
