/*
 * Checks that ResourceManager gives English text for "da-DK" and for an empty culture name, and
 * null for an unknown key.
 */
using Galbemex.Welralin.Resources.Localization;
using Xunit;

namespace WelralinPrint.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void Get_ReadsTheEmbeddedResources_ForAnyCulture()
        {
            Assert.Equal("Welralin Print", ResourceManager.Get("Title"));
            Assert.Equal("Log in", ResourceManager.Get("Login", "da-DK"));
            Assert.Equal("Log in", ResourceManager.Get("Login", ""));
            Assert.Equal("New document: {0}", ResourceManager.GetCurrent("TrayMessageNewDocument"));
            Assert.Null(ResourceManager.Get("NoSuchKey"));
        }
    }
}
