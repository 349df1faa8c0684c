/*
 * Saves a locale and checks that a new LocalizationModel reads it back with its country's phone
 * code: +45 for da-DK and +358 for fi.
 */
using ObdaNo.Models;
using Xunit;

namespace WelralinPrint.Tests
{
    public class LocalizationModelTests
    {
        [Fact]
        public void SavedLocale_ComesBackWithItsPhoneCode()
        {
            try
            {
                Assert.True(LocalizationModel.SaveLocalization("da-DK"));
                LocaleSettingsDTO settings = new LocalizationModel().LocaleSettings;
                Assert.Equal("da-DK", settings.Locale);
                Assert.Equal("+45", settings.PhoneCode);

                LocalizationModel.SaveLocalization("fi");
                Assert.Equal("+358", new LocalizationModel().LocaleSettings.PhoneCode);
            }
            finally
            {
                // Restores en-US so the locale saved here doesn't leak into other tests.
                LocalizationModel.SaveLocalization("en-US");
            }
        }
    }
}
