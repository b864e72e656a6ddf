/*
 * Exercises the client demand flows on live pages. A provider browses demands in his categories
 * and unlocks a client's contact. A client posts a demand through the add form with a picture, a
 * category and an address, then switches its visibility. The demand lists load further pages as
 * the user scrolls, and the subscription page lists sales agents and dials the one tapped. Demands
 * are seeded through ClientDemandServices inside session.Run, and server state is set up or
 * checked under session.State.Sync. The constructor clears the recorded toasts and Dispose returns
 * to the home page, so each test starts from the same screen and sees only its own toasts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.AnnonceItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.SalesAgentContactItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Subscription_ViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.SharedViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem.ServiceCategoriesCheckItem;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageFlyout_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo;
using Host.Forms;
using Xamarin.Forms;
using Xunit;
using static Bridario.MobileApp.Client.Tests.Ui;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>Client demands (a provider browses and unlocks them, a client posts one and manages his own)
    /// and contacting a sales agent.</summary>
    [Collection("app")]
    public class DemandJobsTests : IDisposable
    {
        readonly AppSession session;

        public DemandJobsTests(AppSession session)
        {
            this.session = session;
            // Clearing the toasts keeps a WaitFor on a toast key from matching a toast raised by
            // an earlier test.
            Toasts.Clear();
        }

        /// <summary>
        /// Runs after every test, including failed ones, so the next test does not start on a page
        /// left open by this one.
        /// </summary>
        public void Dispose() => session.BackToHome();

        /// <summary>A new account, signed in as the sign-up pages leave it (they end the guest mode).</summary>
        User SignUp(UserType type, string firstName = "Amel") => session.SignUpAsync(type, firstName).Result;

        /// <summary>
        /// The root is a function called again on each poll, because a page's static stack can be
        /// replaced while the page loads; with no match given, the first T in tree order is taken.
        /// </summary>
        static T Shown<T>(Func<Element> root, Func<T, bool> match = null) where T : Element
        {
            T found = null;
            Assert.True(FormsPlatform.WaitFor(() => (found = Tree(root()).OfType<T>().FirstOrDefault(v => match == null || match(v))) != null), typeof(T).Name + " not shown");
            return found;
        }

        static void Click(Element view, string name) => FormsPlatform.Invoke(() => ((IButtonController)view.FindByName<Button>(name)).SendClicked());

        Server.User ServerUser(Guid id)
        {
            lock (session.State.Sync) return session.State.FindUser(id);
        }

        /// <summary>A demand of the signed-in client, posted through the app's service as the add page does.</summary>
        GetClientDemandDetailedResponse PostDemand(Guid clientId, int categoryId, string description) => session.Run(() =>
            ClientDemandServices.PostClientDemandAsync(new PostClientDemandRequest
            {
                Description = description, FullAddress = "Ariana", AddressLatitude = 36.86, AddressLongitude = 10.19,
                UserCreatorId = clientId, DemandServiceCategoryId = categoryId, Pictures = new List<PostClientDemandPictureRequest>(),
            })).Result;

        // ---- A provider browses the client demands of his services and unlocks a client's contact ----

        /// <summary>A client's demand in Gardening, then a provider of Gardening with the coins and plan given,
        /// who opens the Announce tab of his Souq; returns the demand's card there.</summary>
        (ClientDemandItem card, GetClientDemandDetailedResponse demand, User provider) ProviderSeesADemand(int coins, string plan)
        {
            // The demand and the provider's skills both use category 8, so the demand belongs in
            // his feed; the random suffix keeps this demand's text apart from those of earlier
            // tests.
            var client = SignUp(UserType.User, "Hela");
            var demand = PostDemand(client.Id, 8, "Cut the hedge " + Guid.NewGuid().ToString("N").Substring(0, 6));
            Assert.NotNull(demand);
            var provider = SignUp(UserType.Provider, "Sami");
            // The provider's coins and plan are set on the server user before the app reloads him.
            lock (session.State.Sync)
            {
                ServerUser(provider.Id).Wallet.TotalCoins = coins;
                ServerUser(provider.Id).SubscriptionStatus.Status = Enum.Parse<Server.SubscriptionStatus>(plan);
            }
            session.Run(async () =>
            {
                // The new skill list is saved, then the user is fetched again with forceRefresh,
                // so the app knows the category before the Souq tab is built.
                Assert.True(await UserServices.PutCanDoAsync(new PutCanDoRequest { UserId = provider.Id, NewCanDoCatIds = new List<int> { 8 }, UserType = UserType.Provider }));
                await UserServices.GetUserAsync(forceRefresh: true);
                await Application.Current.MainPage.Navigation.PushAsync(new ContentPage { Content = new SouqBridarioTabPage() });
            }).Wait();
            // The card is found by the demand's id. It must start locked: the unlock button
            // visible and the contact buttons hidden.
            var card = Shown<ClientDemandItem>(() => ClientDemandPage.DemandStack, c => c.ClientDemand?.Id == demand.Id);
            Assert.True(FormsPlatform.Invoke(() => card.FindByName<Button>("unlockButton").IsVisible && !card.FindByName<View>("contactButtons").IsVisible));
            return (card, demand, provider);
        }

        [Fact]
        public void ProviderUnlocksAClientDemandWithHisCoinsAndGetsTheContactButtons()
        {
            var (card, demand, provider) = ProviderSeesADemand(5, "Trial");
            // Only the first 13 characters are compared, because the rest of the description is
            // the random suffix.
            Assert.Equal("Cut the hedge", FormsPlatform.Invoke(() => card.FindByName<Label>("descriptionLabel").Text).Substring(0, 13));

            Click(card, "unlockButton");
            Assert.True(FormsPlatform.WaitFor(() => card.FindByName<View>("contactButtons").IsVisible), "no contact buttons");
            // Starting from 5 coins on Trial, the unlock leaves 0, which is why 4 coins on Trial
            // in the theory below are not enough.
            Assert.Equal(0, ServerUser(provider.Id).Wallet.TotalCoins);
            lock (session.State.Sync) Assert.Contains((provider.Id, demand.Id), session.State.Unlocks);
        }

        /// <summary>
        /// Four coins on Trial is one short and gets a low-funds popup, while an Active plan
        /// unlocks with 0 coins and spends none.
        /// </summary>
        [Theory]
        [InlineData(4, "Trial", false)]
        [InlineData(0, "Active", true)]
        public void UnlockingNeedsAnActivePlanOrTheUnlockPriceInCoins(int coins, string plan, bool unlocked)
        {
            var (card, demand, provider) = ProviderSeesADemand(coins, plan);

            Click(card, "unlockButton");
            if (unlocked)
                Assert.True(FormsPlatform.WaitFor(() => card.FindByName<View>("contactButtons").IsVisible), "no contact buttons");
            else
            {
                Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.TopPage is PopupView), "no low-funds popup");
                Assert.False(FormsPlatform.Invoke(() => card.FindByName<View>("contactButtons").IsVisible));
                // On the low-funds popup, the cancel button is the one that leads on to the coin
                // packs page.
                Click(Shown<ConfirmView>(() => FormsPlatform.TopPage), "cancelBtn");
                Assert.True(FormsPlatform.WaitFor(() => Top is CoinPackOfferPage), "buy coins did not open the coin packs");
            }
            // The wallet is unchanged in both rows: an Active plan spends nothing, and a refused
            // unlock takes nothing.
            Assert.Equal(coins, ServerUser(provider.Id).Wallet.TotalCoins);
            lock (session.State.Sync) Assert.DoesNotContain((provider.Id, demand.Id), session.State.Unlocks);
        }

        // ---- A client posts a demand, then manages his demands ----

        static void Tap(Element root, object parameter = null) => FormsPlatform.Invoke(() =>
        {
            // Takes the first view in tree order with a tap recognizer whose CommandParameter
            // equals the one given, or any tap recognizer when none is given, and raises the tap
            // as a user would.
            var (view, tap) = Tree(root).OfType<View>().SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Select(t => (v, t)))
                .First(x => parameter == null || Equals(x.t.CommandParameter, parameter));
            tap.SendTapped(view);
        });

        /// <summary>"My announces" from the home flyout; returns the list's view model once loaded.</summary>
        static MyClientDemands_ViewModel OpenMyDemands()
        {
            // The flyout's view model is read from the FlyoutPage on the navigation stack; the
            // test waits for it to stop being busy before running its command.
            var flyout = FormsPlatform.Invoke(() => (HomePageFlyoutViewModel)Application.Current.MainPage.Navigation.NavigationStack.OfType<FlyoutPage>().First().Flyout.BindingContext);
            Assert.True(FormsPlatform.WaitFor(() => !flyout.IsBusy), "the flyout is still busy");
            FormsPlatform.Invoke(() => flyout.GoToMyAnnouncesCommand.Execute(null));
            // The demands page comes wrapped in a page whose type is checked by name,
            // LazyContentPageBehavior, with the list as its content.
            Assert.True(FormsPlatform.WaitFor(() => Top.GetType().Name == "LazyContentPageBehavior" && ((ContentPage)Top).Content is MyClientDemands_Page), "my demands not shown");
            var vm = FormsPlatform.Invoke(() => (MyClientDemands_ViewModel)((ContentPage)Top).Content.BindingContext);
            // IsProviderMoreRunning going false is taken as the sign that the first load of the
            // list has ended.
            Assert.True(FormsPlatform.WaitFor(() => !vm.IsProviderMoreRunning));
            return vm;
        }

        /// <summary>Picks one service category on the page the form opens, as the user taps it then validates.</summary>
        static void PickCategory(AddModifyClientDemand_ViewModel vm, int categoryId)
        {
            // The category page opens on top of the form. Tapping the item with the given id and
            // validating returns to the form with the category shown.
            FormsPlatform.Invoke(() => vm.AddCategoryCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => Top is Choose_Service_Categories_Page), "no category page");
            var page = (Choose_Service_Categories_Page)Top;
            Tap(Shown<ChildCategoryCheckItem>(() => page, c => c.Category.Id == categoryId));
            FormsPlatform.Invoke(() => ((Choose_Service_Categories_ViewModels)page.BindingContext).ValidateCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => vm.IsDisplayCatVisible && Top is AddModifyClientDemand_Page), "no category chosen");
        }

        /// <summary>Picks the address on the map sheet of the form and submits it.</summary>
        static void PickAddress(AddModifyClientDemand_ViewModel vm, Page page)
        {
            FormsPlatform.Invoke(() => vm.AddAddressCommand.Execute(null));
            var map = Shown<MapView>(() => page);
            // A click at these coordinates on the map must fill the address label with a name that
            // starts with the expected city before Submit is pressed.
            FormsPlatform.Invoke(() => Tree(map).OfType<Xamarin.Forms.Maps.Map>().First().SendMapClicked(new Xamarin.Forms.Maps.Position(35.83, 10.6)));
            Assert.True(FormsPlatform.WaitFor(() => map.FindByName<Label>("displaedAddLabel").Text?.StartsWith("Sousse") == true), "the map shows no address");
            // The Submit button is found by its localized text, taken through Toasts.Text.
            FormsPlatform.Invoke(() => ((IButtonController)Tree(map).OfType<Button>().First(b => b.Text == Toasts.Text("Submit"))).SendClicked());
            Assert.True(FormsPlatform.WaitFor(() => vm.IsDisplayAddressVisible && !vm.IsBusy), "no address chosen");
        }

        /// <summary>The add form as "add" on my demands opens it.</summary>
        static (AddModifyClientDemand_Page page, AddModifyClientDemand_ViewModel vm) OpenAddForm()
        {
            var list = OpenMyDemands();
            FormsPlatform.Invoke(() => list.GoToAddNewAnnounce.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => Top is AddModifyClientDemand_Page), "no add form");
            var page = (AddModifyClientDemand_Page)Top;
            return (page, FormsPlatform.Invoke(() => (AddModifyClientDemand_ViewModel)page.BindingContext));
        }

        [Fact]
        public void ClientPostsADemandWithAPictureCategoryAndAddressAndSeesItsDetails()
        {
            var client = SignUp(UserType.User);
            var (page, vm) = OpenAddForm();
            // A temporary file with a few bytes serves as the picture. The environment variable
            // names it only while the gallery pick runs, and it is cleared in finally.
            var picture = Path.GetTempFileName();
            File.WriteAllBytes(picture, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            Environment.SetEnvironmentVariable("MEDIA_FILE", picture);
            try
            {
                var tile = FormsPlatform.Invoke(() => Tree(AddModifyClientDemand_Page.PicScroll).OfType<GalleryItem>().First());
                // The command is given the tile to fill; the Gallery option in the image picker
                // then has to set that tile's Source.
                FormsPlatform.Invoke(() => vm.ChangeGalleryPicCommand.Execute(tile));
                Tap(Shown<PickImageView>(() => page), "Gallery");
                Assert.True(FormsPlatform.WaitFor(() => tile.Source != null), "the picture is not shown");
            }
            finally { Environment.SetEnvironmentVariable("MEDIA_FILE", null); }
            FormsPlatform.Invoke(() => vm.Description = "Fix the kitchen sink");
            PickCategory(vm, 2);
            PickAddress(vm, page);

            // Validating opens the details page and takes the form off the stack, so going back
            // does not return to the form.
            FormsPlatform.Invoke(() => vm.ValidateCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => Top is ClientDemandDetails_Page), "no details page");
            Assert.DoesNotContain(FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.ToArray()), p => p is AddModifyClientDemand_Page);
            Server.Demand posted;
            lock (session.State.Sync) posted = session.State.Demands.Single(d => d.UserId == client.Id);
            // The server holds exactly one demand of this client, with the typed description,
            // category 2 and one picture; the latitude is compared to two decimals.
            Assert.Equal(("Fix the kitchen sink", 2, 1), (posted.Description, posted.CategoryId, posted.Pictures.Count));
            Assert.Equal(35.83, posted.AddressLatitude, 2);
            Assert.Equal("Fix the kitchen sink", FormsPlatform.Invoke(() => Shown<ClientDemandItem>(() => Top).FindByName<Label>("descriptionLabel").Text));
        }

        /// <summary>
        /// The rows show the order of the checks: description first, then category, then address.
        /// Each row fills only what comes before the field whose toast it expects.
        /// </summary>
        [Theory]
        [InlineData("", 0, "Empty_field")]
        [InlineData("Fix the kitchen sink", 0, "must_select_least_cat")]
        [InlineData("Fix the kitchen sink", 2, "address_not_defined")]
        public void PostingNeedsADescriptionACategoryAndAnAddress(string description, int category, string toast)
        {
            var client = SignUp(UserType.User);
            var (page, vm) = OpenAddForm();
            FormsPlatform.Invoke(() => vm.Description = description);
            if (category != 0)
                PickCategory(vm, category);

            var mark = Toasts.Count;
            FormsPlatform.Invoke(() => vm.ValidateCommand.Execute(null));
            Assert.True(Toasts.ShownSince(mark, toast), "no " + toast);
            Assert.Same(page, Top);
            // A refused post must not create any demand for the client.
            lock (session.State.Sync) Assert.DoesNotContain(session.State.Demands, d => d.UserId == client.Id);
        }

        [Fact]
        public void ClientHidesHisDemandWithItsSwitch()
        {
            var client = SignUp(UserType.User);
            var demand = PostDemand(client.Id, 2, "Paint the door");
            OpenMyDemands();
            var card = Shown<ClientDemandItem>(() => MyClientDemands_Page.AnnounceStack, c => c.ClientDemand?.Id == demand.Id);
            var toggle = FormsPlatform.Invoke(() => card.FindByName<Xamarin.Forms.Switch>("visibilitySwitch"));
            // A new demand is visible, so its switch starts on.
            Assert.True(FormsPlatform.Invoke(() => toggle.IsVisible && toggle.IsToggled));

            FormsPlatform.Invoke(() => toggle.IsToggled = false);
            // Turning the switch off saves at once: a success toast shows and the server demand
            // becomes hidden.
            Assert.True(Toasts.WaitFor("Updated_successfully"), "no success toast");
            lock (session.State.Sync) Assert.False(session.State.Demands.Single(d => d.Id == demand.Id).IsVisible);
        }

        [Fact]
        public void ARefusedSwitchFlipsBackAndSaysSo()
        {
            var client = SignUp(UserType.User);
            var demand = PostDemand(client.Id, 2, "Paint the door");
            OpenMyDemands();
            var card = Shown<ClientDemandItem>(() => MyClientDemands_Page.AnnounceStack, c => c.ClientDemand?.Id == demand.Id);
            // Removing the demand from the server makes the update fail; the switch must then flip
            // back on and a failure toast show.
            lock (session.State.Sync) session.State.Demands.RemoveAll(d => d.Id == demand.Id);

            FormsPlatform.Invoke(() => card.FindByName<Xamarin.Forms.Switch>("visibilitySwitch").IsToggled = false);
            Assert.True(Toasts.WaitFor("Update_failed"), "no failure toast");
            Assert.True(FormsPlatform.Invoke(() => card.FindByName<Xamarin.Forms.Switch>("visibilitySwitch").IsToggled));
        }

        // ---- The demand lists go on page after page as the user scrolls down ----

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ScrollingDownAddsTheNextDemandsBelowTheFirstOnes(bool providersFeed)
        {
            var client = SignUp(UserType.User, "Hela");
            // Thirty-one demands in category 5. The newest is shown first while the oldest is not,
            // so the first page holds fewer than all of them.
            var posted = Enumerable.Range(0, 31).Select(i => PostDemand(client.Id, 5, "Maths lesson " + i)).ToList();
            Func<StackLayout> stack = () => MyClientDemands_Page.AnnounceStack;
            if (providersFeed)
            {
                var provider = SignUp(UserType.Provider, "Sami");
                session.Run(async () =>
                {
                    Assert.True(await UserServices.PutCanDoAsync(new PutCanDoRequest { UserId = provider.Id, NewCanDoCatIds = new List<int> { 5 }, UserType = UserType.Provider }));
                    await UserServices.GetUserAsync(forceRefresh: true);
                    await Application.Current.MainPage.Navigation.PushAsync(new ContentPage { Content = new SouqBridarioTabPage() });
                }).Wait();
                // A provider of category 5 sees them in the Souq feed's stack, and a client sees
                // them in his own demands' stack.
                stack = () => ClientDemandPage.DemandStack;
            }
            else
                OpenMyDemands();
            bool Shows(GetClientDemandDetailedResponse d) => FormsPlatform.Invoke(() => stack().Children.OfType<ClientDemandItem>().Any(c => c.ClientDemand.Id == d.Id));
            Shown<ClientDemandItem>(() => stack(), c => c.ClientDemand.Id == posted.Last().Id);
            Assert.False(Shows(posted[0]));

            // A quick scroll reaches the bottom with two scroll events in a row.
            var scroll = FormsPlatform.Invoke(() => (IScrollViewController)stack().Parent.Parent);
            for (int i = 1; i <= 10 && !Shows(posted[0]); i++)
            {
                // Each try sets two positions one apart, higher than the try before: i = 1 sets
                // 100002 then 100003, i = 2 sets 100004 then 100005. There are up to ten tries,
                // each waiting two seconds for the oldest demand.
                FormsPlatform.Invoke(() => { scroll.SetScrolledPosition(0, 100000 + 2 * i); scroll.SetScrolledPosition(0, 100001 + 2 * i); });
                FormsPlatform.WaitFor(() => Shows(posted[0]), TimeSpan.FromSeconds(2));
            }
            Assert.True(Shows(posted[0]), "the next page never came");
            // The newest demand must still be listed, so the next page is added below the first
            // instead of replacing it.
            Assert.True(Shows(posted.Last()), "the first page is gone");
            var listed = FormsPlatform.Invoke(() => stack().Children.OfType<ClientDemandItem>().Select(c => c.ClientDemand.Id).ToList());
            // Each posted id appears exactly once: nothing is missed or listed twice across the
            // pages.
            Assert.All(posted, d => Assert.Single(listed, d.Id));
        }

        // ---- Contact a sales agent ----

        [Fact]
        public void SubscriptionPageListsTheSalesAgentsAndCallsTheOneTapped()
        {
            // A provider is signed in so the subscription page opens for a provider account.
            SignUp(UserType.Provider, "Sami");
            var page = session.Run(async () =>
            {
                var p = new SubscriptionPage();
                await Application.Current.MainPage.Navigation.PushAsync(p);
                return p;
            }).Result;
            // The command takes the page's bottom sheet as its parameter; the agent list shows
            // inside it.
            FormsPlatform.Invoke(() => ((SubscriptionViewModel)page.BindingContext).GetAgentsContactsCommand.Execute(page.FindByName<BottomSheet>("bottomSheet")));
            var tunis = Shown<SalesAgentContactItem>(() => page, i => i.FindByName<Label>("nameLabel").Text == "Sales Tunis");
            var listed = FormsPlatform.Invoke(() => Tree(page).OfType<SalesAgentContactItem>().Select(i => i.FindByName<Label>("nameLabel").Text).ToList());
            Assert.Contains("Sales Sfax", listed);
            // Sales Sfax must be listed and Former agent must not.
            Assert.DoesNotContain("Former agent", listed);

            var old = Console.Out;
            var printed = new StringWriter();
            // Console output goes to a synchronized writer while the tap runs, so the dialer's
            // line can be read back; the old writer is restored in finally.
            Console.SetOut(TextWriter.Synchronized(printed));
            try { FormsPlatform.Invoke(() => ((IButtonController)Tree(tunis).OfType<Button>().First()).SendClicked()); }
            finally { Console.SetOut(old); }
            // Tapping the Tunis agent's button must dial that agent's number, as the printed
            // dialer line shows.
            Assert.Contains("PhoneDialer: calling 71000001", printed.ToString());
        }
    }
}
