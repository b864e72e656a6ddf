/*
 * UI tests that drive the client app's profile tab through its real views and view models, then
 * check the outcome in three places: the in-process server state (`session.State`, read only under
 * its `Sync` lock), the device cache (`CacheServices`) and the in-memory current user. Each test
 * opens the profile tab with `OpenProfile`, acts through sheet views found by `InSheet` and fired
 * with `Click` or `Tap`, and matches toasts shown after a mark taken just before the action. Work
 * on UI objects goes through `FormsPlatform.Invoke`, and waits poll with `FormsPlatform.WaitFor`.
 * Tests that change shared settings restore them in `finally` blocks, and tests that sign out come
 * back as a guest so the next test finds a home page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridario.MobileApp.Client.AppToolKit.Assets.Themes;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._1_Sign_In_VIewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Host.Forms;
using Xamarin.Forms;
using Xunit;
using static Bridario.MobileApp.Client.Tests.Ui;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>The profile tab's settings: phone number, language, theme, log out, delete account, small jobs.</summary>
    [Collection("app")]
    public class SettingsJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit passes this in from the "app" collection, so every class in that collection shares
        /// one app and one server state, and its tests run one at a time.
        /// </summary>
        readonly AppSession session;

        public SettingsJobsTests(AppSession session) => this.session = session;

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so every test ends
        /// by returning to the home page.
        /// </summary>
        public void Dispose() => session.BackToHome();

        /// <summary>A new client account, signed in as the sign-up pages leave it.</summary>
        User SignUp() => session.SignUpAsync(UserType.User).Result;

        /// <summary>Opens the profile tab of the home page and pulls it to refresh, as the user does after
        /// signing in; returns its view and view model once they show <paramref name="userId"/>.</summary>
        (ProfilePage page, ProfilePage_ViewModel vm) OpenProfile(Guid userId)
        {
            var home = FormsPlatform.WaitForPage<HomePage>();
            Assert.NotNull(home);
            ProfilePage page = null;
            // The home detail is a `NavigationPage` whose root is a `TabbedPage`; its fifth child
            // (index 4) is selected as the profile tab.
            FormsPlatform.Invoke(() => { var tabs = (TabbedPage)((NavigationPage)home.Detail).RootPage; tabs.CurrentPage = tabs.Children[4]; });
            // Polls until that child's content is a `ProfilePage`; `page` is assigned inside the
            // lambda, so it is set once the wait succeeds.
            Assert.True(FormsPlatform.WaitFor(() => (page = ((ContentPage)((TabbedPage)((NavigationPage)home.Detail).RootPage).Children[4]).Content as ProfilePage) != null), "no profile tab");
            var vm = FormsPlatform.Invoke(() => (ProfilePage_ViewModel)page.BindingContext);
            FormsPlatform.Invoke(() => vm.RefreshCommand.Execute(null));
            // Waiting for both the matching id and the end of the refresh keeps a profile left
            // over from an earlier user from being read.
            Assert.True(FormsPlatform.WaitFor(() => vm.Id == userId && !vm.IsRefreshing), "the profile is not the user's");
            return (page, vm);
        }

        /// <summary>
        /// Polls the whole element tree under the page's `bottomSheet` for the first element of
        /// type `T`; it fails with the type's name if none shows up in time.
        /// </summary>
        static T InSheet<T>(ProfilePage page) where T : Element
        {
            T found = null;
            Assert.True(FormsPlatform.WaitFor(() => (found = Tree(page.FindByName<BottomSheet>("bottomSheet")).OfType<T>().FirstOrDefault()) != null), typeof(T).Name + " not shown");
            return found;
        }

        /// <summary>
        /// Without a name this fires the last `Button` in the view's tree, which the sheet views
        /// use as their send or confirm button; with a name it looks the button up by its name.
        /// </summary>
        static void Click(Element view, string name = null) => FormsPlatform.Invoke(() =>
            ((IButtonController)(name == null ? Tree(view).OfType<Button>().Last() : view.FindByName<Button>(name))).SendClicked());

        /// <summary>
        /// Fires only the tap recognizers attached to the view itself, each on the UI thread; a
        /// view without any is left untapped and no error is raised.
        /// </summary>
        static void Tap(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                FormsPlatform.Invoke(() => tap.SendTapped(view));
        }

        /// <summary>Types a new number in the change-number sheet and sends it; returns the toast mark.</summary>
        static int AskNewNumber(ProfilePage page, ProfilePage_ViewModel vm, string phone)
        {
            FormsPlatform.Invoke(() => vm.OpenBottomSheetCommand.Execute("changephonenumber"));
            var request = InSheet<ChangePhoneNumber_RequestView>(page);
            // The mark is taken before the number is typed and sent, so `ShownSince` only counts
            // toasts caused by this request.
            var mark = Toasts.Count;
            FormsPlatform.Invoke(() => request.FindByName<Entry>("phoneNumberEntry").Text = phone);
            Click(request);
            return mark;
        }

        [Fact]
        public void UserChangesHisPhoneNumberWithTheCodeSentToTheNewOne()
        {
            var user = SignUp();
            var (page, vm) = OpenProfile(user.Id);
            var phone = AppSession.NewPhone();
            var mark = AskNewNumber(page, vm, phone);
            var confirm = InSheet<ChangePhoneNumber_ConfirmView>(page);
            string code;
            // The code is read from the server's OTP store keyed by the new number, which shows it
            // was issued for that number and not the old one.
            lock (session.State.Sync) code = session.State.ChangeNumberOtps[phone].Code;
            FormsPlatform.Invoke(() =>
            {
                // The four entries take one digit each, in order; a code shorter than four
                // characters would throw here.
                var names = new[] { "firstCase_Entry", "secondCase_Entry", "thirdCase_Entry", "fourthCase_Entry" };
                for (int i = 0; i < 4; i++) confirm.FindByName<Entry>(names[i]).Text = code[i].ToString();
            });
            Click(confirm);

            Assert.True(Toasts.ShownSince(mark, "congratulations_your_phonenumber_successfully"));
            // The change has to reach the server record, the in-memory current user and the cached
            // `User` row alike.
            lock (session.State.Sync) Assert.Equal(phone, session.State.FindUser(user.Id).PhoneNumber);
            Assert.Equal(phone, FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.PhoneNumber));
            Assert.Equal(phone, session.Run(async () => (await CacheServices<User>.GetDataAsync(DataTableName.User)).PhoneNumber).Result);
        }

        [Theory]
        [InlineData("short", "you_have_correct_phone_number")]
        [InlineData("own", "you_have_correct_phone_number")]
        [InlineData("taken", "sorry_phonenumber_exist")]
        public void ChangingToAShortTheSameOrATakenNumberIsRefused(string which, string toast)
        {
            // The other account is made first, so the account made after it is the one left signed
            // in; its number then serves as the taken one.
            var other = which == "taken" ? SignUp() : null;
            var user = SignUp();
            var (page, vm) = OpenProfile(user.Id);
            var phone = which == "short" ? "2345678" : which == "own" ? user.PhoneNumber : other.PhoneNumber;
            var mark = AskNewNumber(page, vm, phone);
            Assert.True(Toasts.ShownSince(mark, toast));
            // A refused number must not lead to the confirm view, and no OTP may be stored for it.
            Assert.False(FormsPlatform.Invoke(() => Tree(page).OfType<ChangePhoneNumber_ConfirmView>().Any()));
            lock (session.State.Sync) Assert.False(session.State.ChangeNumberOtps.ContainsKey(phone));
        }

        [Fact]
        public void FrenchChangesTheTextsArabicTurnsThemRightToLeftAndEnglishBringsThemBack()
        {
            // Runs as whoever is signed in, without signing up, since only display settings
            // change.
            var (page, vm) = OpenProfile(FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id));
            // Keeps the English text of the `Language` resource so the return to English can be
            // checked against it.
            var english = FormsPlatform.Invoke(() => vm.Resources["Language"]);
            void Choose(string frame)
            {
                FormsPlatform.Invoke(() => vm.ChangeLangCommand.Execute(page.FindByName<BottomSheet>("bottomSheet")));
                var view = InSheet<LangSettingView>(page);
                // Waits until the sheet marks the current language by disabling its frame; the
                // condition holds once one of the three frames differs from the others.
                Assert.True(FormsPlatform.WaitFor(() => view.FindByName<Frame>("EnLangeFrame").IsEnabled != view.FindByName<Frame>("TnLangeFrame").IsEnabled
                    || !view.FindByName<Frame>("FrLangeFrame").IsEnabled), "the current language is not marked");
                Tap(view.FindByName<Frame>(frame));
            }
            try
            {
                var mark = Toasts.Count;
                Choose("FrLangeFrame");
                Assert.True(FormsPlatform.WaitFor(() => vm.Resources["Language"] == "Langue"), "not in French");
                Assert.True(Toasts.ShownSince(mark, "language changed successfully!"));
                // Tunisian Arabic ("tn"): the layout turns right to left (the app ships no Arabic texts).
                Choose("TnLangeFrame");
                Assert.True(FormsPlatform.WaitFor(() => page.FindByName<StackLayout>("stack").FlowDirection == FlowDirection.RightToLeft), "not right to left");
                Assert.Equal("tn", session.Run(async () => (await CacheServices<System.Globalization.CultureInfo>.GetDataAsync(DataTableName.CurrentThreadLanguage)).Name).Result);
            }
            finally
            {
                // Switching back in `finally` leaves later tests in the collection with English
                // texts even if an assertion above failed.
                Choose("EnLangeFrame");
            }
            Assert.True(FormsPlatform.WaitFor(() => vm.Resources["Language"] == english && page.FindByName<StackLayout>("stack").FlowDirection != FlowDirection.RightToLeft), "not back in English");
            Assert.True(FormsPlatform.WaitFor(() => !page.FindByName<BottomSheet>("bottomSheet").IsOpen), "the sheet stayed open");
        }

        /// <summary>
        /// The background colour the app is using right now, read from the application resources.
        /// </summary>
        static Color Background => FormsPlatform.Invoke(() => (Color)Application.Current.Resources["BackgroundColor"]);

        [Fact]
        public void TheProfileSwitchTurnsTheAppDarkAndBackLight()
        {
            var (page, vm) = OpenProfile(FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id));
            // Reference colours come from fresh theme dictionaries rather than fixed values.
            var light = (Color)new LightTheme()["BackgroundColor"];
            var dark = (Color)new DarkTheme()["BackgroundColor"];
            Assert.Equal(light, Background);
            var toggle = FormsPlatform.Invoke(() => Tree(page).OfType<global::Switch.CustomSwitch>().Single());
            try
            {
                Tap(toggle);
                Assert.True(vm.IsDarkTheme);
                Assert.Equal(dark, Background);
                // The saved `AppTheme` preference is 1 for dark and 0 for light; -1 would mean it
                // was never saved.
                Assert.Equal(1, Xamarin.Essentials.Preferences.Get("AppTheme", -1));
            }
            finally
            {
                // Taps only while still dark, since a tap on a light switch would turn the app
                // dark.
                if (FormsPlatform.Invoke(() => toggle.IsToggled)) Tap(toggle);
            }
            Assert.Equal(light, Background);
            Assert.Equal(0, Xamarin.Essentials.Preferences.Get("AppTheme", -1));
        }

        /// <summary>Confirms the sheet's question (log out / delete) and waits for the sign-in page.</summary>
        static void ConfirmAndWaitForSignIn(ProfilePage page)
        {
            Click(InSheet<ConfirmView>(page), "confirmBtn");
            Assert.True(FormsPlatform.WaitFor(() => Top is Sign_In_Page), "not on the sign-in page");
        }

        /// <summary>Leaves the sign-in page as a guest ("not now"), as the other jobs expect a home page.</summary>
        static void BackHomeAsGuest()
        {
            // If the sign-in page never appears, this returns without asserting, so from a
            // `finally` it adds no second failure on top of the test's own.
            if (!FormsPlatform.WaitFor(() => Top is Sign_In_Page)) return;
            FormsPlatform.Invoke(() => ((Sign_In_ViewModel)Top.BindingContext).NotNowCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage), "not back home");
        }

        static HashSet<string> PushTopics()
        {
            var push = Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current;
            // Reads the plugin's private `topics` field by reflection; the cast assumes it is a
            // `HashSet<string>`.
            var topics = (HashSet<string>)push.GetType().GetField("topics", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(push);
            // Copies the set under its own lock, so callers work on a snapshot.
            lock (topics) return new HashSet<string>(topics);
        }

        bool HasToken(Guid id)
        {
            // True while the server holds any token for the user, meaning a session is still open.
            lock (session.State.Sync) return session.State.Tokens.Values.Any(t => t.UserId == id);
        }

        [Fact]
        public void LogOutEndsTheSessionOnTheServerAndForgetsTheUserOnTheDevice()
        {
            var user = SignUp();
            var (page, vm) = OpenProfile(user.Id);
            Assert.True(HasToken(user.Id));
            var topic = "userId_" + user.Id;
            // Dependencies are set up again before waiting, and the wait then needs the user's
            // topic to be subscribed.
            FormsPlatform.Invoke(() => GlobalServices.InitDependencies());
            Assert.True(FormsPlatform.WaitFor(() => PushTopics().Contains(topic)), "the user's push topic was not subscribed");
            FormsPlatform.Invoke(() => vm.LogOutCommand.Execute(page.FindByName<BottomSheet>("bottomSheet")));
            try
            {
                ConfirmAndWaitForSignIn(page);
                // Signing out must both drop the server tokens and reset the current user's id to
                // `Guid.Empty`.
                Assert.True(FormsPlatform.WaitFor(() => !HasToken(user.Id) && AppConfigCurrentUser.CurrentUser.Id == Guid.Empty), "still signed in");
                Assert.Null(session.Run(() => CacheServices<User>.GetDataAsync(DataTableName.User)).Result);
                // Logging out leaves the account active, unlike deleting it.
                lock (session.State.Sync) Assert.True(session.State.FindUser(user.Id).IsActive);
                Assert.DoesNotContain(topic, PushTopics());
            }
            finally { BackHomeAsGuest(); }
        }

        [Fact]
        public void DeleteAccountSignsOutAndDeactivatesTheAccount()
        {
            var user = SignUp();
            var (page, vm) = OpenProfile(user.Id);
            FormsPlatform.Invoke(() => vm.DeleteAccountCommand.Execute(page.FindByName<BottomSheet>("bottomSheet")));
            try
            {
                ConfirmAndWaitForSignIn(page);
                // Deactivation is polled because it can land after the sign-in page appears.
                Assert.True(FormsPlatform.WaitFor(() => { lock (session.State.Sync) return !session.State.FindUser(user.Id).IsActive; }), "the account is still active");
                Assert.False(HasToken(user.Id));
                // After deletion the number no longer finds an account on the server.
                lock (session.State.Sync) Assert.Null(session.State.FindByPhone(user.PhoneNumber));
            }
            finally { BackHomeAsGuest(); }
        }

        [Fact]
        public void TheFlyoutOpensAndTheProfileShowsTheVersionAndTheComingSoonNote()
        {
            var (page, vm) = OpenProfile(FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id));
            // The version the profile shows must be the one `VersionTracking` reports.
            Assert.Equal(Xamarin.Essentials.VersionTracking.CurrentVersion, FormsPlatform.Invoke(() => vm.AppVersion));
            var mark = Toasts.Count;
            // The bottom-view command only shows a "coming soon" toast.
            FormsPlatform.Invoke(() => vm.OpenViewonButtomCommand.Execute(null));
            Assert.True(Toasts.ShownSince(mark, "Feature_Available_Soon"));

            var home = FormsPlatform.WaitForPage<HomePage>();
            // The flyout is opened through the default page's view model, reached via the static
            // `CatStackRef`.
            FormsPlatform.Invoke(() => ((ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels.DefaultPage_ViewModel)
                DefaultPage.CatStackRef.BindingContext).PresentFlyoutMenuCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => home.IsPresented), "the flyout did not open");
            // Closes the flyout again so later tests start without it.
            FormsPlatform.Invoke(() => home.IsPresented = false);
        }

        [Theory]
        [InlineData("1.0.0", false)]
        [InlineData("1.0.1", true)]
        [InlineData("1.1.0", true)]
        [InlineData("2.0.0", true)]
        [InlineData("0.5.0", false)]
        public void TheProfileFlagsAnUpdateWhenTheStoreHasANewerVersion(string published, bool flagged)
        {
            // The installed version is fixed at 1.0.0; for example, a published 1.0.1 must be
            // flagged, while 1.0.0 or 0.5.0 must not.
            Assert.Equal("1.0.0", Xamarin.Essentials.VersionTracking.CurrentVersion);
            Server.AppUpdate android;
            // `Single` requires exactly one Android entry in the seeded update settings.
            lock (session.State.Sync) android = session.State.Seed.Settings.AppUpdates.Single(u => u.UpdateOS == global::Server.UpdateOsType.Android);
            try
            {
                lock (session.State.Sync) android.Version = published;
                // The app fetches the update info again after the server's version changes and
                // before the profile opens, so the profile reads the new value.
                session.Run(ClientApp.Services.AppServices.GeneralSettingsServices.GetAppUpdateAsync).Wait();
                var (page, vm) = OpenProfile(FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id));
                Assert.True(FormsPlatform.WaitFor(() => !vm.IsRefreshing));
                Assert.Equal(flagged, FormsPlatform.Invoke(() => vm.IsNewUpdate));
            }
            finally
            {
                // Puts the published version back and fetches it again, so later tests see no
                // pending update.
                lock (session.State.Sync) android.Version = "1.0.0";
                session.Run(ClientApp.Services.AppServices.GeneralSettingsServices.GetAppUpdateAsync).Wait();
            }
        }
    }
}
