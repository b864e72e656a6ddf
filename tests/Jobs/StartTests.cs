/*
 * Checks the app's start through the shared xunit "app" session, which holds the seeded server
 * state and signs users up, while FormsPlatform reads the UI on its thread and polls until a
 * condition holds. The first test compares the home page's category buttons with the seed's
 * top-level categories, then signs up, resets the current user, restarts the host and waits for a
 * new home page with that user. The second test replaces the cached user with a kept profile
 * holding only a numeric phone, restarts, and waits for sign-in as that user.
 */
using System;
using System.Linq;
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Host;
using Host.Forms;
using Xamarin.Forms;
using Xunit;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>The start: splash screen, then home as a guest, or as the cached user on the next start.</summary>
    [Collection("app")]
    public class StartTests
    {
        readonly AppSession session;

        public StartTests(AppSession session) => this.session = session;

        /// <summary>
        /// Only buttons nested one StackLayout deep in CatStackRef are read, each by its
        /// "catNameLabel" text.
        /// </summary>
        static string[] HomeCategoryNames() => FormsPlatform.Invoke(() =>
            DefaultPage.CatStackRef.Children.OfType<StackLayout>().SelectMany(l => l.Children).OfType<CategoryButton>()
                .Select(b => b.FindByName<Label>("catNameLabel").Text).ToArray());

        [Fact]
        public void GuestHomeHoldsTheServersCategoriesAndTheNextStartFindsTheCachedUser()
        {
            string[] fathers;
            // The seed is shared, so it is read under its Sync lock; only categories without a
            // ParentId count.
            lock (session.State.Sync)
                fathers = session.State.Seed.Categories.Where(c => c.ParentId == null).Select(c => c.Name).ToArray();
            // Waiting on the count first keeps the sorted comparison from running against a
            // half-built list.
            Assert.True(FormsPlatform.WaitFor(() => HomeCategoryNames().Length == fathers.Length), "home shows no categories");
            Assert.Equal(fathers.OrderBy(n => n), HomeCategoryNames().OrderBy(n => n));

            var user = session.SignUpAsync(UserType.User).Result;
            // The home page from before the restart is kept so the wait can require a different
            // HomePage instance.
            var guestHome = FormsPlatform.WaitForPage<HomePage>();
            // Clearing the in-memory user makes the restart load it from the cache.
            AppConfigCurrentUser.RestCurrentUser();
            AppHost.Start();
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Screen.ShownPages.OfType<HomePage>().Any(h => h != guestHome)
                && !AppConfigCurrentUser.IsTempAccount && AppConfigCurrentUser.CurrentUser.Id == user.Id, TimeSpan.FromSeconds(60)));
        }

        [Fact]
        public void AUserOfThePreviousVersionIsSignedInAtTheNextStartFromTheProfileItKept()
        {
            // The phone must be all digits, since it is parsed as a long when the profile is
            // written.
            var user = session.SignUpAsync(UserType.User, phone: "216" + AppSession.NewPhone()).Result;
            session.Run(async () =>
            {
                // With the User table gone, only the userProfile entry can identify the user.
                await CacheServices<object>.RemoveDataAsync(DataTableName.User);
                // The previous version kept the phone as a number.
                await CacheServices<object>.PostDataAsync(new { PhoneNumber = long.Parse(user.PhoneNumber) }, DataTableName.userProfile);
            }).Wait();
            AppConfigCurrentUser.RestCurrentUser();
            AppHost.Start();
            Assert.True(FormsPlatform.WaitFor(() => !AppConfigCurrentUser.IsTempAccount && AppConfigCurrentUser.CurrentUser.Id == user.Id, TimeSpan.FromSeconds(60)),
                "not signed in as the previous version's user");
        }
    }
}
