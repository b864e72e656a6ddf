using System.Linq;
using System.Reflection;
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
                // A null stream means no resource has that name, and a zero length means the
                // resource is empty.
                return s == null || s.Length == 0;
            }).ToList();
            Assert.Empty(missing);
        }
    }
}
