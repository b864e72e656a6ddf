using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xunit;

namespace Bridario.MobileApp.Client.Tests
{
    public class ResourcesTests
    {
        static readonly Assembly App = typeof(Images).Assembly;

        [Fact]
        public void EveryEmbeddedImageThatImagesNamesResolves()
        {
            var names = typeof(Images).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => (string)p.GetValue(null))
                .Where(v => v.StartsWith("resource://"))
                .ToList();
            Assert.NotEmpty(names);
            var missing = names.Where(n =>
            {
                using var s = App.GetManifestResourceStream(n.Substring("resource://".Length));
                return s == null || s.Length == 0;
            }).ToList();
            Assert.Empty(missing);
        }

        [Theory]
        [InlineData("en", "English")]
        [InlineData("fr", "Français")]
        [InlineData("tn", "English")]
        public void TextsComeInTheLanguageAsked(string culture, string currentLang)
        {
            var texts = new ResourceManager("Bridario.MobileApp.Client.AppToolKit.Assets.Languages.Lang", App);
            Assert.Equal(currentLang, texts.GetString("current_lang", new CultureInfo(culture)));
        }
    }
}
