/*
 * Drives the client app's browsing screens as a user would, and checks both the shown views and
 * the shared server state: category tiles, the home quick search and the search page, home
 * banners, and a provider's profile with its call, rate, report, share and favourite actions.
 * Helpers sign up providers and clients through the app's own services and open pages through its
 * navigation services. Controls are then found by walking the visual tree with Tree or by name,
 * and taps, clicks and commands are raised on the UI thread through FormsPlatform.Invoke. Waits
 * poll through FormsPlatform.WaitFor; toasts and device actions are checked in the printed output
 * after Printed.Watch. Dispose clears the remembered called provider and returns home after every
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderPerCategoryViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChildCategories_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page.TabbedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderProfile_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Picture;
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using FFImageLoading.Forms;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views.Rate;
using Bridario.MobileApp.Client.AppToolKit.Controls.RateViews;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.FavoritePage;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using FavouritesVm = Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.FavoritePage_ViewModel.FavoritePage_ViewModel;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Search_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Search_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Search_Page.TabbedPages;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Host.Forms;
using ProviderDataServices = Bridario.MobileApp.Client.AppToolKit.Services.DataServices.ProviderServices;
using ServerState = Server.ServerState;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using static Bridario.MobileApp.Client.Tests.Ui;
using CommentItem = Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.CommentItem.CommentItem;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>Browsing jobs: categories, search, banners, a provider's profile and what a client does there.</summary>
    [Collection("app")]
    public class BrowseJobsTests : IDisposable
    {
        /// <summary>
        /// The fixture shared by the "app" collection, whose tests xUnit runs one at a time.
        /// </summary>
        readonly AppSession session;

        public BrowseJobsTests(AppSession session) => this.session = session;

        /// <summary>No call left to rate at the next start, as the user leaves each job.</summary>
        public void Dispose()
        {
            session.Run(() => UserServices.ClearPreviewsCalledProviderAsync()).Wait();
            session.BackToHome();
        }

        /// <summary>A provider of Plumbing (child category 2): signed up, its services set as the sign-up's category step
        /// does, and its description filled as the edit-profile page does.</summary>
        User SignUpProvider(string firstName = "Sami", string description = "Fast and clean plumbing", List<PutPicturesItemRequest> gallery = null) => session.Run(async () =>
        {
            // Signs up as a provider with the given first name; both puts below must report
            // success or the calling test fails here.
            var user = await session.SignUpAsync(UserType.Provider, firstName);
            // Category id 2 is the one later helpers and tests open as Plumbing: OpenProfile and
            // the quick search both expect id 2.
            Assert.True(await UserServices.PutCanDoAsync(new PutCanDoRequest { UserId = user.Id, NewCanDoCatIds = new List<int> { 2 }, UserType = UserType.Provider }));
            // The full name shown later is the first name joined with this last name; the
            // description is what the search tests match against.
            Assert.True(await UserServices.PutUserInfoAsync(new PutUserInfoRequest
            {
                Id = user.Id, FirstName = firstName, LastName = "Ben Salah", SkillsDescription = description, ProfileCompletedPerPercent = 0.8,
                YearExperience = UserYearExperience.PlustTenYear, NewGalleryPictures = gallery,
            }));
            return user;
        }).Result;

        /// <summary>Opens a provider's profile as a provider card does; returns the page and its view model.</summary>
        (ProviderProfile_Page page, ProviderProfile_ViewModel vm) OpenProfile(Guid providerId, bool fromCategory = true)
        {
            // From a category, the app's category with id 2 is passed to the navigation; otherwise
            // null is passed.
            var category = fromCategory ? session.Run(async () => (await ServiceCategoryServices.GetServiceCategoriesAsync(false)).First(c => c.Id == 2)).Result : null;
            session.Run(() => ProviderDataServices.GoToProviderProfileAsync(providerId, category)).Wait();
            var page = FormsPlatform.WaitForPage<ProviderProfile_Page>();
            Assert.NotNull(page);
            var vm = FormsPlatform.Invoke(() => (ProviderProfile_ViewModel)page.BindingContext);
            // The page can appear before its data, so the wait holds until the view model shows
            // this provider and not the signed-in user's own profile.
            Assert.True(FormsPlatform.WaitFor(() => vm.ProfileId == providerId && vm.IsNotMyProfile), "the profile is not shown");
            return (page, vm);
        }

        /// <summary>The comment cards the profile shows (none while its comments list is hidden).</summary>
        static CommentItem[] Comments(Page page) => FormsPlatform.Invoke(() => Tree(page).OfType<CommentItem>().Where(c => ((View)c.Parent).IsVisible).ToArray());

        /// <summary>Waits for the shown comment of this text.</summary>
        static CommentItem Comment(Page page, string text)
        {
            CommentItem card = null;
            // Polls until exactly one shown card carries this description; the matching card is
            // caught in the closure as the wait succeeds.
            Assert.True(FormsPlatform.WaitFor(() => (card = Comments(page).SingleOrDefault(c => c.RateItem.Description == text)) != null), "comment not shown: " + text);
            return card;
        }

        /// <summary>
        /// The page's bottom sheet, named "bottomSheet"; the profile's actions open their forms in
        /// it.
        /// </summary>
        static BottomSheet SheetOf(Page page) => FormsPlatform.Invoke(() => page.FindByName<BottomSheet>("bottomSheet"));

        static T InSheet<T>(Page page) where T : Element
        {
            T found = null;
            // Searches only inside the bottom sheet, polling until a view of type T appears, such
            // as the rate form after the add-rate command.
            Assert.True(FormsPlatform.WaitFor(() => (found = Tree(page.FindByName<BottomSheet>("bottomSheet")).OfType<T>().FirstOrDefault()) != null), typeof(T).Name + " not shown");
            return found;
        }

        /// <summary>
        /// Raises Clicked through the button controller on the UI thread, so the button's handlers
        /// and its command run as on a press.
        /// </summary>
        static void Click(Button button) => FormsPlatform.Invoke(() => ((IButtonController)button).SendClicked());

        /// <summary>
        /// Localized text for a key, so assertions follow the app's current language.
        /// </summary>
        static string Text(string key) => LanguageServices.Instance.Resources[key];

        /// <summary>
        /// Toasts appear in the printed output as "[toast] " followed by the localized text.
        /// </summary>
        static bool Toasted(string key) => Printed.Shows("[toast] " + Text(key));

        /// <summary>The home tab's view model (the home page's search, favourites and banners).</summary>
        static DefaultPage_ViewModel HomeVm() => FormsPlatform.Invoke(() =>
        {
            // Walks up the parents from the category stack to the DefaultPage that holds it and
            // returns that page's view model.
            Element e = DefaultPage.CatStackRef;
            while (!(e is DefaultPage)) e = e.Parent;
            return (DefaultPage_ViewModel)((DefaultPage)e).BindingContext;
        });

        T Server<T>(Func<ServerState, T> read)
        {
            lock (session.State.Sync) return read(session.State);
        }

        /// <summary>A client, signed in as the sign-up pages leave it.</summary>
        User SignUpClient() => session.SignUpAsync(UserType.User, "Hela").Result;

        static void Tap(View view)
        {
            // Fires every tap recognizer on the view with the view as sender; a view with none
            // does nothing.
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
        }

        /// <summary>Whether a provider comes in a list, scrolling down it (5 more each time) as long as needed.</summary>
        static bool Listed(Func<IEnumerable<Guid>> ids, Command more, Guid id) => FormsPlatform.WaitFor(() =>
        {
            // A null id list counts as not listed yet.
            if (ids()?.Contains(id) == true)
                return true;
            // When the id is missing, one more page is asked for and the next poll checks again.
            more.Execute(null);
            return false;
        });

        /// <summary>
        /// Finds a category button by its catNameLabel text; null while none with that name is
        /// shown.
        /// </summary>
        static CategoryButton Tile(Element container, string name) =>
            Tree(container).OfType<CategoryButton>().FirstOrDefault(b => b.FindByName<Label>("catNameLabel").Text == name);

        [Fact]
        public void CategoryTileLeadsThroughItsChildCategoriesToTheProvidersOfTheChosenOne()
        {
            // The provider is signed up first and the client last, so browsing happens as the
            // client.
            var provider = SignUpProvider();
            SignUpClient();

            // Tiles load on their own, so the wait comes before the tap.
            Assert.True(FormsPlatform.WaitFor(() => Tile(DefaultPage.CatStackRef, "Home repairs") != null));
            FormsPlatform.Invoke(() => Tap(Tile(DefaultPage.CatStackRef, "Home repairs")));
            var children = FormsPlatform.WaitForPage<ChildCategoriesPage>();
            Assert.NotNull(children);
            // Both child categories must show before Plumbing is chosen.
            Assert.True(FormsPlatform.WaitFor(() => Tile(children, "Plumbing") != null && Tile(children, "Electricity") != null));

            FormsPlatform.Invoke(() => Tap(Tile(children, "Plumbing")));
            var providers = FormsPlatform.WaitForPage<ProviderPerCategoryPage>();
            Assert.NotNull(providers);
            // The providers page holds a single independent-provider tab whose view model holds
            // the list.
            var list = FormsPlatform.Invoke(() => (IndependentProviderViewModel)Tree(providers).OfType<IndependentProvider_Page>().Single().BindingContext);
            Assert.True(Listed(() => list.ProviderList?.Select(p => p.Id), IndependentProviderViewModel.ProviderMoreCommandRef, provider.Id), "the provider is not listed");
        }
    
        [Fact]
        public void ProfileShowsTheProvidersDataWithCurseWordsMasked()
        {
            var photo = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            // Gallery pictures sent with orders 1 then 0, so the profile's ordering can be
            // checked.
            var provider = SignUpProvider("Sami", "Fast plumbing, no bullshit", new List<PutPicturesItemRequest>
            {
                new PutPicturesItemRequest { Type = PictureType.Gallery, Order = 1, Image = photo },
                new PutPicturesItemRequest { Type = PictureType.Gallery, Order = 0, Image = photo },
            });
            var client = SignUpClient();
            // One rate with stars 4, 3, 5 and 4 gives the bars asserted below.
            Assert.True(session.Run(() => UserServices.PostRateAsync(new PostRateRequest
            {
                RatedById = client.Id, RatedForId = provider.Id, ServiceQualityRate = 4, PriceQualityRate = 3, PunctualityRate = 5, PolitnessRate = 4, Description = "Neat",
            })).Result);

            var (page, vm) = OpenProfile(provider.Id);

            Assert.Equal("Sami Ben Salah", vm.Name);
            // The eight-letter word is replaced by eight asterisks and the rest of the text kept.
            Assert.Equal("Fast plumbing, no ********", vm.Description);
            Assert.Equal(Text("PlusTenYears"), vm.Experience);
            // Each bar is a star rate out of 5: 4, 3, 5 and 4 become 0.8, 0.6, 1 and 0.8.
            Assert.Equal(new[] { 0.8, 0.6, 1, 0.8 }, FormsPlatform.Invoke(() => Tree(page).OfType<ProgressBar>().Select(b => b.Progress).ToArray()));
            Comment(page, "Neat");
            Assert.Contains("Plumbing", vm.OtherServices.Select(c => c.Name));
            // Opening the profile counts one visit on the server.
            Assert.Equal(1, Server(s => s.FindUser(provider.Id).Statistics.TotalVisitProfile));

            // Both gallery photos are shown, in their order.
            var photos = Server(s => s.FindUser(provider.Id).Pictures.Where(p => p.Type == global::Server.PictureType.Gallery).OrderBy(p => p.Order).Select(p => p.URI).ToArray());
            // Server URIs sorted by Order must equal the swiped images' sources in the order
            // shown.
            var gallery = FormsPlatform.Invoke(() => Tree(page).OfType<SwipeImages>().Single());
            Assert.Equal(photos, FormsPlatform.Invoke(() => Tree(gallery).OfType<CachedImage>().Select(i => ((UriImageSource)i.Source).Uri.OriginalString).ToArray()));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TracedCallIsRecordedAndTheFollowUpStoresWhetherTheProviderWasGot(bool got)
        {
            var provider = SignUpProvider();
            var other = SignUpProvider("Nabil");
            var client = SignUpClient();
            var (profile, vm) = OpenProfile(provider.Id);
            // Another profile opened without a category and closed: the call is still the first one's.
            OpenProfile(other.Id, fromCategory: false);
            // Pops the second profile so the first is on top again.
            session.Run(() => Application.Current.MainPage.Navigation.PopAsync(false)).Wait();

            // Calling records the call on the server and opens the follow-up page.
            FormsPlatform.Invoke(() => vm.CallCommand.Execute(null));
            var followUp = FormsPlatform.WaitForPage<CallFollowUpPage>();
            Assert.NotNull(followUp);
            // Single: exactly one call to this provider must exist.
            var call = Server(s => s.Calls.Single(c => c.CalledWhoUserId == provider.Id));
            Assert.Equal(client.Id, call.CalledByWhoId);
            Assert.Equal(1, Server(s => s.FindUser(provider.Id).Statistics.TotalCalls));

            var followVm = FormsPlatform.Invoke(() => (CallFollowUp_ViewModel)followUp.BindingContext);
            FormsPlatform.Invoke(() => (got ? followVm.GotProviderSuccessCommand : followVm.GotProviderFailureCommand).Execute(null));
            // After success the app goes back to the profile; after failure the top page is
            // neither the follow-up nor the profile.
            Assert.True(FormsPlatform.WaitFor(() => !(FormsPlatform.TopPage is CallFollowUpPage) && (FormsPlatform.TopPage == profile) == got));
            // The call object is read under the lock; got maps to Matched and a failure to
            // NotMatchedYet.
            Assert.True(FormsPlatform.WaitFor(() => Server(s => call.MatchingStatus) == (got ? global::Server.MatchingStatus.Matched : global::Server.MatchingStatus.NotMatchedYet)));
        }
    
        [Fact]
        public void ProviderGotByACallIsOfferedForRatingAtTheNextStartAndTheRateClosesTheOffer()
        {
            var provider = SignUpProvider();
            var client = SignUpClient();
            var (_, vm) = OpenProfile(provider.Id);
            FormsPlatform.Invoke(() => vm.CallCommand.Execute(null));
            var followUp = FormsPlatform.WaitForPage<CallFollowUpPage>();
            // The call ends with the provider got, which is what leaves it to rate.
            FormsPlatform.Invoke(() => ((CallFollowUp_ViewModel)followUp.BindingContext).GotProviderSuccessCommand.Execute(null));
            Assert.True(FormsPlatform.WaitFor(() => !(FormsPlatform.TopPage is CallFollowUpPage)));

            // The current user is reset and the host started again, as a new start of the app.
            AppConfigCurrentUser.RestCurrentUser();
            Host.AppHost.Start();
            // The offer page may come late after a start, hence 60 s.
            var offer = FormsPlatform.WaitForPage<PreviewsProvidersPage>(TimeSpan.FromSeconds(60));
            Assert.NotNull(offer);
            UserProfilePeekView peek = null;
            Assert.True(FormsPlatform.WaitFor(() => (peek = Tree(PreviewsProvidersPage.Stack).OfType<UserProfilePeekView>().SingleOrDefault()) != null));
            // Tapping the peek opens the rate form in the offer page's bottom sheet.
            FormsPlatform.Invoke(() => Tap(peek.Content));
            var view = InSheet<AddRateView>(offer);
            // Only the quality stars are set before submitting.
            FormsPlatform.Invoke(() => view.FindByName<RattingBar>("qualityServStars").SelectedStarValue = 4);
            Click(view.FindByName<Button>("submitButton"));

            // Submitting the rate closes the offer.
            Assert.True(FormsPlatform.WaitFor(() => !(FormsPlatform.TopPage is PreviewsProvidersPage)), "the offer stayed");
            // One submit must leave the rate, the Matched status and no called provider left to
            // offer.
            Assert.Equal(client.Id, Server(s => s.Rates.Single(r => r.RatedForId == provider.Id).RatedById));
            Assert.Equal(global::Server.MatchingStatus.Matched, Server(s => s.Calls.Single(c => c.CalledWhoUserId == provider.Id).MatchingStatus));
            Assert.Null(session.Run(() => UserServices.GetPreviewsCalledProviderAsync()).Result);
        }

        [Fact]
        public void RateIsPostedWithItsStarsAndShownAmongTheComments()
        {
            var provider = SignUpProvider();
            var client = SignUpClient();
            var (page, vm) = OpenProfile(provider.Id);
            // Output is captured from here, so Toasted sees only this action's toast.
            Printed.Watch();

            // The command gets the page's bottom sheet as its parameter and opens the rate form in
            // it.
            FormsPlatform.Invoke(() => vm.AddRateCommand.Execute(SheetOf(page)));
            var view = InSheet<AddRateView>(page);
            FormsPlatform.Invoke(() =>
            {
                view.FindByName<RattingBar>("qualityServStars").SelectedStarValue = 5;
                view.FindByName<RattingBar>("serviceCostsStars").SelectedStarValue = 2;
                view.FindByName<RattingBar>("ponctualityServStars").SelectedStarValue = 4;
                view.FindByName<RattingBar>("politenessServStars").SelectedStarValue = 3;
                view.FindByName<Editor>("descrptionEditor").Text = "On time";
            });
            Click(view.FindByName<Button>("submitButton"));

            Assert.True(Toasted("rate_added_successfully"));
            var rate = Server(s => s.Rates.Single(r => r.RatedForId == provider.Id));
            // Stars compared as doubles, whatever numeric type the server keeps them in.
            Assert.Equal((client.Id, 5d, 2d, 4d, 3d, "On time"),
                (rate.RatedById, (double)rate.ServiceQualityRate, (double)rate.PriceQualityRate, (double)rate.PunctualityRate, (double)rate.PolitnessRate, rate.Description));
            Comment(page, "On time");
            // Once rated, the add-rate button is hidden.
            Assert.False(FormsPlatform.Invoke(() => vm.IsRateButtonVisible));
        }

        [Fact]
        public void OwnRateCanBeViewedModifiedAndDeleted()
        {
            var provider = SignUpProvider();
            var client = SignUpClient();
            Assert.True(session.Run(() => UserServices.PostRateAsync(new PostRateRequest
            {
                RatedById = client.Id, RatedForId = provider.Id, ServiceQualityRate = 5, PriceQualityRate = 2, PunctualityRate = 4, PolitnessRate = 3, Description = "Good",
            })).Result);
            var (page, _) = OpenProfile(provider.Id);
            var mine = Comment(page, "Good");
            Printed.Watch();
            // The pencil must show on the signed-in user's own comment; tapping it opens the edit
            // form.
            void Modify(CommentItem card)
            {
                var pencil = FormsPlatform.Invoke(() => card.FindByName<View>("modifyButton"));
                Assert.True(FormsPlatform.WaitFor(() => pencil.IsVisible), "no pencil on one's own comment");
                FormsPlatform.Invoke(() => Tap(pencil));
            }

            // The last tappable grid in the card opens the rate details.
            FormsPlatform.Invoke(() => Tap(Tree(mine).OfType<Grid>().Last(g => g.GestureRecognizers.Count > 0)));
            var details = InSheet<GetRateViewDetails>(page);
            // The details show the client's full name, the description and the 5 quality stars.
            Assert.Equal(("Hela Ben Salah", "Good", 5), FormsPlatform.Invoke(() => (details.FindByName<Span>("clientNameLabel").Text,
                details.FindByName<Label>("descriptionRateLabel").Text, details.FindByName<RattingBar>("qualityServStars").SelectedStarValue)));
            // The sheet is closed first, so the next InSheet finds the edit form and not the
            // details.
            session.Run(() => SheetOf(page).CloseSheetAsync(true)).Wait();

            Modify(mine);
            var edit = InSheet<AddRateView>(page);
            FormsPlatform.Invoke(() => edit.FindByName<Editor>("descrptionEditor").Text = "Very good");
            Click(edit.FindByName<Button>("submitButton"));
            Assert.True(Toasted("rate_updated_successfully"));
            var rate = Server(s => s.Rates.Single(r => r.RatedForId == provider.Id));
            // Only the description changed; the stars stay 5 and 2.
            Assert.Equal(("Very good", 5d, 2d), (rate.Description, (double)rate.ServiceQualityRate, (double)rate.PriceQualityRate));

            // The sheet must drop the form before the card is edited again.
            Assert.True(FormsPlatform.WaitFor(() => !Tree(SheetOf(page)).OfType<AddRateView>().Any()));

            Modify(Comment(page, "Very good"));
            // Deleting goes through the same edit form.
            Click(InSheet<AddRateView>(page).FindByName<Button>("removeButton"));
            Assert.True(Toasted("rate_deleted_successfully"));
            Assert.False(Server(s => s.Rates.Any(r => r.RatedForId == provider.Id)));
            // The comments list is the StackLayout with a bindable items source; it hides once its
            // last rate is gone.
            Assert.True(FormsPlatform.WaitFor(() => !Tree(page).OfType<StackLayout>().Single(l => BindableLayout.GetItemsSource(l) != null).IsVisible), "the emptied list stays");
        }
    
        /// <summary>
        /// Spam needs no text; Other with text is sent; Other with only a space is refused; no
        /// reason chosen is refused whatever the text.
        /// </summary>
        [Theory]
        [InlineData("Spam", "", "report_submited_successfully", true)]
        [InlineData("Other", "Rude on the phone", "report_submited_successfully", true)]
        [InlineData("Other", " ", "choose_others_add_description", false)]
        [InlineData(null, "Rude on the phone", "must_select_atleast_motives", false)]
        public void ReportNeedsAReasonAndADescriptionForOtherAlone(string reason, string description, string toast, bool sent)
        {
            var provider = SignUpProvider();
            SignUpClient();
            var (page, vm) = OpenProfile(provider.Id);
            Printed.Watch();

            FormsPlatform.Invoke(() => vm.ReportAbuseCommand.Execute(SheetOf(page)));
            // The report asks for confirmation first; confirming brings the form into the sheet.
            Click(InSheet<ConfirmView>(page).FindByName<Button>("confirmBtn"));
            var form = InSheet<ReportAbuseView>(page);
            FormsPlatform.Invoke(() =>
            {
                // The checkbox is named after the reason followed by "_CheckBox".
                if (reason != null)
                    form.FindByName<CheckBox>(reason + "_CheckBox").IsChecked = true;
                form.FindByName<Editor>("descrptionEditor").Text = description;
            });
            // The form's one SimpleButton sends it.
            Click(FormsPlatform.Invoke(() => Tree(form).OfType<SimpleButton>().Single()));

            Assert.True(Toasted(toast));
            // A report is found by the provider id in its string form.
            Assert.Equal(sent, Server(s => s.Reports.Any(r => r.ToString().Contains(provider.Id.ToString()))));
            // A sent report closes the form; a refused one leaves it, checked for 1 s only.
            Assert.Equal(sent, FormsPlatform.WaitFor(() => !Tree(SheetOf(page)).OfType<ReportAbuseView>().Any(), TimeSpan.FromSeconds(sent ? 30 : 1)));
        }

        [Fact]
        public void SharingSendsTheProvidersNumberAndIsRecorded()
        {
            var provider = SignUpProvider();
            SignUpClient();
            var (_, vm) = OpenProfile(provider.Id);
            Printed.Watch();

            FormsPlatform.Invoke(() => vm.ShareProfileCommand.Execute(null));

            // The share text, in French, carries the provider's full name and phone number.
            Assert.True(Printed.Shows($"[Device] Share: le numéro du prestataire Sami Ben Salah est {provider.PhoneNumber}"));
            // The share is recorded on the server with the provider's id.
            Assert.True(FormsPlatform.WaitFor(() => Server(s => s.Shares.Any(r => r.ToString().Contains(provider.Id.ToString())))));
        }

        [Fact]
        public void FavouredProviderIsListedAmongTheFavouritesAndCanBeRemovedThere()
        {
            var provider = SignUpProvider();
            var other = SignUpProvider("Nabil");
            var client = SignUpClient();
            var (_, vm) = OpenProfile(provider.Id);
            // Another profile opened and closed: the favourite is still the first one.
            OpenProfile(other.Id);
            session.Run(() => Application.Current.MainPage.Navigation.PopAsync(false)).Wait();
            Printed.Watch();

            FormsPlatform.Invoke(() => vm.FavouriteCommand.Execute(null));
            Assert.True(Toasted("provider_favourised_successfully"));
            // Only the first provider is favourited.
            Assert.Equal(new[] { provider.Id }, Server(s => s.FindUser(client.Id).FavouriteProviders.ToArray()));

            // Pops the profile to get back home.
            session.Run(() => Application.Current.MainPage.Navigation.PopAsync(false)).Wait();
            FormsPlatform.Invoke(() => HomeVm().GoToFavouritePageCommand.Execute(null));
            var favourites = FormsPlatform.WaitForPage<FavoritePage>();
            Assert.NotNull(favourites);
            var list = FormsPlatform.Invoke(() => (FavouritesVm)favourites.BindingContext);
            // Waits for the list to load with the provider and its full name.
            Assert.True(FormsPlatform.WaitFor(() => list.FarouriteProviderList?.Any(p => p.ProviderId == provider.Id && p.ProviderName == "Sami Ben Salah") == true));

            // The single favourite is removed through the list's own command.
            FormsPlatform.Invoke(() => list.RemoveFavouriteProviderCommand.Execute(list.FarouriteProviderList.Single()));
            Assert.True(Toasted("provider_unfavourised_successfully"));
            Assert.Empty(Server(s => s.FindUser(client.Id).FavouriteProviders));
            // The list reports itself empty afterwards.
            Assert.True(FormsPlatform.Invoke(() => list.IsEmpty));
        }

        [Theory]
        [InlineData("favourite")]
        [InlineData("share")]
        [InlineData("call")]
        [InlineData("rate")]
        [InlineData("report")]
        public void GuestGetsTheSignUpPopupInsteadOfActingOnAProfile(string action)
        {
            var provider = SignUpProvider();
            // Signs in as a temporary user, the app's guest.
            session.Run(() => Bridario.MobileApp.Client.ClientApp.Services.GlobalServices.SignInAsTempUserAsync()).Wait();
            var (page, vm) = OpenProfile(provider.Id);

            FormsPlatform.Invoke(() =>
            {
                // Each case runs one profile action.
                switch (action)
                {
                    case "favourite": vm.FavouriteCommand.Execute(null); break;
                    case "share": vm.ShareProfileCommand.Execute(null); break;
                    case "call": vm.CallCommand.Execute(null); break;
                    case "rate": vm.AddRateCommand.Execute(SheetOf(page)); break;
                    case "report": vm.ReportAbuseCommand.Execute(SheetOf(page)); break;
                }
            });

            // The last popup on the stack must hold the sign-up prompt text.
            Assert.True(FormsPlatform.WaitFor(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is PopupView popup
                && Tree(popup).OfType<Label>().Any(l => l.Text == Text("you_want_feature_signup"))), "no sign-up popup");
            // Actions that use the sheet must not open it.
            Assert.False(FormsPlatform.Invoke(() => SheetOf(page).IsOpen));
            // No call, favourite, share or report for this provider reached the server.
            Assert.False(Server(s => s.Calls.Any(c => c.CalledWhoUserId == provider.Id) || s.Users.Any(u => u.FavouriteProviders.Contains(provider.Id))
                || s.Shares.Concat(s.Reports).Any(r => r.ToString().Contains(provider.Id.ToString()))));
        }
    
        /// <summary>Opens the search page from the home search bar as typing then the keyboard's search key do; returns its provider tab's view model once searched.</summary>
        (Search_Page page, SearchProvider_ViewModel providers) Search(string keyword)
        {
            FormsPlatform.Invoke(() =>
            {
                // The search bar is the Entry with StyleId "searchBar" under the home page.
                var bar = Tree(DefaultPage.CatStackRef.Parent.Parent).OfType<Entry>().First(e => e.StyleId == "searchBar");
                bar.Text = keyword;
                ((IEntryController)bar).SendCompleted();
            });
            var page = FormsPlatform.WaitForPage<Search_Page>();
            Assert.NotNull(page);
            // The search command is run on the opened page before the provider tab's view model is
            // taken.
            FormsPlatform.Invoke(() => ((SearchViewModel)page.BindingContext).SearchCommand.Execute(null));
            return (page, FormsPlatform.Invoke(() => (SearchProvider_ViewModel)Tree(page).OfType<SearchProvider_Page>().Single().BindingContext));
        }

        [Fact]
        public void HomeQuickSearchOffersMatchingCategoriesAndTheSearchPageFindsProviders()
        {
            var provider = SignUpProvider();
            SignUpClient();
            var home = HomeVm();

            // Text set without completing it: only the home quick search runs.
            FormsPlatform.Invoke(() => Tree(DefaultPage.CatStackRef.Parent.Parent).OfType<Entry>().First(e => e.StyleId == "searchBar").Text = "plomb");
            // "plomb" must match category 2 alone.
            Assert.True(FormsPlatform.WaitFor(() => home.IsSearchResultsVisible && home.SearchResults.Select(r => r.Id).SequenceEqual(new[] { 2 })));
            // Selecting and tapping the result opens the providers of category 2.
            FormsPlatform.Invoke(() => { home.SearchSelectedItem = home.SearchResults[0]; home.SearchItemTappedCommand.Execute(null); });
            var plumbing = FormsPlatform.WaitForPage<ProviderPerCategoryPage>();
            Assert.Equal(2, plumbing?.CurrentCat.Id);
            // Back to home before the full search.
            session.Run(() => Application.Current.MainPage.Navigation.PopAsync(false)).Wait();

            var (page, providers) = Search("plomb");
            // The search page's category tiles show Plumbing and not Electricity.
            Assert.True(FormsPlatform.WaitFor(() => Tile(page, "Plumbing") != null && Tile(page, "Electricity") == null));
            Assert.True(Listed(() => providers.ProviderList.Select(p => p.Id), SearchProvider_ViewModel.ProviderMoreCommandRef, provider.Id), "the provider is not found");
        }
    
        [Fact]
        public void SearchingTheSameWordOnANewSearchPageFindsTheProvidersAgain()
        {
            var provider = SignUpProvider();
            SignUpClient();
            var (_, first) = Search("plumbing");
            Assert.True(Listed(() => first.ProviderList.Select(p => p.Id), SearchProvider_ViewModel.ProviderMoreCommandRef, provider.Id));
            session.Run(() => Application.Current.MainPage.Navigation.PopAsync(false)).Wait();

            // A new page with the same word must still find the provider.
            var (page, again) = Search("plumbing");
            Assert.True(Listed(() => again.ProviderList.Select(p => p.Id), SearchProvider_ViewModel.ProviderMoreCommandRef, provider.Id), "the second search shows nothing");

            // The search pages' typing pauses (a second after their text was set) run out first.
            System.Threading.Thread.Sleep(1100);
            // An emptied search, then the word again: the providers come back.
            var search = FormsPlatform.Invoke(() => (SearchViewModel)page.BindingContext);
            FormsPlatform.Invoke(() => { search.SearchKeywords = ""; search.SearchCommand.Execute(null); });
            // An empty keyword clears the list.
            Assert.True(FormsPlatform.WaitFor(() => !again.IsRefreshing && again.ProviderList.Count == 0));
            FormsPlatform.Invoke(() => { search.SearchKeywords = "plumbing"; search.SearchCommand.Execute(null); });
            Assert.True(Listed(() => again.ProviderList.Select(p => p.Id), SearchProvider_ViewModel.ProviderMoreCommandRef, provider.Id), "nothing found after an empty search");

            // A word searched while the server cannot be reached, then the same word once it can: the providers come.
            session.WhileUnreachable(() =>
            {
                FormsPlatform.Invoke(() => { search.SearchKeywords = "plumb"; search.SearchCommand.Execute(null); });
                // Waits past the typing pause so the failed search has run.
                System.Threading.Thread.Sleep(1100);
                // The failed search leaves the list empty.
                Assert.True(FormsPlatform.WaitFor(() => !again.IsProviderMoreRunning && again.ProviderList.Count == 0));
            });
            // The same word searched again once the server can be reached.
            FormsPlatform.Invoke(() => search.SearchCommand.Execute(null));
            Assert.True(Listed(() => again.ProviderList.Select(p => p.Id), SearchProvider_ViewModel.ProviderMoreCommandRef, provider.Id), "the word is not searched again after a failed search");

            // A pull to refresh asks the server again: the provider, whose description now holds the word, is found.
            FormsPlatform.Invoke(() => { search.SearchKeywords = "heaters"; search.SearchCommand.Execute(null); });
            // Before the description change the word finds nothing for this provider.
            Assert.True(FormsPlatform.WaitFor(() => !again.IsRefreshing && !again.IsProviderMoreRunning));
            Assert.DoesNotContain(provider.Id, FormsPlatform.Invoke(() => again.ProviderList.Select(p => p.Id).ToArray()));
            // Written under the server lock; the returned string is not used.
            Server(s => s.FindUser(provider.Id).SkillsDescription = "Plumbing and solar heaters");
            // A refresh, not a new search, must find the provider.
            FormsPlatform.Invoke(() => again.RefreshCommand.Execute(null));
            Assert.True(Listed(() => again.ProviderList.Select(p => p.Id), SearchProvider_ViewModel.ProviderMoreCommandRef, provider.Id), "the refresh did not search again");
        }

        [Fact]
        public void GuestGetsTheSignUpPopupWhenOpeningAProviderFoundBySearch()
        {
            var provider = SignUpProvider();
            session.Run(() => Bridario.MobileApp.Client.ClientApp.Services.GlobalServices.SignInAsTempUserAsync()).Wait();
            var (page, providers) = Search("sami");
            Assert.True(Listed(() => providers.ProviderList.Select(p => p.Id), SearchProvider_ViewModel.ProviderMoreCommandRef, provider.Id));

            // Opening a provider found by search as a guest.
            FormsPlatform.Invoke(() => providers.GetProviderProfileCommand.Execute(providers.ProviderList.First(p => p.Id == provider.Id)));

            // A popup must show instead of the profile.
            Assert.True(FormsPlatform.WaitFor(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is PopupView), "no sign-up popup");
            // No profile page may appear within 1 s.
            Assert.False(FormsPlatform.WaitFor(() => FormsPlatform.Screen.ShownPages.OfType<ProviderProfile_Page>().Any(), TimeSpan.FromSeconds(1)));
        }
    
        [Fact]
        public void HomeBannersOpenTheirLinkWhenTappedAndTheClickReachesTheServerWhenTheAppSleeps()
        {
            // The banners view under the home page.
            var bannersView = FormsPlatform.Invoke(() => Tree(DefaultPage.CatStackRef.Parent.Parent).OfType<BannersView>().Single());
            var carousel = FormsPlatform.Invoke(() => bannersView.FindByName<CarouselView>("carouselView"));
            // Both seeded banners must be in the carousel, compared by their links in sorted
            // order, and the view visible.
            Assert.True(FormsPlatform.WaitFor(() => (carousel.ItemsSource as IEnumerable<GetAllBannersResponse>)?.Select(b => b.PromoURI).OrderBy(u => u)
                .SequenceEqual(new[] { "https://example.org/offer-one", "https://example.org/offer-two" }) == true && bannersView.IsVisible), "home banners not shown");
            // The banner's server total before the tap.
            var clicked = Server(s => s.Seed.Banners.Single(b => b.PromoURI.EndsWith("offer-one")).TotalClicked);
            Printed.Watch();

            FormsPlatform.Invoke(() =>
            {
                // Builds one item view from the carousel's template, binds it to the banner and
                // taps its first view with a recognizer.
                var item = (View)carousel.ItemTemplate.CreateContent();
                item.BindingContext = ((IEnumerable<GetAllBannersResponse>)carousel.ItemsSource).Single(b => b.PromoURI.EndsWith("offer-one"));
                Tap(Tree(item).OfType<View>().First(v => v.GestureRecognizers.Count > 0));
            });
            // The launcher opens the banner's link.
            Assert.True(Printed.Shows("[Device] Launcher: opening https://example.org/offer-one"));
            // The click is kept in the cache with a count of 1 before any upload.
            Assert.True(FormsPlatform.WaitFor(() => CacheServices<List<IncrementBannerStatItem>>.GetDataAsync(DataTableName.BannersStatistics).Result?
                .Any(b => b.TotalClicked == 1) == true), "the click is not stored");
            // Going to sleep uploads the kept statistics.
            FormsPlatform.Invoke(() => Application.Current.SendSleep());

            // The server total rises by exactly the one click.
            Assert.True(FormsPlatform.WaitFor(() => Server(s => s.Seed.Banners.Single(b => b.PromoURI.EndsWith("offer-one")).TotalClicked) == clicked + 1));
        }
    }
}
