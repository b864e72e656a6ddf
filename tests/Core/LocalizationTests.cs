/*
 * Checks that LocalizedResources looks up a key from the Lang resources in the culture it is
 * given. It also checks that it falls back to the neutral texts for a culture without texts of its
 * own, and still yields a culture and texts when given null. Finally, it checks that a
 * CultureChangedMessage sent through MessagingCenter switches an instance that already exists and
 * raises PropertyChanged on it.
 */
using System.Globalization;
using Bridario.MobileApp.Client.AppToolKit.Assets.Languages;
using Bridario.MobileApp.Client.Infrastructure.Localization;
using Xamarin.Forms;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// Its own collection with parallel runs turned off, so the broadcast cannot switch the
    /// instances used by other tests while they run.
    /// </summary>
    [CollectionDefinition("culture", DisableParallelization = true)]
    public class CultureCollection { }

    // A language change reaches every LocalizedResources alive, so these run alone.
    [Collection("culture")]
    public class LocalizationTests
    {
        [Fact]
        public void A_key_is_read_in_English_and_in_French()
        {
            Assert.Equal("Verified identity", new LocalizedResources(typeof(Lang), CultureInfo.GetCultureInfo("EN"))["Verified_identity"]);
            Assert.Equal("Identité vérifiée", new LocalizedResources(typeof(Lang), CultureInfo.GetCultureInfo("FR"))["Verified_identity"]);
            // TN has no texts of its own: it shows the neutral (English) ones.
            Assert.Equal("Verified identity", new LocalizedResources(typeof(Lang), new CultureInfo("tn"))["Verified_identity"]);
        }

        [Fact]
        public void No_culture_yet_still_gives_a_culture_and_texts()
        {
            // A null culture must still give a non-null CurrentCultureInfo and a non-empty text
            // for a known key.
            var resources = new LocalizedResources(typeof(Lang), null);
            Assert.NotNull(resources.CurrentCultureInfo);
            Assert.False(string.IsNullOrEmpty(resources["Verified_identity"]));
        }

        [Fact]
        public void A_language_change_reaches_existing_resources()
        {
            var resources = new LocalizedResources(typeof(Lang), CultureInfo.GetCultureInfo("EN"));
            var raised = false;
            resources.PropertyChanged += (s, e) => raised = true;

            // The message is sent with an object sender and an empty message name; the instance
            // built above has to be listening already for the three asserts below to pass.
            MessagingCenter.Send<object, CultureChangedMessage>(new object(), string.Empty, new CultureChangedMessage("FR"));

            Assert.True(raised);
            // The "FR" carried by the message comes back as the culture name "fr".
            Assert.Equal("fr", resources.CurrentCultureInfo.Name);
            Assert.Equal("Identité vérifiée", resources["Verified_identity"]);
        }
    }
}
