/*
 * Drives the account flows through the app's real pages and view models against the in-memory
 * server state held by the shared session. Each flow opens the sign-in page as a log-out does,
 * acts through bound properties, commands or button clicks, and waits for the expected page to
 * come on top. It then checks AppConfigCurrentUser and the server's user records. UI work goes
 * through FormsPlatform.Invoke on the Forms thread, and WaitFor reports whether a condition came
 * true in time. Server state is read and changed only under session.State.Sync, because the app
 * writes it from other threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._1_Sign_In_VIewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._2_Setup_Profile_ViewModels.Widgets_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile.Widgets;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Expiration_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ExpirationPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Host;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Host.Forms;
using Xamarin.Forms;
using Xunit;
using static Bridario.MobileApp.Client.Tests.Ui;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>The account jobs: sign in (phone + OTP, third party), sign up, guest, and the start-up routing.</summary>
    [Collection("app")]
    public class AccountJobsTests
    {
        /// <summary>
        /// xUnit injects the shared session of the "app" collection, so the signed-up users and
        /// server state persist across the tests of every class in that collection.
        /// </summary>
        readonly AppSession session;

        public AccountJobsTests(AppSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Finds the button by its x:Name and raises its click through IButtonController on the UI
        /// thread, so its Clicked handlers and command run as on a real tap.
        /// </summary>
        static void Click(Element view, string button) => FormsPlatform.Invoke(() => ((IButtonController)view.FindByName<Button>(button)).SendClicked());

        static T ShownInPopup<T>() where T : Element
        {
            T found = null;
            // The lambda keeps the first T found in the tree of the top popup; if the top page
            // never becomes a PopupView holding a T, the assert fails with "no popup".
            Assert.True(FormsPlatform.WaitFor(() => (found = FormsPlatform.TopPage is PopupView popup ? Tree(popup).OfType<T>().FirstOrDefault() : null) != null), "no popup");
            return found;
        }

        static void TypeOtp(Element view, string code) => FormsPlatform.Invoke(() =>
        {
            // Each entry gets one character of the code, and positions past its end are blanked;
            // "0427" fills 0, 4, 2, 7, while "042" leaves the fourth entry empty.
            var names = new[] { "firstCase_Entry", "secondCase_Entry", "thirdCase_Entry", "fourthCase_Entry" };
            for (int i = 0; i < 4; i++)
                view.FindByName<Entry>(names[i]).Text = code.Length > i ? code[i].ToString() : "";
        });

        /// <summary>Lets the work a tap started run out (the main loop is rarely idle: timers tick).</summary>
        static void Settle() => System.Threading.Thread.Sleep(700);

        bool HasOtp(string phone)
        {
            // The OTP dictionary is keyed by phone and written by the server side, so it is read
            // under the same lock.
            lock (session.State.Sync) return session.State.SignInOtps.ContainsKey(phone);
        }

        /// <summary>The sign-in page as the app opens it on log-out: pushed, the stack below cleared, the session reset.</summary>
        static Sign_In_Page OpenSignInPage(bool thirdPartySignUp = false) => FormsPlatform.InvokeAsync(async () =>
        {
            // The bool constructor opens the page for a third-party sign-up. In that case the
            // current user is not reset, so the details gathered from the provider account are
            // kept.
            var page = thirdPartySignUp ? new Sign_In_Page(true) : new Sign_In_Page();
            await Application.Current.MainPage.Navigation.PushAsync(page);
            // Removes every page below the sign-in page, so it becomes the root as it is after a
            // log-out.
            NavigationServices.RemoveAllPreviousNavigationStack(nameof(Sign_In_Page));
            if (!thirdPartySignUp) AppConfigCurrentUser.RestCurrentUser();
            return page;
        }).Result;

        /// <summary>Types the phone on the sign-in page (the page goes on by itself once the user stops typing);
        /// returns the setup page that comes on top.</summary>
        Setup_Profile_Page EnterPhone(Sign_In_Page page, string phone)
        {
            // Setting PhoneNumber alone moves the page on; no command is executed here.
            var vm = (Sign_In_ViewModel)page.BindingContext;
            FormsPlatform.Invoke(() => vm.PhoneNumber = phone);
            Assert.True(FormsPlatform.WaitFor(() => Top is Setup_Profile_Page), "no setup page");
            var setup = (Setup_Profile_Page)Top;
            // The order of the waits matters: first the setup page must appear, then the server
            // must hold a code for this phone, then the request must end. Typing a code before
            // IsBusy clears could race with the request.
            Assert.True(FormsPlatform.WaitFor(() => HasOtp(phone)), "no code sent");
            Assert.True(FormsPlatform.WaitFor(() => !vm.IsBusy), "the code request did not end");
            return setup;
        }

        [Fact]
        public void ExistingUserSignsInWithPhoneAndCodeAndLandsOnHisHome()
        {
            // SignUpAsync leaves the new account signed in. Opening the sign-in page resets the
            // current user, which the next assert confirms before the sign-in starts.
            var user = session.SignUpAsync(UserType.User, "Sami").Result;
            LeaveThirdPartyDetails();
            var page = OpenSignInPage();
            Assert.False(FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id == user.Id));

            var setup = EnterPhone(page, user.PhoneNumber);
            // The correct code is taken from the server state for this phone.
            TypeOtp(setup.FindByName<OTP_View>("otp_View"), session.OtpOf(user.PhoneNumber));

            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage), "not on the home page");
            Assert.True(FormsPlatform.WaitFor(() => AppConfigCurrentUser.CurrentUser.Id == user.Id && !AppConfigCurrentUser.IsTempAccount));
            // After landing, neither the sign-in page nor the setup page may stay on the
            // navigation stack under the home page.
            Assert.DoesNotContain(FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.ToArray()), p => p is Sign_In_Page || p is Setup_Profile_Page);
            // The Apple id left by LeaveThirdPartyDetails must not be attached to an account that
            // signed in by phone.
            Assert.Null(ServerUserByPhone(user.PhoneNumber).AppelId);
        }

        /// <summary>The sign-up details a Facebook then an Apple sign-up of another account leave on the device.</summary>
        static void LeaveThirdPartyDetails() => FormsPlatform.Invoke(() =>
        {
            // Details as a third-party sign-up of some other account would leave them; the tests
            // that call this check that none of them reach the account being signed in or created.
            AppConfigAuth.User_Email = "other@mail.example";
            AppConfigAuth.User_AppleId = "other-apple-id";
            AppConfigAuth.User_PictureURI = "https://graph.example/other/picture";
            AppConfigAuth.IsThirdPartySignUp = true;
        });

        /// <summary>
        /// Seven digits give the wrong-number toast. An empty phone gives no toast at all, so the
        /// second row checks that the toast count did not change.
        /// </summary>
        [Theory]
        [InlineData("1234567", "you_have_correct_phone_number")]
        [InlineData("", null)]
        public void SignInRefusesAPhoneShorterThanEightDigits(string phone, string toast)
        {
            var page = OpenSignInPage();
            // The toast count taken before the action lets ShownSince look only at toasts raised
            // afterwards.
            var mark = Toasts.Count;
            var vm = (Sign_In_ViewModel)page.BindingContext;
            FormsPlatform.Invoke(() => { vm.PhoneNumber = phone; vm.GoToNextPage.Execute(null); });
            // Two sleeps give the command time to run out before checking that no new page came on
            // top.
            Settle(); Settle();
            if (toast != null) Assert.True(Toasts.ShownSince(mark, toast));
            else Assert.Equal(mark, Toasts.Count);
            Assert.Same(page, Top);
        }

        [Theory]
        [InlineData(true, null)]
        [InlineData(false, "must_fill_otp_code")]
        public void AWrongOrShortCodeKeepsTheUserOnTheCodeStep(bool fullLength, string toast)
        {
            var user = session.SignUpAsync(UserType.User).Result;
            var setup = EnterPhone(OpenSignInPage(), user.PhoneNumber);
            var good = session.OtpOf(user.PhoneNumber);
            // The wrong code is the right one plus one, wrapped to four digits: "0427" gives
            // "0428" and "9999" gives "0000", so it always differs but keeps the same length.
            var wrong = ((int.Parse(good) + 1) % 10000).ToString("D4");
            var mark = Toasts.Count;
            var otpView = setup.FindByName<OTP_View>("otp_View");
            if (fullLength)
                TypeOtp(otpView, wrong);
            else
                FormsPlatform.Invoke(() => { OTP_View.OtpCode = wrong.Substring(0, 3); ((OTP_ViewModel)otpView.BindingContext).GoToNextStep.Execute(null); });

            if (toast != null) Assert.True(Toasts.ShownSince(mark, toast));
            else Assert.True(FormsPlatform.WaitFor(() => Toasts.Count > mark), "no message for a wrong code");
            Settle();
            Assert.Same(setup, Top);
            // Nobody may be signed in as the user, and the server must still hold his code, so a
            // wrong attempt does not use the code up.
            Assert.NotEqual(user.Id, FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id));
            Assert.True(HasOtp(user.PhoneNumber), "the code was spent");
        }

        /// <summary>
        /// Gets the view model bound to a named step view of the setup wizard.
        /// </summary>
        static T StepModel<T>(Setup_Profile_Page setup, string view) => FormsPlatform.Invoke(() => (T)setup.FindByName<View>(view).BindingContext);

        /// <summary>The wizard step is on screen and its slide-in has ended (the user can act on it).</summary>
        static bool Shows(Setup_Profile_Page setup, string view)
        {
            // The step counts as shown only once it is visible and its opacity has reached 1,
            // which is when the slide-in ends; the sleep then lets it settle before the test acts.
            var shown = FormsPlatform.Invoke(() => setup.FindByName<View>(view) is var v && v.IsVisible && v.Opacity >= 1);
            if (shown) Settle();
            return shown;
        }

        Server.User ServerUserByPhone(string phone)
        {
            lock (session.State.Sync) return session.State.FindByPhone(phone);
        }

        [Fact]
        public void NewPhoneSignsUpThroughCodeNameLocationAndTypeAndLandsOnTheClientHome()
        {
            // The coordinates are set before sign-up starts; the city in the created account's
            // address is checked further down.
            Environment.SetEnvironmentVariable("DEVICE_LOCATION", "35.8256,10.6369");
            var phone = AppSession.NewPhone();
            LeaveThirdPartyDetails();
            var setup = EnterPhone(OpenSignInPage(), phone);
            // For a phone with no account, the code request leaves IsUserExist false, and the
            // wizard then goes on to the name step.
            Assert.False(AppConfigAuth.IsUserExist);
            TypeOtp(setup.FindByName<OTP_View>("otp_View"), session.OtpOf(phone));
            Assert.True(FormsPlatform.WaitFor(() => Shows(setup, "setup_User_Info")), "no name step");

            var info = StepModel<Setup_User_Info_ViewModel>(setup, "setup_User_Info");
            // The names are set and the step command is run in one UI-thread call, so the command
            // sees both values.
            FormsPlatform.Invoke(() => { info.FirstName = "Ines"; info.LastName = "Trabelsi"; info.GoToNextStep.Execute(null); });
            Assert.True(FormsPlatform.WaitFor(() => Shows(setup, "setup_User_Localisation")), "no location step");

            FormsPlatform.Invoke(() => StepModel<Setup_User_Localisation_ViewModel>(setup, "setup_User_Localisation").GetCurrentLocationCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => Shows(setup, "setup_User_Type")), "no type step");
            var created = ServerUserByPhone(phone);
            Assert.NotNull(created);
            // The account is created with the typed names; the email and Apple id left by the
            // earlier sign-up must not be copied onto it.
            Assert.Equal(("Ines", "Trabelsi", null, null), (created.FirstName, created.LastName, created.Email, created.AppelId));
            // The picture URI left by the other account contains "other", so no picture of the new
            // account may contain it.
            Assert.DoesNotContain(created.Pictures, p => p.URI.Contains("other"));
            Assert.Contains(created.Addresses, a => a.City == "Sousse" || a.FullAddress.Contains("Sousse"));

            var type = StepModel<Setup_User_Type_ViewModel>(setup, "setup_User_Type");
            FormsPlatform.Invoke(() => { type.UserType = UserType.User; type.GoToNextStep.Execute(null); });
            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage), "not on the home page");
            Assert.True(FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id == created.Id && !AppConfigCurrentUser.IsTempAccount));
            // The sign-up complete view is expected inside the home page's bottom sheet.
            Assert.True(FormsPlatform.WaitFor(() => Tree(DefaultPage.BottomSheetRef).OfType<SignUpCompleteView>().Any()), "no sign-up complete sheet");
        }

        [Fact]
        public void SignUpStepsRefuseBlankNamesAndAMissingType()
        {
            var mark = Toasts.Count;
            FormsPlatform.Invoke(() =>
            {
                // InitAuthInfo clears the stored sign-up details first, so the asserts below see
                // only what these two commands stored.
                AppConfigAuth.InitAuthInfo();
                // A last name made only of spaces counts as blank, so the name step must refuse it
                // even though the first name is set.
                var info = new Setup_User_Info_ViewModel { FirstName = "Ines", LastName = "  " };
                info.GoToNextStep.Execute(null);
                new Setup_User_Type_ViewModel().GoToNextStep.Execute(null);
            });
            Assert.True(Toasts.ShownSince(mark, "You_Must_Enter_First_Last_Name"));
            Assert.True(Toasts.ShownSince(mark, "You_must_select_user_type"));
            // Neither step may store anything: the first name stays empty and the type stays None.
            Assert.Equal("", AppConfigAuth.User_FirstName);
            Assert.Equal(UserType.None, AppConfigAuth.User_Type);
        }

        /// <summary>Runs a sign-in page command with the sign-in stand-ins answering the account given ("id;email;first;last"), or cancelling (null).</summary>
        static void SignInWith(Sign_In_Page page, Func<Sign_In_ViewModel, Command> command, string account)
        {
            // The account text is read in the form "id;email;first;last", and null means the
            // sign-in is cancelled. It is cleared in finally so a later test does not inherit it.
            Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", account);
            try
            {
                FormsPlatform.Invoke(() => command((Sign_In_ViewModel)page.BindingContext).Execute(null));
                Settle(); Settle();
            }
            finally { Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", null); }
        }

        [Theory]
        [InlineData("Facebook", UserType.User, 0, typeof(HomePage))]
        [InlineData("Google", UserType.Provider, 0, typeof(TrialVersionExpired_Page))]
        [InlineData("Apple", UserType.Provider, 500, typeof(ProviderHomePage))]
        public void ThirdPartySignInOfAKnownAccountLandsOnItsStartScreen(string provider, UserType type, int coins, Type start)
        {
            var user = session.SignUpAsync(type).Result;
            SetWallet(user.Id, coins, "Trial");
            var id = Guid.NewGuid().ToString("N");
            var email = id + "@mail.example";
            // A known account is matched by its Apple id for Apple and by its email for Facebook
            // and Google, so only the matching field is set on the server user.
            lock (session.State.Sync)
            {
                var u = session.State.FindUser(user.Id);
                if (provider == "Apple") u.AppelId = id; else u.Email = email;
            }
            var page = OpenSignInPage();
            // Picks the command for the provider named in the row; the three rows cover Facebook,
            // Google and Apple.
            SignInWith(page, provider == "Facebook" ? vm => vm.FbLogginCommand : provider == "Google" ? vm => vm.GoogleLoginCommand : vm => vm.AppleLoginCommand,
                $"{id};{email};Sami;Ben Ali");
            // The start screen follows the account type and wallet: a client goes home, a provider
            // on Trial with 0 coins gets the expired page, and one on Trial with 500 coins gets
            // the provider home.
            Assert.True(FormsPlatform.WaitFor(() => start.IsInstanceOfType(Top)), "not on " + start.Name);
            Assert.True(FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id == user.Id && !AppConfigCurrentUser.IsTempAccount));
        }

        [Fact]
        public void ThirdPartySignInOfANewAccountAsksThePhoneAndSignsUpWithTheAccountsNameAndEmail()
        {
            var id = Guid.NewGuid().ToString("N");
            var email = id + "@mail.example";
            var page = OpenSignInPage();
            SignInWith(page, vm => vm.FbLogginCommand, $"{id};{email};Hela;Ben Mansour");
            // A new account is not signed in at once: a second sign-in page, different from the
            // first one, comes on top to ask for the phone.
            Assert.True(FormsPlatform.WaitFor(() => Top is Sign_In_Page p && p != page), "no phone page");

            Environment.SetEnvironmentVariable("DEVICE_LOCATION", "36.8065,10.1815");
            var phone = AppSession.NewPhone();
            var setup = EnterPhone((Sign_In_Page)Top, phone);
            TypeOtp(setup.FindByName<OTP_View>("otp_View"), session.OtpOf(phone));
            // The wizard goes straight to the location step, with no name step, because the name
            // came from the account.
            Assert.True(FormsPlatform.WaitFor(() => Shows(setup, "setup_User_Localisation")), "no location step");
            FormsPlatform.Invoke(() => StepModel<Setup_User_Localisation_ViewModel>(setup, "setup_User_Localisation").GetCurrentLocationCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => Shows(setup, "setup_User_Type")), "no type step");

            var created = ServerUserByPhone(phone);
            Assert.NotNull(created);
            // The created account carries the names and email returned by the third-party account.
            Assert.Equal(("Hela", "Ben Mansour", email), (created.FirstName, created.LastName, created.Email));
        }

        [Theory]
        [InlineData("Facebook", "sorry_fb_login_cancelled")]
        [InlineData("Google", "something_goes_wrong")]
        public void CancelledThirdPartySignInSaysSoAndStaysOnTheSignInPage(string provider, string toast)
        {
            var page = OpenSignInPage();
            var mark = Toasts.Count;
            // A null account cancels the sign-in. Facebook and Google are expected to show
            // different toast keys for this.
            SignInWith(page, provider == "Facebook" ? vm => vm.FbLogginCommand : vm => vm.GoogleLoginCommand, null);
            Assert.True(Toasts.ShownSince(mark, toast));
            Assert.Same(page, Top);
            // Nobody is signed in after a cancel: the current user's id is Guid.Empty.
            Assert.True(FormsPlatform.Invoke(() => AppConfigCurrentUser.CurrentUser.Id == Guid.Empty));
        }

        /// <summary>Signs an existing account in with its phone and code, as the phone sign-in does; the routing then runs.</summary>
        void SignInByPhone(string phone)
        {
            var setup = EnterPhone(OpenSignInPage(), phone);
            TypeOtp(setup.FindByName<OTP_View>("otp_View"), session.OtpOf(phone));
            // Waits only for the setup page to go, since where the routing lands depends on the
            // account; the tests that call this check the landing page themselves.
            Assert.True(FormsPlatform.WaitFor(() => !(Top is Setup_Profile_Page)), "still on the code step");
            Settle();
        }

        void SetWallet(Guid id, int coins, string status)
        {
            lock (session.State.Sync)
            {
                var u = session.State.FindUser(id);
                u.Wallet.TotalCoins = coins;
                // The status text is parsed into the server's enum, so it must match one of its
                // member names.
                u.SubscriptionStatus.Status = Enum.Parse<Server.SubscriptionStatus>(status);
            }
        }

        /// <summary>
        /// The expired page comes for a Trial with no coins or an Expired plan. Trial with 500
        /// coins and Active with 0 coins both reach the provider home.
        /// </summary>
        [Theory]
        [InlineData(0, "Trial", true)]
        [InlineData(500, "Expired", true)]
        [InlineData(500, "Trial", false)]
        [InlineData(0, "Active", false)]
        public void ProviderSignInGoesToTheExpiredPageOnATrialWithoutCoinsOrAnExpiredPlan(int coins, string status, bool blocked)
        {
            var provider = session.SignUpAsync(UserType.Provider).Result;
            SetWallet(provider.Id, coins, status);
            SignInByPhone(provider.PhoneNumber);
            var stack = FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.ToArray());
            // The last page of the navigation stack is the one on top.
            Assert.IsType(blocked ? typeof(TrialVersionExpired_Page) : typeof(ProviderHomePage), stack.Last());
        }

        [Fact]
        public void TheExpiredPageComesBackOnTheNextStartAndLaterKeepsTheProviderThereUntilHeReturnsAsUser()
        {
            var provider = session.SignUpAsync(UserType.Provider).Result;
            // The current user is reset and the app host is started again, as on a new launch. The
            // start-up routing has to send the provider just signed up to the expired page, and
            // the wait allows 60 seconds for it.
            AppConfigCurrentUser.RestCurrentUser();
            AppHost.Start();
            Assert.True(FormsPlatform.WaitFor(() => Top is TrialVersionExpired_Page, TimeSpan.FromSeconds(60)), "the expired page did not come");
            var page = (TrialVersionExpired_Page)Top;
            // The expired page must be the only page on the stack, so there is nothing to go back
            // to.
            Assert.Single(FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.ToArray()));
            var vm = (TrialVersionExpired_ViewModel)page.BindingContext;

            FormsPlatform.Invoke(() => vm.CancleCommand.Execute(null));
            // Confirming in the popup closes it and leaves the provider on the expired page.
            Click(ShownInPopup<ConfirmViewVertical>(), "confirmBtn");
            Assert.True(FormsPlatform.WaitFor(() => !(FormsPlatform.TopPage is PopupView)), "the popup stayed");
            Settle();
            Assert.Same(page, Top);

            FormsPlatform.Invoke(() => vm.CancleCommand.Execute(null));
            // The popup's cancel button turns the account into a client on the server and opens
            // the client home.
            Click(ShownInPopup<ConfirmViewVertical>(), "cancelBtn");
            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage), "not on the client home");
            lock (session.State.Sync) Assert.Equal(Server.UserType.User, session.State.FindUser(provider.Id).Type);
        }

        [Fact]
        public void NotNowEntersAsAGuestOnTheClientHome()
        {
            var page = OpenSignInPage();
            // Not now enters as a guest: a temporary account with an empty id and the User type,
            // and no sign-in page left on the stack.
            FormsPlatform.Invoke(() => ((Sign_In_ViewModel)page.BindingContext).NotNowCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage), "not on the home page");
            Assert.True(FormsPlatform.Invoke(() => AppConfigCurrentUser.IsTempAccount && AppConfigCurrentUser.CurrentUser.Id == Guid.Empty
                && AppConfigCurrentUser.CurrentUser.Type == UserType.User));
            Assert.DoesNotContain(FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.ToArray()), p => p is Sign_In_Page);
        }
    }
}
