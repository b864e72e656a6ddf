/*
 * Drives the app's provider flows end to end through its Xamarin.Forms pages inside a shared app
 * session, then checks both what the UI shows and what the in-process server state holds. Each
 * test signs up a fresh user through the session and sometimes seeds server data by calling the
 * client services inside the session. It then moves through the app by executing view-model
 * commands or by sending taps and clicks to controls found in the visual tree. All UI access goes
 * through FormsPlatform.Invoke, and every asynchronous result is awaited with
 * FormsPlatform.WaitFor or a toast wait, never a fixed delay. Server records are read under the
 * state's Sync lock, and Dispose returns the app to home after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.ProfileMenuViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.ProfileMenuViews;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem.ServiceCategoriesCheckItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.SharedViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo;
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.VerifyIdenity;
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.PromoItem;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using VerifIdentity_Main_ViewModel = Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.VerifyIdenityViewModels.VerifIdentity_Main_ViewModel;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.VerifyIdenityViews;
using Bridario.MobileApp.Client.AppToolKit.Controls.Frames;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Subscription_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO;
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Expiration_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ExpirationPages;
using Host.Forms;
using Xamarin.Forms;
using Xunit;
using static Bridario.MobileApp.Client.Tests.Ui;

namespace Bridario.MobileApp.Client.Tests.Jobs
{

    /// <summary>The provider's jobs: becoming a provider, services, profile, promos, identity, wallet, subscription.</summary>
    [Collection("app")]
    public class ProviderJobsTests : IDisposable
    {
        /// <summary>
        /// The fixture shared by every test in the "app" collection; its app and server state
        /// outlive each test, so each test creates its own users instead of reusing earlier ones.
        /// </summary>
        readonly AppSession session;

        /// <summary>
        /// xUnit injects the collection fixture here.
        /// </summary>
        public ProviderJobsTests(AppSession session)
        {
            this.session = session;
            // Clearing toasts first means Toasts.WaitFor and Toasts.Shown in a test only see
            // messages raised during that test.
            Toasts.Clear();
        }

        /// <summary>
        /// Runs after each test, including a failing one, so the next test starts on the home page.
        /// </summary>
        public void Dispose()
        {
            session.BackToHome();
            // Unsetting MEDIA_FILE keeps a later test's picker from receiving this test's temp
            // picture; the temp file itself is left on disk.
            Environment.SetEnvironmentVariable("MEDIA_FILE", null);
        }

        /// <summary>
        /// Taps the first view that Tree yields under root which carries a TapGestureRecognizer,
        /// firing that recognizer's first handler on the UI thread. Callers therefore pass a
        /// subtree whose first tappable view is the intended one, and First throws when nothing in
        /// it is tappable.
        /// </summary>
        static void Tap(Element root) => FormsPlatform.Invoke(() =>
        {
            var view = Tree(root).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        });

        /// <summary>Pulls the page's list down to refresh it.</summary>
        static void Pull(Element page) => FormsPlatform.Invoke(() => Tree(page).OfType<RefreshView>().First().IsRefreshing = true);

        /// <summary>
        /// Clicks the first Button in root's tree through IButtonController.SendClicked, which
        /// raises Clicked and runs the button's Command as a tap does; as with Tap, the first match
        /// in tree order wins.
        /// </summary>
        static void Click(Element root) => FormsPlatform.Invoke(() => ((IButtonController)Tree(root).OfType<Button>().First()).SendClicked());

        /// <summary>
        /// Polls until root's tree holds an element of type T and returns it. Root is a Func so it
        /// is evaluated again on each poll, which lets callers wait on static page references or
        /// the top page while they change. A timeout fails the test with the type's name.
        /// </summary>
        static T Shown<T>(Func<Element> root) where T : Element
        {
            T found = null;
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => (found = Tree(root()).OfType<T>().FirstOrDefault()) != null)), typeof(T).Name + " not shown");
            return found;
        }

        /// <summary>A user signed up as the sign-up pages leave him (no longer a guest).</summary>
        User SignUp(UserType type) => session.SignUpAsync(type).Result;

        /// <summary>A provider with his services set, as the sign-up's category step leaves him.</summary>
        User SignUpProvider(params int[] services)
        {
            // A new provider starts with no services set by this helper; the next line sets them.
            var user = SignUp(UserType.Provider);
            // Writes the services straight to the server through UserServices run inside the
            // session; calling with no ids sends an empty list.
            Assert.True(session.Run(() => UserServices.PutCanDoAsync(new PutCanDoRequest { UserId = user.Id, NewCanDoCatIds = services.ToList(), UserType = UserType.Provider })).Result);
            return user;
        }

        /// <summary>Opens "My services" from the profile tab; returns the picker's view model once it shows the first father's children.</summary>
        static Choose_Service_Categories_ViewModels OpenMyServices(ProfilePage_ViewModel profile)
        {
            // Executes the tab's command on the UI thread, as a tap on the menu entry would.
            FormsPlatform.Invoke(() => profile.EditServicesCommand.Execute(null));
            var page = FormsPlatform.WaitForPage<Choose_Service_Categories_Page>();
            // Waits for a child category item, not only the page, because the page can appear
            // before its categories are loaded.
            Shown<ChildCategoryCheckItem>(() => Choose_Service_Categories_Page.ChildCatContainerRef);
            // The returned view model is the page's binding context, the one whose ValidateCommand
            // callers run.
            return FormsPlatform.Invoke(() => (Choose_Service_Categories_ViewModels)page.BindingContext);
        }

        /// <summary>
        /// Taps the one child category item whose Category.Id matches; Single throws if that id is
        /// not shown or shown twice, so it must be one of the first father's children.
        /// </summary>
        static void TapCategory(int id) =>
            Tap(FormsPlatform.Invoke(() => Tree(Choose_Service_Categories_Page.ChildCatContainerRef).OfType<ChildCategoryCheckItem>().Single(c => c.Category.Id == id)));

        /// <summary>
        /// Sorted ascending so a comparison with a list such as { 2, 3 } does not depend on the
        /// order the server stores them in.
        /// </summary>
        List<int> ServicesOf(Guid id) => ServerUser(id).ServiceCanDo.Select(c => c.ServiceCategoryId).OrderBy(c => c).ToList();

        /// <summary>The picture the device's camera and gallery give (MEDIA_FILE names it while a test picks one).</summary>
        byte[] Picture()
        {
            // The bytes come from the session state's file store; the test fails here if that file
            // is absent.
            Assert.True(session.State.TryGetFile("icon-grey.png", out var bytes, out _));
            return bytes;
        }

        /// <summary>
        /// Writes the picture to a temp file and points MEDIA_FILE at it, so it must run before any
        /// picker is opened.
        /// </summary>
        void PictureOnDevice()
        {
            // A new GUID-based name per call keeps two pictures in one run from sharing a path.
            var path = Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(path, Picture());
            Environment.SetEnvironmentVariable("MEDIA_FILE", path);
        }

        /// <summary>Picks the device's picture from the gallery in the picker the app opened in <paramref name="sheet"/>.</summary>
        static void PickFromGallery(Func<Element> sheet)
        {
            // Waits until the app's picker view is inside the sheet before looking for its
            // entries.
            var picker = Shown<PickImageView>(sheet);
            FormsPlatform.Invoke(() =>
            {
                // The gallery entry is found by its tap recognizer's CommandParameter "Gallery",
                // not by its position among the picker's entries.
                var item = Tree(picker).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => (string)t.CommandParameter == "Gallery"));
                item.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(item);
            });
            // Success is judged by the picker leaving the sheet; sheet is read again on each poll.
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => !Tree(sheet()).OfType<PickImageView>().Any())), "the picker stayed open");
        }

        /// <summary>A provider who may create promos: his service set, his profile complete and his identity sent.</summary>
        User SignUpPromoter()
        {
            var user = SignUpProvider(2);
            // Both calls run in the session and Wait blocks until they finish, so the profile and
            // identity request exist on the server before any page is opened.
            session.Run(async () =>
            {
                // 0.8 is above the 0.7 threshold that the promo gate checks; a lower value such as
                // 0.5 sends the provider to the profile form instead.
                Assert.True(await UserServices.PutUserInfoAsync(new PutUserInfoRequest { Id = user.Id, FirstName = "Amel", LastName = "Ben Salah", ProfileCompletedPerPercent = 0.8 }));
                // Both sides use the same picture; sending them marks the identity as sent, the
                // other half of the gate.
                Assert.True(await UserServices.PostIdenityRequestAsync(new PostIdenityReqRequest { UserId = user.Id, Picture1URI = Picture(), Picture2URI = Picture() }));
            }).Wait();
            return user;
        }

        /// <summary>Opens "My promos" from the profile tab.</summary>
        static MyPromo_ViewModel OpenMyPromos(ProfilePage_ViewModel profile)
        {
            // The command pushes the promos page on top of the home page.
            FormsPlatform.Invoke(() => profile.GoToMyPromoCommand.Execute(null));
            // Top is read again on each poll, so this waits until the promos page is the top page.
            var page = Shown<MyPromo_Page>(() => Top);
            return FormsPlatform.Invoke(() => (MyPromo_ViewModel)page.BindingContext);
        }

        /// <summary>Opens the home page's profile tab and pulls it to refresh, as the user sees it for his account.</summary>
        static ProfilePage_ViewModel OpenProfileTab(Guid userId)
        {
            // The whole tab switch runs in one UI-thread call so the view model is read from the
            // same page that was just refreshed.
            var vm = FormsPlatform.Invoke(() =>
            {
                var tabs = HomeTabbedPage.Current;
                // Child 4 is the profile tab; its content is bound to ProfilePage_ViewModel, as
                // the cast below relies on.
                tabs.CurrentPage = tabs.Children[4];
                // Pulling makes the tab load the current user rather than keep one from an earlier
                // test.
                Pull(tabs.Children[4]);
                return (ProfilePage_ViewModel)((ContentPage)tabs.Children[4]).Content.BindingContext;
            });
            // Its busy guard drops taps while an earlier one still runs (a page pushed, then a short pause).
            Assert.True(FormsPlatform.WaitFor(() => vm.Id == userId && vm.ChangeUserTypeText != null && !vm.IsBusy), "the profile tab does not show the user");
            return vm;
        }

        Server.User ServerUser(Guid id)
        {
            // Locks the state's Sync object while finding the user; the returned object is then
            // read by callers without the lock.
            lock (session.State.Sync) return session.State.FindUser(id);
        }

        /// <summary>Opens "Edit profile" from the profile menu and waits until the form holds the user.</summary>
        static EditeProfileViewModel OpenEditProfile(Guid userId)
        {
            // The string passed to ProfileMenuPage selects the edit-profile view it shows.
            FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage("EditeProfile")));
            // The form's view model is reached through the view's static ProfilePictureImg
            // reference and its binding context.
            var vm = FormsPlatform.Invoke(() => (EditeProfileViewModel)EditeProfileView.ProfilePictureImg.BindingContext);
            // A non-null SkillsKeyWords together with the matching id marks the form as loaded for
            // this user.
            Assert.True(FormsPlatform.WaitFor(() => vm.Id == userId && vm.SkillsKeyWords != null), "the edit form never got the user");
            // A load-failure toast at this point means the form holds no usable data, so the test
            // stops early.
            Assert.False(Toasts.Shown("sorry_something_wrong_refresh"));
            return vm;
        }

        // A provider completes the profile to 70 % and saves: the server holds it, the page closes.
        [Fact]
        public async Task ProviderSavesACompletedProfile()
        {
            var user = await session.SignUpAsync(UserType.Provider);
            var vm = OpenEditProfile(user.Id);
            // Kept to check afterwards that the form closed after saving.
            var page = FormsPlatform.TopPage;
            FormsPlatform.Invoke(() =>
            {
                vm.FirstName = "Nour";
                vm.SkillsDescription = "Plumbing and heating";
                vm.Certafication = "CAP plumber";
                // "3-5" is the command's key for the three-to-five-years choice, stored on the
                // server as ThreeToFiveYear.
                vm.SetYearsExperienceCommand.Execute("3-5");
                // Validation runs after all four fields are set in the same UI-thread call.
                vm.ValidateCommand.Execute(null);
            });
            Assert.True(Toasts.WaitFor("Update_saved_successfully"));
            var saved = ServerUser(user.Id);
            // The four saved fields are compared as one tuple so a mismatch shows all of them at
            // once.
            Assert.Equal(("Nour", "Plumbing and heating", "CAP plumber", Server.UserYearExperience.ThreeToFiveYear),
                (saved.FirstName, saved.SkillsDescription, saved.Certafication, saved.YearExperience));
            // The filled fields must bring the stored completion to at least 0.7, the threshold
            // providers must reach.
            Assert.True(saved.Statistics.ProfileCompletedPerPercent >= 0.7);
            // Any other page on top shows the form was closed after the save.
            Assert.NotSame(page, FormsPlatform.TopPage);
        }

        // Profile rules: names are required; the 70 % rule holds for providers only.
        [Theory]
        [InlineData(UserType.Provider, "Nour", "you_must_complete_profile_at_least")]
        [InlineData(UserType.Provider, " ", "You_Must_Enter_First_Last_Name")]
        [InlineData(UserType.User, "Nour", "Update_saved_successfully")]
        public async Task SavingAProfileFollowsTheNameAndCompletionRules(UserType type, string firstName, string toast)
        {
            // Each case signs up its own user, so one case's save does not affect another.
            var user = await session.SignUpAsync(type);
            var vm = OpenEditProfile(user.Id);
            FormsPlatform.Invoke(() =>
            {
                vm.FirstName = firstName;
                // Traced: a provider with only a new first name stays under 70 % and is refused, a
                // blank name is refused for any type, and a client with a name is saved.
                vm.ValidateCommand.Execute(null);
            });
            Assert.True(Toasts.WaitFor(toast));
            // Only the successful case changes the name; the refused ones leave the server's
            // "Amel", the first name the sign-up gives.
            Assert.Equal(toast == "Update_saved_successfully" ? firstName : "Amel", ServerUser(user.Id).FirstName);
            // A refused save leaves the form on top, so it is popped here to end on the home page.
            if (FormsPlatform.TopPage is ProfileMenuPage)
                await session.Run(() => Application.Current.MainPage.Navigation.PopAsync());
        }

        // A client becomes a provider (type, services, profile) from his profile tab, then returns to client mode.
        [Fact]
        public void ClientBecomesAProviderThenReturnsToClientMode()
        {
            var user = SignUp(UserType.User);
            var vm = OpenProfileTab(user.Id);
            // The bottom sheet reference is passed as the parameter so the command opens its
            // choice view inside that sheet.
            FormsPlatform.Invoke(() => vm.ChangeUserTypeCommand.Execute(ProfilePage.BottomSheetRef));
            var choice = Shown<BecomeProviderView>(() => ProfilePage.BottomSheetRef);
            // Selects the provider option by its x:Name, and the next click takes the view's first
            // button to go on.
            Tap(choice.FindByName<CheckUserType>("providerButton"));
            Click(choice);
            // Becoming a provider first asks for services, so the category picker opens.
            var categories = FormsPlatform.WaitForPage<Choose_Service_Categories_Page>();
            // Taps the first child category shown; the server check below expects that one to be
            // id 2.
            Tap(Shown<ChildCategoryCheckItem>(() => Choose_Service_Categories_Page.ChildCatContainerRef));
            FormsPlatform.Invoke(() => ((Choose_Service_Categories_ViewModels)categories.BindingContext).ValidateCommand.Execute(null));
            // After validating the categories the app opens the profile form for the new provider.
            Assert.NotNull(FormsPlatform.WaitForPage<ProfileMenuPage>());
            var profile = FormsPlatform.Invoke(() => (EditeProfileViewModel)EditeProfileView.ProfilePictureImg.BindingContext);
            // Waits as OpenEditProfile does, because this form was opened by the app rather than
            // pushed by the test.
            Assert.True(FormsPlatform.WaitFor(() => profile.Id == user.Id && profile.SkillsKeyWords != null), "the profile form is empty");
            FormsPlatform.Invoke(() =>
            {
                profile.SkillsDescription = "Plumbing and heating";
                profile.Certafication = "CAP plumber";
                profile.SetYearsExperienceCommand.Execute("3-5");
                // Validating here also sends the request to become a provider, confirmed by the
                // toast below.
                profile.ValidateCommand.Execute(null);
            });
            Assert.True(Toasts.WaitFor("your_request_provider_successfully"));
            // Single throws unless exactly one service was saved, so this checks both the type and
            // the single category.
            Assert.Equal((Server.UserType.Provider, 2), (ServerUser(user.Id).Type, ServerUser(user.Id).ServiceCanDo.Single().ServiceCategoryId));
            // vm is the profile tab's view model from before the change, so IsProvider shows the
            // tab was updated in place.
            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage && vm.IsProvider), "not back on the home page as a provider");

            // For a provider the same command shows a confirmation in the sheet instead of the
            // choice view.
            FormsPlatform.Invoke(() => vm.ChangeUserTypeCommand.Execute(ProfilePage.BottomSheetRef));
            // The confirm button is found by name before clicking, since the view holds more than
            // one button.
            Click(Shown<ConfirmView>(() => ProfilePage.BottomSheetRef).FindByName<Button>("confirmBtn"));
            Assert.True(Toasts.WaitFor("You_turned_user_successfully"));
            Assert.Equal(Server.UserType.User, ServerUser(user.Id).Type);
            Assert.False(vm.IsProvider);
        }

        // A provider adds a service to the one he has: both are saved, the picker closes.
        [Fact]
        public void ProviderAddsAServiceToHisServices()
        {
            // The provider starts with service 2.
            var user = SignUpProvider(2);
            var picker = OpenMyServices(OpenProfileTab(user.Id));
            // Category 3 must be among the first father's children shown; tapping it checks it
            // beside 2.
            TapCategory(3);
            FormsPlatform.Invoke(() => picker.ValidateCommand.Execute(null));
            Assert.True(Toasts.WaitFor("services_updated_sucessfully"));
            // Both services are on the server, so adding did not replace the existing one.
            Assert.Equal(new List<int> { 2, 3 }, ServicesOf(user.Id));
            // The picker closes back to the home page after a successful update.
            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage), "the picker stayed open");
        }

        // A provider adds a promo from "My promos" (2 pictures, name, prices, description, category, place): its details open.
        [Fact]
        public void ProviderAddsAPromo()
        {
            // A promoter meets the gate, so the add command opens the form directly instead of a
            // confirmation.
            var user = SignUpPromoter();
            var promos = OpenMyPromos(OpenProfileTab(user.Id));
            FormsPlatform.Invoke(() => promos.GoToAddNewPromo.Execute(null));
            var page = FormsPlatform.WaitForPage<AddModifyPromo_Page>();
            var vm = FormsPlatform.Invoke(() => (AddPromo_ViewModel)page.BindingContext);
            // Set before the first picker opens, so both slots receive the same picture.
            PictureOnDevice();
            // Each slot is a GalleryItem named on the page; the command receives the slot and
            // opens the picker in the page's bottom sheet.
            foreach (var slot in new[] { "pic_0", "pic_1" })
            {
                FormsPlatform.Invoke(() => vm.ChangeGalleryPicCommand.Execute(page.FindByName<GalleryItem>(slot)));
                PickFromGallery(() => AddModifyPromo_Page.BottomSheetRef);
            }
            FormsPlatform.Invoke(() => { vm.PromoName = "Boiler service"; vm.RegularPrice = 80; vm.PromoPrice = 60; vm.Description = "Yearly boiler check"; });
            // Taps the first category button shown, which the server check below expects to be
            // category 2.
            Tap(Shown<CheckButtonWithImage>(() => AddModifyPromo_Page.CatStack));
            FormsPlatform.Invoke(() => vm.AddAddressCommand.Execute(null));
            // The place is chosen on a map shown in the same bottom sheet.
            var map = Shown<Xamarin.Forms.Maps.Map>(() => AddModifyPromo_Page.BottomSheetRef);
            // SendMapClicked acts as a tap on the map at that position; the wait below expects
            // exactly one pin afterwards.
            FormsPlatform.Invoke(() => map.SendMapClicked(new Xamarin.Forms.Maps.Position(35.83, 10.6)));
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => map.Pins.Count) == 1), "the map shows no pin");
            // The Submit button is matched by its localized text through Toasts.Text, because the
            // sheet holds more than one button.
            FormsPlatform.Invoke(() => Tree(AddModifyPromo_Page.BottomSheetRef).OfType<Button>().First(b => b.Text == Toasts.Text("Submit")).SendClicked());
            // A filled FullAddress with the form no longer busy shows the chosen place has reached
            // the form.
            Assert.True(FormsPlatform.WaitFor(() => vm.FullAddress != null && !vm.IsBusy), "no place chosen");
            FormsPlatform.Invoke(() => vm.ValidateCommand.Execute(null));

            Assert.NotNull(FormsPlatform.WaitForPage<PromoDetails_Page>());
            Server.Promo promo;
            // Single also checks that exactly one promo was created for this user.
            lock (session.State.Sync) promo = session.State.Promos.Single(p => p.UserId == user.Id);
            // Price holds the promo price and RegularPrice the regular one; two pictures come from
            // the two slots.
            Assert.Equal(("Boiler service", 80.0, 60.0, 2, 2), (promo.PromoName, promo.RegularPrice, promo.Price, promo.CategoryId, promo.Pictures.Count));
            // Latitude is compared to 2 decimal places, so 35.83 matches the tapped position.
            Assert.Equal(35.83, promo.AddressLatitude, 2);
            // The add form was removed from the navigation stack when the details opened.
            Assert.DoesNotContain(FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.ToArray()), p => p is AddModifyPromo_Page);
        }

        // A provider hides his promo in "My promos", opens it and modifies it: the server holds the change, the new details show.
        [Fact]
        public void ProviderHidesAndModifiesHisPromo()
        {
            var user = SignUpPromoter();
            // The promo is posted straight to the server so the test starts with exactly one
            // existing promo.
            var posted = session.Run(() => PromoServices.PostPromoAsync(new PostPromoRequest
            {
                UserId = user.Id, PromoName = "Boiler service", RegularPrice = 80, Price = 60, Description = "Yearly boiler check", FullAddress = "Tunis",
                AddressLatitude = 36.8, AddressLongitude = 10.18, PromoServiceCategoryId = 2,
                Pictures = new List<PostPromoPictureRequest> { new PostPromoPictureRequest { Picture = Picture(), Order = 0 }, new PostPromoPictureRequest { Picture = Picture(), Order = 1 } },
            })).Result;
            OpenMyPromos(OpenProfileTab(user.Id));
            // The first PromoItem in the list is that one promo.
            var item = Shown<PromoItem>(() => MyPromo_Page.PromoStack);
            // Turning the switch off saves the visibility at once, as the toast confirms.
            FormsPlatform.Invoke(() => item.FindByName<Xamarin.Forms.Switch>("visibilitySwitch").IsToggled = false);
            Assert.True(Toasts.WaitFor("Updated_successfully"));
            // Tap on the item hits its first tappable view, which opens the promo's details.
            Tap(item);
            var details = FormsPlatform.WaitForPage<PromoDetails_Page>();
            FormsPlatform.Invoke(() => ((PromoDetails_ViewModel)details.BindingContext).ModifyPromoCommand.Execute(null));
            // The edit form opens filled with the posted promo, checked by its name next.
            var vm = FormsPlatform.Invoke(() => (AddPromo_ViewModel)FormsPlatform.WaitForPage<AddModifyPromo_Page>().BindingContext);
            Assert.Equal("Boiler service", vm.PromoName);
            // Only the name and promo price are changed before validating.
            FormsPlatform.Invoke(() => { vm.PromoName = "Boiler repair"; vm.PromoPrice = 50; vm.ValidateCommand.Execute(null); });

            // A details page other than the earlier instance shows the modified promo's details
            // were opened anew.
            Assert.True(FormsPlatform.WaitFor(() => Top is PromoDetails_Page && Top != details), "the new details did not open");
            Server.Promo promo;
            lock (session.State.Sync) promo = session.State.Promos.Single(p => p.Id == posted.Id);
            // IsVisible stays false, so editing kept the hidden state; category and both pictures
            // are unchanged.
            Assert.Equal(("Boiler repair", 50.0, false, 2, 2), (promo.PromoName, promo.Price, promo.IsVisible, promo.CategoryId, promo.Pictures.Count));
            // Exactly one details or edit page remains in the stack, so the old ones were replaced
            // rather than stacked.
            Assert.Single(FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.ToArray()), p => p is PromoDetails_Page || p is AddModifyPromo_Page);
        }

        // Promo gate: no promo before the profile is 70 % complete and the identity sent; "Complete" leads to what is missing.
        [Theory]
        [InlineData(0.5, true, typeof(ProfileMenuPage))]
        [InlineData(0.8, false, typeof(VerifyIdentityPage))]
        public void AddingAPromoFirstAsksForWhatIsMissing(double completed, bool identitySent, Type next)
        {
            // Traced: 0.5 with identity sent fails the completion rule and leads to the profile
            // form; 0.8 without identity fails the identity rule and leads to the verify page.
            var user = SignUpProvider(2);
            session.Run(async () =>
            {
                // The completion percent is set directly on the server, bypassing the form's own
                // calculation.
                Assert.True(await UserServices.PutUserInfoAsync(new PutUserInfoRequest { Id = user.Id, FirstName = "Amel", LastName = "Ben Salah", ProfileCompletedPerPercent = completed }));
                if (identitySent)
                    Assert.True(await UserServices.PostIdenityRequestAsync(new PostIdenityReqRequest { UserId = user.Id, Picture1URI = Picture(), Picture2URI = Picture() }));
            }).Wait();
            var promos = OpenMyPromos(OpenProfileTab(user.Id));
            FormsPlatform.Invoke(() => promos.GoToAddNewPromo.Execute(null));
            // The confirmation appears in a popup page on top; while the top page is not a
            // PopupView an empty ContentView is searched so the poll keeps going instead of
            // failing on null.
            var confirm = Shown<ConfirmView>(() => FormsPlatform.TopPage as PopupView ?? (Element)new ContentView());
            // The confirmation text is compared with the localized "Before_creating_promo" in both
            // cases.
            Assert.Equal(Toasts.Text("Before_creating_promo"), FormsPlatform.Invoke(() => confirm.FindByName<Label>("descriptionLabel").Text));
            Click(confirm.FindByName<Button>("confirmBtn"));
            // The failure message names the page actually reached.
            Assert.True(FormsPlatform.WaitFor(() => next.IsInstanceOfType(Top)), "went to " + Top);
        }

        // A provider sends both sides of his ID card from the profile tab: the server has them, the verify button goes.
        [Fact]
        public void ProviderSendsHisIdCardForVerification()
        {
            var user = SignUpProvider(2);
            var profile = OpenProfileTab(user.Id);
            // A provider who has not sent his identity is offered the verify button.
            Assert.True(profile.IsVerifyIdenityButtonRequired);
            FormsPlatform.Invoke(() => profile.GoToVerifIdentiyCommand.Execute(null));
            var page = FormsPlatform.WaitForPage<VerifyIdentityPage>();
            // Clicks the intro step's first button to move on to the main step.
            Click(page.FindByName<VerifIdentity_Intro_View>("introView"));
            var main = page.FindByName<VerifIdentity_Main_View>("mainView");
            // Waits until the main step is both visible and fully opaque before using its
            // controls.
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => main.IsVisible && main.Opacity == 1)), "the main step is not shown");
            var vm = FormsPlatform.Invoke(() => (VerifIdentity_Main_ViewModel)main.BindingContext);
            // Both sides open their picker in this bottom sheet inside the main view.
            var sheet = main.FindByName<BottomSheet>("bottomSheet");
            // Set once before either picker opens, so both sides receive the same picture.
            PictureOnDevice();
            // Recto first, then verso; each command takes the sheet as its parameter.
            foreach (var side in new[] { vm.GetRectoImageCommand, vm.GetVersoImageCommand })
            {
                FormsPlatform.Invoke(() => side.Execute(sheet));
                PickFromGallery(() => sheet);
            }
            // Clicks the main step's first button to send both pictures.
            Click(main);
            var confirm = page.FindByName<VerifIdentity_Confirm_View>("confirmView");
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => confirm.IsVisible)), "the confirm step is not shown");
            // InProcess shows the server received the request.
            Assert.Equal(Server.IdentityStatus.InProcess, ServerUser(user.Id).IdentityStatus);
            // Clicking the confirm step's first button closes the identity page.
            Click(confirm);
            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage), "the page stayed open");
            // profile is the tab's view model from before, updated without reopening the tab.
            Assert.False(profile.IsVerifyIdenityButtonRequired);
        }

        /// <summary>A new provider on trial with no coins at the app's start-up routing: the trial/expiry page.</summary>
        (User, TrialVersionExpired_ViewModel) OpenExpiredPage()
        {
            // A new provider is on trial with no coins, the case the start-up routing sends to the
            // expiry page.
            var user = SignUpProvider(2);
            // Runs the app's start-up routing in the session; IsType below fails if it ends on any
            // other page.
            session.Run(() => GlobalServices.InitNavigationAsync()).Wait();
            return (user, (TrialVersionExpired_ViewModel)Assert.IsType<TrialVersionExpired_Page>(Top).BindingContext);
        }

        /// <summary>Taps Done on the billing page and waits for its answer to be handled.</summary>
        static void Done(BaseViewModel payment, Command done)
        {
            // Executes Done on the UI thread, as the billing page's button would.
            FormsPlatform.Invoke(() => done.Execute(null));
            // IsRunning returning to false marks the billing check as handled.
            Assert.True(FormsPlatform.WaitFor(() => !payment.IsRunning), "Done never ended");
        }

        /// <summary>Picks the 50-coin pack on the offer page the app opened and confirms its bill; returns the billing page's view model.</summary>
        static PaymentCoin_ViewModel CheckOutTheFiftyCoinPack()
        {
            // Three packs must be shown before one can be picked.
            var offers = FormsPlatform.WaitForPage<CoinPackOfferPage>();
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => Tree(CoinPackOfferPage.PacksStack).OfType<ICointCheckBox>().Count()) == 3), "the packs are not shown");
            // The pack is chosen by its TotalCoin of 50, not by its position.
            Tap(FormsPlatform.Invoke(() => Tree(CoinPackOfferPage.PacksStack).OfType<ICointCheckBox>().Single(p => p.CoinPackOffer.TotalCoin == 50)));
            FormsPlatform.Invoke(() => ((CoinPackOffer_ViewModel)offers.BindingContext).GetCheckOutPageCommand.Execute(null));
            var checkout = Assert.IsType<CoinsCheckOutPage>(FormsPlatform.WaitForPage<CoinsCheckOutPage>());
            var bill = FormsPlatform.Invoke(() => (CoinsCheckOut_ViewModel)checkout.BindingContext);
            Assert.True(FormsPlatform.WaitFor(() => bill.FullName == "Amel Ben Salah"), "the bill is not filled");
            // The 50-coin pack's bill is 20.0.
            Assert.Equal((20.0, 50), (bill.Price, bill.TotalCoins));
            FormsPlatform.Invoke(() => bill.ConfirmCommand.Execute(null));
            // Confirming the bill opens the billing page, whose view model is returned.
            var payment = FormsPlatform.WaitForPage<PaymentCoinPage>();
            Assert.NotNull(payment);
            return FormsPlatform.Invoke(() => (PaymentCoin_ViewModel)payment.BindingContext);
        }

        // A provider opens his balance, buys the 50-coin pack and the billing service is paid: Done credits the coins.
        // From the trial/expiry page, Done on an unpaid pack leaves him there without coins; once paid it opens his home.
        [Fact]
        public void ProviderBuysACoinPack()
        {
            // A new provider has no coins and no transactions yet.
            var user = SignUpProvider(2);
            FormsPlatform.Invoke(() => OpenProfileTab(user.Id).GoToMyTransactionsCommand.Execute(null));
            var wallet = FormsPlatform.WaitForPage<TransactionsPage>();
            var balance = FormsPlatform.Invoke(() => (TransactionsPageViewModel)wallet.BindingContext);
            // The balance page must finish loading and show its empty state before buying.
            Assert.True(FormsPlatform.WaitFor(() => !balance.IsProviderMoreRunning && balance.IsEmpty), "the empty history is not shown");
            FormsPlatform.Invoke(() => balance.PayCoinsCommand.Execute(null));
            var payment = CheckOutTheFiftyCoinPack();
            // Marks as paid the payment whose response PaymentCoinPage.PayCoinRes holds; true
            // confirms the state knew that id.
            Assert.True(session.State.MarkPaymentPaid(PaymentCoinPage.PayCoinRes.Id));
            Done(payment, payment.DoneCommand);

            // After a paid Done the app returns to the balance page.
            Assert.True(FormsPlatform.WaitFor(() => Top == wallet), "not back on the balance page");
            // The server credits exactly the 50 coins of the pack.
            Assert.Equal(50, ServerUser(user.Id).Wallet.TotalCoins);
            // Pulling refreshes the balance page so it shows the new total and its one
            // transaction.
            Pull(wallet);
            Assert.True(FormsPlatform.WaitFor(() => balance.TotalCoins == 50 && balance.Transactions.Count == 1), "the balance page does not show the pack");

            var (expiredUser, expired) = OpenExpiredPage();
            // Traced: the unpaid pass stays on the expiry page with 0 coins, then the paid pass
            // credits 50 and opens the provider home.
            foreach (var paid in new[] { false, true })
            {
                // Done refreshes the last offer page's packs: the next one opens once that has ended, as a user's next tap comes.
                Assert.True(FormsPlatform.WaitFor(() => !expired.IsBusy && !((BaseViewModel)CoinPackOfferPage.InstancePage.BindingContext).IsRunning), "the expiry page stays busy");
                FormsPlatform.Invoke(() => expired.BuyCoinsCommand.Execute(null));
                payment = CheckOutTheFiftyCoinPack();
                // Only the second pass marks the payment paid, before Done checks it.
                if (paid) Assert.True(session.State.MarkPaymentPaid(PaymentCoinPage.PayCoinRes.Id));
                Done(payment, payment.DoneCommand);
                // Only the unpaid pass is checked to stay on the expiry page; the paid one is
                // checked after the loop.
                if (!paid) Assert.IsType<TrialVersionExpired_Page>(Top);
                Assert.Equal(paid ? 50 : 0, ServerUser(expiredUser.Id).Wallet.TotalCoins);
            }
            Assert.True(FormsPlatform.WaitFor(() => Top is ProviderHomePage), "not on the provider home");
        }

        /// <summary>Picks the half-year plan on the plans page the app opened and confirms its bill; returns the billing page's view model.</summary>
        static PaymentSubs_ViewModel CheckOutTheHalfYearPlan()
        {
            var page = FormsPlatform.WaitForPage<SubscriptionPage>();
            var plans = FormsPlatform.Invoke(() => (SubscriptionViewModel)page.BindingContext);
            // Two plans must be loaded before one can be chosen.
            Assert.True(FormsPlatform.WaitFor(() => plans.Subscriptions?.Count == 2), "the plans are not shown");
            // Swiped to the second plan: the platform's carousel sets the item it shows.
            FormsPlatform.Invoke(() => Tree(page).OfType<CarouselView>().Single().CurrentItem = plans.Subscriptions[1]);
            // The command checks out the plan the carousel shows.
            FormsPlatform.Invoke(() => plans.GetCheckOutPageCommand.Execute(null));
            var checkout = FormsPlatform.WaitForPage<SubsCheckOutPage>();
            Assert.NotNull(checkout);
            var bill = FormsPlatform.Invoke(() => (SubsCheckOut_ViewModel)checkout.BindingContext);
            Assert.True(FormsPlatform.WaitFor(() => bill.FullName == "Amel Ben Salah"), "the bill is not filled");
            // The half-year plan is 6 months at 25.0.
            Assert.Equal((25.0, 6), (bill.Price, SubsCheckOutPage.SubsPackOfferRef.PackPeriodPerMonth));
            FormsPlatform.Invoke(() => bill.ConfirmCommand.Execute(null));
            // Confirming the bill opens the billing page, whose view model is returned.
            var payment = FormsPlatform.WaitForPage<PaymentSubsPage>();
            Assert.NotNull(payment);
            return FormsPlatform.Invoke(() => (PaymentSubs_ViewModel)payment.BindingContext);
        }

        // A provider on trial picks the half-year plan, the billing service is paid: Done starts it, his profile shows it.
        // From the trial/expiry page, Done on an unpaid plan leaves him there on trial; once paid it opens his home.
        [Fact]
        public void ProviderSubscribesToAPlan()
        {
            var user = SignUpProvider(2);
            var profile = OpenProfileTab(user.Id);
            // A new provider starts on trial.
            Assert.Equal(SubscriptionStatus.Trial, profile.SubscriptionStatus.Status);
            FormsPlatform.Invoke(() => profile.BuySubscriptionCommand.Execute(null));
            var payment = CheckOutTheHalfYearPlan();
            // Marks as paid the payment whose response PaymentSubsPage.PaySubsRes holds.
            Assert.True(session.State.MarkPaymentPaid(PaymentSubsPage.PaySubsRes.Id));
            Done(payment, payment.DoneCommand);

            // After a paid Done the app returns to the home page.
            Assert.True(FormsPlatform.WaitFor(() => Top is HomePage), "not back on the home page");
            Assert.Equal(Server.SubscriptionStatus.Active, ServerUser(user.Id).SubscriptionStatus.Status);
            // The profile tab is pulled again so the same view model reloads the status.
            Pull(HomeTabbedPage.Current.Children[4]);
            Assert.True(FormsPlatform.WaitFor(() => profile.SubscriptionStatus.Status == SubscriptionStatus.Active), "the profile does not show the plan");

            var (expiredUser, expired) = OpenExpiredPage();
            // Traced: the unpaid pass stays on the expiry page on trial, then the paid pass makes
            // the plan active and opens the provider home.
            foreach (var paid in new[] { false, true })
            {
                // Waits for the expiry page to be idle before each new purchase.
                Assert.True(FormsPlatform.WaitFor(() => !expired.IsBusy), "the expiry page stays busy");
                FormsPlatform.Invoke(() => expired.BuyPacksCommand.Execute(null));
                payment = CheckOutTheHalfYearPlan();
                if (paid) Assert.True(session.State.MarkPaymentPaid(PaymentSubsPage.PaySubsRes.Id));
                Done(payment, payment.DoneCommand);
                // Only the unpaid pass is checked to stay on the expiry page.
                if (!paid) Assert.IsType<TrialVersionExpired_Page>(Top);
                Assert.Equal(paid ? Server.SubscriptionStatus.Active : Server.SubscriptionStatus.Trial, ServerUser(expiredUser.Id).SubscriptionStatus.Status);
            }
            Assert.True(FormsPlatform.WaitFor(() => Top is ProviderHomePage), "not on the provider home");
        }

        // Services rule: a provider keeps at least one service.
        [Fact]
        public void ProviderCannotDropHisLastService()
        {
            var user = SignUpProvider(2);
            var picker = OpenMyServices(OpenProfileTab(user.Id));
            // Tapping the only checked service unchecks it, leaving none selected.
            TapCategory(2);
            FormsPlatform.Invoke(() => picker.ValidateCommand.Execute(null));
            Assert.True(Toasts.WaitFor("must_select_least_cat"));
            // The server keeps the service, so the refused update sent nothing.
            Assert.Equal(new List<int> { 2 }, ServicesOf(user.Id));
            // The picker stays open after the refusal.
            Assert.IsType<Choose_Service_Categories_Page>(Top);
        }
    }
}
