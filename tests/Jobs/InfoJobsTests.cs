/*
 * Tests of the informational screens: notifications, promotions and their category filter, Orange
 * promo codes, contact us, documents and the app-review prompt. Each test signs up users, seeds or
 * reads the shared server state under its Sync lock, drives the screens through FormsPlatform, and
 * asserts on view models, toasts, printed lines or server data. The helpers build on each other:
 * ProfileTab opens the Profile tab that OpenDocument and RateUs use, HomeVm gives the home
 * commands that open notifications and promotions, and ScrollsTo pages through a promo list. The
 * constructor clears toasts and starts watching printed lines, and Dispose returns the app to
 * home, so each test starts from the home page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.PromoItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Notification_ViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Notification_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.ProfileMenuViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages.SharedViews;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Host.Forms;
using Xamarin.Forms;
using Xunit;
using static Bridario.MobileApp.Client.Tests.Ui;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>Informational jobs: notifications, promotions, Orange promo, contact us,
    /// documents, rate the app.</summary>
    [Collection("app")]
    public class InfoJobsTests : IDisposable
    {
        /// <summary>
        /// The app session handed in for the "app" collection, shared by every test that runs in
        /// it.
        /// </summary>
        readonly AppSession session;

        /// <summary>
        /// Toasts are cleared and printed lines are watched from here, so that Toasts.WaitFor and
        /// Printed.Shows only look at this test's output.
        /// </summary>
        public InfoJobsTests(AppSession session)
        {
            this.session = session;
            Toasts.Clear();
            Printed.Watch();
        }

        /// <summary>
        /// Going back to home after each test lets the next test find the home tab's DefaultPage
        /// again.
        /// </summary>
        public void Dispose() => session.BackToHome();

        /// <summary>
        /// Waits for the first element of type T under root that matches, and returns it; when the
        /// wait times out it returns null, so callers assert NotNull.
        /// </summary>
        static T Shown<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            // found is set inside the wait condition, so the element that ended the wait is the
            // one returned.
            T found = null;
            FormsPlatform.WaitFor(() => (found = Tree(root).OfType<T>().FirstOrDefault(v => match == null || match(v))) != null);
            return found;
        }

        /// <summary>
        /// Runs read against the server state while holding its lock; it also serves for writes,
        /// such as setting a provider's rate.
        /// </summary>
        T Server<T>(Func<Server.ServerState, T> read)
        {
            lock (session.State.Sync) return read(session.State);
        }

        /// <summary>A new account, signed in as the sign-up pages leave it (they end the guest mode).</summary>
        User SignUp(UserType type, string firstName = "Amel") => session.SignUpAsync(type, firstName).Result;

        /// <summary>The home tab's view model (home page: bell, see-more links).</summary>
        static DefaultPage_ViewModel HomeVm() => FormsPlatform.Invoke(() =>
        {
            // The home page's category stack is reached through a static reference; walking up its
            // parents leads to the DefaultPage whose binding context is the home view model.
            Element e = DefaultPage.CatStackRef;
            while (!(e is DefaultPage)) e = e.Parent;
            return (DefaultPage_ViewModel)((DefaultPage)e).BindingContext;
        });

        /// <summary>Opens the Profile tab as a tap on it does; returns its view model once built.</summary>
        static ProfilePage_ViewModel ProfileTab()
        {
            // Selecting the fifth child tab, the Profile tab, does what a tap on it does.
            FormsPlatform.Invoke(() => HomeTabbedPage.Current.CurrentPage = HomeTabbedPage.Current.Children[4]);
            var page = Shown<ProfilePage>(FormsPlatform.Invoke(() => HomeTabbedPage.Current.Children[4]));
            Assert.NotNull(page);
            var vm = FormsPlatform.Invoke(() => (ProfilePage_ViewModel)page.BindingContext);
            // Waiting until the view model is not busy keeps commands from running while the tab
            // is still loading.
            Assert.True(FormsPlatform.WaitFor(() => !vm.IsBusy));
            return vm;
        }

        // ---- Notifications ----

        [Fact]
        public void CallShowsAmongTheNotificationsAndOpensTheCaller()
        {
            // The provider signs up first and the client last; the call is then recorded from the
            // client to the provider.
            var provider = SignUp(UserType.Provider, "Sami");
            var client = SignUp(UserType.User, "Hela");
            Assert.NotNull(session.Run(() => UserServices.PostCallAsync(new PostCallRequest
                { CallDate = DateTime.UtcNow, CalledByWhoId = client.Id, CalledWhoUserId = provider.Id }, provider.PhoneNumber, "")).Result);
            // Signing in again as the provider through OTP makes the app see the provider's
            // notifications; the code is read from the session.
            session.Run(async () =>
            {
                Assert.True(await AuthServices.RequestOTPAsync(provider.PhoneNumber));
                Assert.True(await AuthServices.ConfirmOTPAsync(provider.PhoneNumber, session.OtpOf(provider.PhoneNumber), null, null));
            }).Wait();
            var home = HomeVm();
            Assert.True(FormsPlatform.WaitFor(() => !home.IsBusy));
            // A refresh makes the home page fetch the new call, so the bell count becomes 1.
            FormsPlatform.Invoke(() => home.RefreshCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => home.NotifCount == 1 && home.IsNewNotifAvailable && !home.IsBusy), "no unread badge");

            // Opening the notifications lists the one call and resets the home count to 0.
            FormsPlatform.Invoke(() => home.GoToNotificationPageCommand.Execute(null));
            var page = FormsPlatform.WaitForPage<NotificationPage>();
            Assert.NotNull(page);
            var vm = FormsPlatform.Invoke(() => (NotificationViewModel)page.BindingContext);
            Assert.True(FormsPlatform.WaitFor(() => vm.NotificationList?.Count == 1), "the call is not listed");
            Assert.Equal(("New call", "Hela Ben Salah called you"), FormsPlatform.Invoke(() => (vm.NotificationList[0].Title, vm.NotificationList[0].Description)));
            Assert.Equal(0, FormsPlatform.Invoke(() => home.NotifCount));

            // Tapping the notification shows the caller's short profile, and every activity of the
            // provider ends up read on the server.
            FormsPlatform.Invoke(() => vm.NotifTappedCommand.Execute(vm.NotificationList[0]));
            var caller = Shown<AbbreviatedUserView>(page);
            Assert.NotNull(caller);
            Assert.Equal("Hela Ben Salah", FormsPlatform.Invoke(() => caller.FindByName<Label>("nameLabel").Text));
            Assert.True(Server(s => s.FindUser(provider.Id).Activities.All(a => a.IsReaded)));
        }

        /// <summary>
        /// 45 notifications are paged 10 at a time; scrolling to the end must show each one once,
        /// both before and after a refresh.
        /// </summary>
        [Fact]
        public void ScrollingDownRevealsEveryNotificationOnce()
        {
            var user = SignUp(UserType.Provider);
            // The activities are added straight into server state with descriptions "call 0" to
            // "call 44".
            lock (session.State.Sync)
                for (int i = 0; i < 45; i++)
                    session.State.AddActivity(session.State.FindUser(user.Id), global::Server.ActivityFunctionType.Call, i, Guid.Empty, "New call", "", "", $"call {i}");
            FormsPlatform.Invoke(() => HomeVm().GoToNotificationPageCommand.Execute(null));
            var page = FormsPlatform.WaitForPage<NotificationPage>();
            var vm = FormsPlatform.Invoke(() => (NotificationViewModel)page.BindingContext);
            // The first page holds 10.
            Assert.True(FormsPlatform.WaitFor(() => vm.NotificationList?.Count == 10));

            // Five more loads with 1.5 s pauses can reach 60 items, which covers 45; the sorted
            // comparison with 0..44 fails if any notification is missing or shown twice.
            void ScrollToTheEnd()
            {
                for (int i = 0; i < 5; i++)
                {
                    FormsPlatform.Invoke(() => NotificationViewModel.ProvideMoreCommandRef.Execute(null));
                    System.Threading.Thread.Sleep(1500);
                }
                var shown = FormsPlatform.Invoke(() => vm.NotificationList.Select(n => n.Description).ToArray());
                Assert.Equal(Enumerable.Range(0, 45).Select(i => $"call {i}").OrderBy(d => d), shown.OrderBy(d => d));
            }
            ScrollToTheEnd();

            // Pulled to refresh: the list starts again from the first page and scrolls down through every page again.
            FormsPlatform.Invoke(() => vm.RefreshCommand.Execute(null));
            // After a refresh the list must be back to the first 10 and no longer running before
            // the test scrolls through it again.
            Assert.True(FormsPlatform.WaitFor(() => vm.NotificationList.Count == 10 && !vm.IsRunning), "the refresh did not start again from the first page");
            ScrollToTheEnd();
        }

        // ---- Promotions ----

        /// <summary>A promo posted by a provider as the add-promo page does.</summary>
        GetPromoDetailedByIdResponse PostPromo(User provider, string name, int categoryId) => session.Run(() =>
            Bridario.MobileApp.Client.ClientApp.Services.ClientServices.PromoServices.PostPromoAsync(new PostPromoRequest
            {
                UserId = provider.Id, PromoName = name, RegularPrice = 80, Price = 50, Description = "Done within the week", FullAddress = "Tunis",
                AddressLatitude = 36.8, AddressLongitude = 10.18, PromoServiceCategoryId = categoryId, Pictures = new List<PostPromoPictureRequest>(),
            })).Result;

        /// <summary>
        /// Reads the promo items on the main thread, as an array taken at that moment.
        /// </summary>
        static PromoItem[] PromoItems(Page page) => FormsPlatform.Invoke(() => Tree(page).OfType<PromoItem>().ToArray());

        /// <summary>Scrolls a promo list to its end, as the user does to load the next page, until the promo shows;
        /// each time once the list is no longer <paramref name="loading"/>.</summary>
        static bool ScrollsTo(Page page, StackLayout stack, Func<bool> loading, int promoId)
        {
            // Shows checks whether the promo is among the items currently displayed.
            bool Shows() => PromoItems(page).Any(i => i.Promo.Id == promoId);
            // Walks up from the stack to its ScrollView, which is the element that gets scrolled.
            Element scroll = stack;
            while (!(scroll is ScrollView)) scroll = scroll.Parent;
            // At most 10 tries: each waits for loading to end, scrolls far past the end (100000 +
            // i, a different offset on each try), then gives the promo up to 2 seconds to appear.
            for (int i = 1; i <= 10 && !Shows(); i++)
            {
                FormsPlatform.WaitFor(() => !loading());
                FormsPlatform.Invoke(() => ((IScrollViewController)scroll).SetScrolledPosition(0, 100000 + i));
                FormsPlatform.WaitFor(Shows, TimeSpan.FromSeconds(2));
            }
            // Success needs loading to have finished and the promo to be shown.
            return FormsPlatform.WaitFor(() => !loading()) && Shows();
        }

        /// <summary>Opens the promotions from the home page's "see more"; returns the page once the promo is listed.</summary>
        static Page OpenPromotions(int promoId)
        {
            // The promotions page is recognized by its localized title, and it is ready once the
            // given promo is listed.
            FormsPlatform.Invoke(() => HomeVm().GetMorePromosCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.TopPage.Title == Toasts.Text("Promotions")), "no promotions page");
            var page = FormsPlatform.TopPage;
            Assert.True(FormsPlatform.WaitFor(() => PromoItems(page).Any(i => i.Promo?.Id == promoId)), "the promo is not listed");
            return page;
        }

        /// <summary>
        /// A client opens a promo from the home "see more"; the details must match what was posted,
        /// use the provider's overall rate and count one view.
        /// </summary>
        [Fact]
        public void PromoFromTheHomeSeeMoreOpensWithItsDetails()
        {
            var provider = SignUp(UserType.Provider, "Karim");
            var promo = PostPromo(provider, "Boiler check", 2);
            // Rated 4.5 overall for his other work; this promotion has no rating of its own yet.
            Server(s => s.FindUser(provider.Id).Statistics.FinalRate = 4.5);
            SignUp(UserType.User, "Hela");
            var page = OpenPromotions(promo.Id);

            var item = PromoItems(page).First(i => i.Promo.Id == promo.Id);
            // Taps the promo item through its first tap recognizer.
            FormsPlatform.Invoke(() => Tree(item).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First().SendTapped(item));
            var details = FormsPlatform.WaitForPage<PromoDetails_Page>();
            Assert.NotNull(details);
            var vm = FormsPlatform.Invoke(() => (PromoDetails_ViewModel)details.BindingContext);
            Assert.True(FormsPlatform.WaitFor(() => vm.PromoName == "Boiler check"));
            // Expected: price 50, regular price 80 and shown, the description, the provider's
            // name, rate 4.5, and not the viewer's own promo.
            Assert.Equal((50d, 80d, true, "Done within the week", "Karim Ben Salah", (double?)4.5, false),
                (vm.PromoPrice, vm.RegularPrice, vm.IsRegularPriceVisible, vm.Description, vm.Provider?.Name, vm.Provider?.Rate, vm.IsMyPromo));
            // Opening the details counts exactly one view on the server.
            Assert.Equal(1, Server(s => s.Promos.Single(p => p.Id == promo.Id).TotalView));
        }

        /// <summary>
        /// 32 promos in category 2 and 1 in category 8; filtering by 8 must leave only that
        /// category, and removing the filter must restore paging without duplicates.
        /// </summary>
        [Fact]
        public void CategoryFilterShowsThatCategorysPromosOnlyUntilRemoved()
        {
            var provider = SignUp(UserType.Provider, "Karim");
            // older[0] is the first promo posted; the test reaches it only by scrolling to the
            // next page.
            var older = Enumerable.Range(0, 30).Select(i => PostPromo(provider, "Taps " + i, 2)).ToList();
            var pipes = PostPromo(provider, "Pipes", 2);
            var hedges = PostPromo(provider, "Hedges", 8);
            SignUp(UserType.User, "Hela");
            var page = OpenPromotions(hedges.Id);
            var vm = FormsPlatform.Invoke(() => (SouqBridario_ViewModel)Tree(page).OfType<SouqBridarioPage>().Single().BindingContext);
            // The gardening category, id 8, is fetched as the app fetches it, so the picker
            // receives the same object type it lists.
            var gardening = session.Run(async () => (await ServiceCategoryServices.GetServiceCategoriesAsync(false)).First(c => c.Id == 8)).Result;
            Assert.True(ScrollsTo(page, SouqBridarioPage.PromoStack, () => vm.IsProviderMoreRunning, older[0].Id), "the next page never came");
            Assert.Contains(PromoItems(page), i => i.Promo.Id == hedges.Id);

            // Waiting for paging and loading to end keeps the filter from racing a page load.
            Assert.True(FormsPlatform.WaitFor(() => !vm.IsProviderMoreRunning && !vm.IsBusy));
            FormsPlatform.Invoke(() => vm.ChooseCategoryIdCommand.Execute(null));
            Assert.NotNull(FormsPlatform.WaitForPage<Choose_Service_Categories_Page>());
            // Saves the single category choice through the picker page's static command, as a tap
            // on it does.
            FormsPlatform.Invoke(() => Choose_Service_Categories_Page.SaveOneCatCommandRef.Execute(gardening));
            // The filter holds once the test is back on the list, the hedges promo is shown and
            // every item is in category 8.
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.TopPage == page && !vm.IsProviderMoreRunning && PromoItems(page).Any(i => i.Promo.Id == hedges.Id)
                && PromoItems(page).All(i => i.Promo.PromoServiceCategoryId == 8)), "the list is not filtered");

            // After the filter is removed, a category 2 promo must show again.
            FormsPlatform.Invoke(() => vm.RemoveCatCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => !vm.IsProviderMoreRunning && PromoItems(page).Any(i => i.Promo.Id == pipes.Id)), "the filter stays");
            // Equal counts of items and distinct ids mean that no promo is listed twice.
            Assert.Equal(PromoItems(page).Length, PromoItems(page).Select(i => i.Promo.Id).Distinct().Count());
            Assert.True(ScrollsTo(page, SouqBridarioPage.PromoStack, () => vm.IsProviderMoreRunning, older[0].Id), "the next page never came after the filter");
            Assert.Contains(PromoItems(page), i => i.Promo.Id == hedges.Id);
        }

        // ---- Orange promo ----

        /// <summary>Opens the Orange promos from the home page's "see more"; returns the page and its view model.</summary>
        static (Page page, OrangePromoViewModel vm) OpenOrangePromos()
        {
            // The Orange page starts with the code form, so IsNotOrangeUser is true until a code
            // is accepted.
            FormsPlatform.Invoke(() => HomeVm().OrangeSeeMoreCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => Tree(FormsPlatform.TopPage).OfType<OrangePromoPage>().Any()), "no Orange page");
            var page = FormsPlatform.TopPage;
            var vm = FormsPlatform.Invoke(() => (OrangePromoViewModel)Tree(page).OfType<OrangePromoPage>().Single().BindingContext);
            Assert.True(FormsPlatform.WaitFor(() => vm.IsNotOrangeUser && !vm.IsProviderMoreRunning));
            return (page, vm);
        }

        /// <summary>
        /// Types the code into the form and clicks the form's only button.
        /// </summary>
        static void EnterOrangeCode(Page page, string code) => FormsPlatform.Invoke(() =>
        {
            var form = Tree(page).OfType<VerifyOrangePromoCode>().Single();
            form.FindByName<Entry>("promoCodeEntry").Text = code;
            ((IButtonController)Tree(form).OfType<Button>().Single()).SendClicked();
        });

        /// <summary>
        /// A valid code flags the client as an Orange user and lists only promos of Orange
        /// providers; the list pages and refreshes like the others.
        /// </summary>
        [Fact]
        public void OrangeCodeOpensThePromosOfOrangeProviders()
        {
            var orange = SignUp(UserType.Provider, "Nadia");
            // Marking the provider as Orange on the server is what puts its promos in the Orange
            // list.
            lock (session.State.Sync) session.State.FindUser(orange.Id).IsOrangeUser = true;
            var older = Enumerable.Range(0, 30).Select(i => PostPromo(orange, "Orange deal " + i, 2)).ToList();
            var orangePromo = PostPromo(orange, "Orange deal", 2);
            var otherPromo = PostPromo(SignUp(UserType.Provider, "Karim"), "Plain deal", 2);
            var client = SignUp(UserType.User, "Hela");
            var (page, vm) = OpenOrangePromos();

            // Sent while the server cannot be reached: the busy indicator goes off and the code can be sent again.
            session.WhileUnreachable(() =>
            {
                EnterOrangeCode(page, "ORNG2026");
                Assert.True(FormsPlatform.WaitFor(() => !vm.IsRunning), "the busy indicator stays on");
            });
            EnterOrangeCode(page, "ORNG2026");

            // An accepted code hides the form and lists the Orange promo; the other provider's
            // promo must be absent.
            Assert.True(FormsPlatform.WaitFor(() => !vm.IsNotOrangeUser && PromoItems(page).Any(i => i.Promo.Id == orangePromo.Id)), "no Orange promos");
            Assert.DoesNotContain(PromoItems(page), i => i.Promo.Id == otherPromo.Id);
            Assert.True(Server(s => s.FindUser(client.Id).IsOrangeUser));
            // Both the server and the app's user fetch must report the client as Orange.
            Assert.True(session.Run(() => UserServices.GetUserAsync(false)).Result.IsOrangeUser);

            Assert.True(ScrollsTo(page, OrangePromoPage.PromoStack, () => vm.IsProviderMoreRunning, older[0].Id), "the next page never came");
            Assert.Contains(PromoItems(page), i => i.Promo.Id == orangePromo.Id);
            // Setting IsRefreshing does what a pull on the RefreshView does.
            FormsPlatform.Invoke(() => Tree(page).OfType<RefreshView>().First().IsRefreshing = true);
            // 31 Orange promos exist, so a count of 30 shows that the list started again from one
            // page instead of keeping what had been scrolled.
            Assert.True(FormsPlatform.WaitFor(() => !vm.IsProviderMoreRunning && PromoItems(page).Length == 30), "not refreshed");
            Assert.True(ScrollsTo(page, OrangePromoPage.PromoStack, () => vm.IsProviderMoreRunning, older[0].Id), "the next page never came after the refresh");
            Assert.Contains(PromoItems(page), i => i.Promo.Id == orangePromo.Id);
        }

        /// <summary>
        /// Each code is paired with the toast key it must raise; the form stays open and the client
        /// stays non-Orange.
        /// </summary>
        [Theory]
        [InlineData("ORNG20", "You_must_enter_correct_promo_code")]
        [InlineData("ORNG2027", "Promo_code_already_used!")]
        [InlineData("ORNG2019", "Promo_code_expired")]
        [InlineData("BADCODE1", "something_goes_wrong")]
        public void RefusedOrangeCodeSaysWhyAndOpensNothing(string code, string toast)
        {
            // For the used-code case another user redeems the code first; the client signs up
            // after, so the app is signed in as the client.
            if (code == "ORNG2027")
            {
                SignUp(UserType.User, "Nour");
                Assert.True(session.Run(() => OrangePromoServices.VerifyOrangePromoCodeAsync(code)).Result.IsValid);
            }
            var client = SignUp(UserType.User, "Hela");
            var (page, vm) = OpenOrangePromos();

            EnterOrangeCode(page, code);

            Assert.True(Toasts.WaitFor(toast), "no toast " + toast);
            Assert.True(FormsPlatform.Invoke(() => vm.IsNotOrangeUser));
            Assert.False(Server(s => s.FindUser(client.Id).IsOrangeUser));
        }

        // ---- Contact us ----

        [Fact]
        public void ContactUsMessageReachesTheOperator()
        {
            // The message goes through the Profile tab's "contactus" bottom sheet; the operator's
            // stored copy must carry the subject, the text, the user's id and the phone number.
            var user = SignUp(UserType.User, "Hela");
            var profile = ProfileTab();

            FormsPlatform.Invoke(() => profile.OpenBottomSheetCommand.Execute("contactus"));
            var form = Shown<ContactUsView>(ProfilePage.BottomSheetRef);
            Assert.NotNull(form);
            FormsPlatform.Invoke(() =>
            {
                form.FindByName<Entry>("subjectEntry").Text = "Invoice";
                form.FindByName<Editor>("descrptionEditor").Text = "Please send my invoice";
                ((IButtonController)Tree(form).OfType<Button>().Single()).SendClicked();
            });

            Assert.True(Toasts.WaitFor("Your_message_sended_successfully"));
            var sent = Server(s => s.ContactUsMessages.Select(m => m.ToString()).ToArray());
            // The subject is looked for in quotes, so that it matches as its own value and not as
            // part of the text.
            Assert.Contains(sent, m => m.Contains("\"Invoice\"") && m.Contains("Please send my invoice") && m.Contains(user.Id.ToString()) && m.Contains(user.PhoneNumber));
        }

        // ---- Documents ----

        /// <summary>Opens a document from the Profile tab's menu rows; returns the text it shows.</summary>
        static string OpenDocument(string menuKey)
        {
            // Opens the document behind a Profile menu key, waits for its label to fill, and
            // returns that text (null if it never fills).
            var profile = ProfileTab();
            FormsPlatform.Invoke(() => profile.GoToMenuCommand.Execute(menuKey));
            var page = FormsPlatform.WaitForPage<ProfileMenuPage>();
            Assert.NotNull(page);
            var view = Shown<DocumentView>(page);
            Assert.NotNull(view);
            string text = null;
            FormsPlatform.WaitFor(() => !string.IsNullOrEmpty(text = view.FindByName<Label>("TermeLabel").Text));
            return text;
        }

        [Theory]
        [InlineData("TermOfUse", "Terms of use: use the service fairly and lawfully.")]
        [InlineData("Help_FQA", "Help: search a service, call a provider, rate them.")]
        public void DocumentsOpenFromTheProfileMenu(string menuKey, string text)
        {
            // Each menu key must show its own text.
            Assert.Equal(text, OpenDocument(menuKey));
        }

        [Fact]
        public void GuestSwipingBackFromTheHelpGetsTheSignUpPopupInsteadOfTheAddressForm()
        {
            // Signing in as a temporary user puts the app in guest mode.
            session.Run(() => Bridario.MobileApp.Client.ClientApp.Services.GlobalServices.SignInAsTempUserAsync()).Wait();
            OpenDocument("Help_FQA");
            // Top is the page now on top, here the help document.
            var page = (ProfileMenuPage)Top;

            FormsPlatform.Invoke(() =>
            {
                // The swipe is sent to the first StackLayout that has gestures, which is the
                // document's content.
                var content = Tree(page).OfType<StackLayout>().First(l => l.GestureRecognizers.Count > 0);
                content.GestureRecognizers.OfType<SwipeGestureRecognizer>().Single(r => r.Direction == SwipeDirection.Right).SendSwiped(content, SwipeDirection.Right);
            });

            // A guest's right swipe must push the sign-up popup on top of the popup stack.
            Assert.True(FormsPlatform.WaitFor(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault() is PopupView), "no sign-up popup");
            // Here the wait must run out: within 2 seconds the address form must not appear.
            Assert.False(FormsPlatform.WaitFor(() => Tree(page).OfType<ManageAddressesView>().Any(), TimeSpan.FromSeconds(2)), "the guest reached the address form");
        }

        [Theory]
        [InlineData("FR", "Politique de confidentialité")]
        [InlineData("TN", "سياسة الخصوصية")]
        public void DocumentsShowTheTextOfTheChosenLanguage(string language, string text)
        {
            // The language in use is kept so that it can be put back.
            var before = FormsPlatform.Invoke(() => LanguageServices.Instance.CurrentThreadLangage);
            // Sets the thread language and broadcasts a culture change, so that open screens that
            // listen for it can switch too.
            void SetLanguage(string name) => FormsPlatform.Invoke(() =>
            {
                LanguageServices.Instance.SetCurrentThreadLanguage(name);
                MessagingCenter.Send<object, Bridario.MobileApp.Client.Infrastructure.Localization.CultureChangedMessage>(this, string.Empty, new(name));
            });
            SetLanguage(language);
            try
            {
                Assert.Equal(text, OpenDocument("PrivacyPolicy"));
            }
            finally
            {
                // The language is restored even when the assert fails, so later tests see the
                // usual texts.
                SetLanguage(before.Name);
            }
        }

        // ---- Rate the app ----

        /// <summary>Runs "Rate us" from the Profile tab with the last prompt's date as given (null: never); returns the date
        /// then recorded, and puts the device's own date back.</summary>
        DateTime RateUs(DateTime? lastPrompt)
        {
            // The cached date of the last review prompt is kept and restored afterwards, so other
            // tests find it as it was.
            var kept = session.Run(() => CacheServices<object>.GetDataAsync(DataTableName.LastAppReviewPrompt)).Result;
            // null removes the date, which reads as never prompted; otherwise the given date is
            // stored.
            session.Run(() => lastPrompt == null ? CacheServices<object>.RemoveDataAsync(DataTableName.LastAppReviewPrompt)
                : CacheServices<DateTime>.PostDataAsync(lastPrompt.Value, DataTableName.LastAppReviewPrompt)).Wait();
            try
            {
                var profile = ProfileTab();
                FormsPlatform.Invoke(() => profile.RateUsCommand.Execute(null));
                Assert.True(FormsPlatform.WaitFor(() => !profile.IsBusy));
                // Returns the date that Rate us stored.
                return session.Run(() => CacheServices<DateTime>.GetDataAsync(DataTableName.LastAppReviewPrompt)).Result;
            }
            finally
            {
                session.Run(() => CacheServices<object>.PostDataAsync(kept, DataTableName.LastAppReviewPrompt)).Wait();
            }
        }

        [Fact]
        public void RateUsAsksTheStoreForAReviewTheFirstTime()
        {
            // With no earlier prompt, Rate us must request a store review and store a date within
            // the last minute.
            var recorded = RateUs(null);
            Assert.True(Printed.Shows("[StoreReview] review requested"), "no review prompt");
            Assert.True(DateTime.Now - recorded < TimeSpan.FromMinutes(1), "the prompt's date is not kept");
        }

        /// <summary>
        /// A prompt 31 days ago allows a new review request; one 5 days ago opens the store page
        /// instead.
        /// </summary>
        [Theory]
        [InlineData(31, "[StoreReview] review requested")]
        [InlineData(5, "[StoreReview] store review page opened for com.example.app")]
        public void RateUsPromptsAgainOnlyAfterThirtyDays(int daysAgo, string done)
        {
            RateUs(DateTime.Now.AddDays(-daysAgo));
            Assert.True(Printed.Shows(done), "not done: " + done);
        }
    }
}
