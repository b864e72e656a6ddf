/*
 * Drives the home screen's main detail: it builds state from the current user, service categories,
 * banners and trending promos, and exposes the commands the page binds to or calls through static
 * references. The constructor wires every command and starts banner loading on its own.
 * InitCommand then runs InitElements on the main thread, which loads the user, works out wallet,
 * address and notification state, and starts InitHomePage and InitPromoList without awaiting them.
 * InitHomePage fills AllCategories, which SearchAsync later filters, and lays out the category
 * grid inside DefaultPage's static CatStackRef. SetLoaderValue picks the first-load flags or the
 * refresh flags from forceRefresh, and most navigation commands check IsBusy so repeated taps
 * during a push are ignored.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.PromoItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Behaviors;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.FavoritePage;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Notification_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Search_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels
{
    //////////////////////////////////////////////////////////////
    //                                                          //
    //                      Page Main Detail                    //
    //                                                          //
    //////////////////////////////////////////////////////////////

    /// <summary>
    /// This class Manages the detail in the Default Page
    /// </summary>
    public class DefaultPage_ViewModel : BaseViewModel
    {
        /*********************************
         *  Commands Statement section  *
         *******************************/
        public static Command InitCommand { get; set; }
        /// <summary>
        /// Static handles let other pages reach this view model without a reference to it.
        /// RefreshCommandRef takes a bool and goes to the RefreshAsync overload that reruns
        /// InitElements without reloading banners. Each constructor call overwrites these handles,
        /// so they point at the most recently built instance.
        /// </summary>
        public static Command RefreshCommandRef { get; set; }
        /// <summary>
        /// Set in the constructor to the same Command object as GoToSearchPageCommand, so both
        /// names run GoToSearchPage.
        /// </summary>
        public static Command GoToSearchPageCommandRef { get; set; }
        /// <summary>
        /// Takes the typed keyword as its parameter and filters AllCategories in memory; it stays
        /// null until an instance has been constructed.
        /// </summary>
        public static Command SearchCommandRef { get; set; }

        /*********************************
         *  Private Props Section       *
         *******************************/
        private IEnumerable<ServiceCategory> FatherCategories { get; set; }
        /// <summary>
        /// Full category list loaded by InitHomePage, with FatherCategories derived from it.
        /// SearchAsync reads it, so a search that runs before the load has finished hits its own
        /// catch block and shows the error toast.
        /// </summary>
        private IEnumerable<ServiceCategory> AllCategories { get; set; }

        /// <summary>
        /// Les Constructeurs
        /// </summary>
        public DefaultPage_ViewModel()
        {
            /// Values
            ProfilePicRowSpan = 3;
            // Zero converts to a GridLength of zero height, so the subscription-warning row stays
            // collapsed until InitHomePage finds an expiry within 20 days. A span of 3 matches the
            // layout for regular users.
            FirstLigneGridRowHeight = 0;

            /// Commands
            InitCommand = new Command(Init);
            // Command<string> passes the CommandParameter straight to SearchAsync as the keyword.
            SearchCommandRef = new Command<string>(SearchAsync);
            SearchItemTappedCommand = new Command(SearchItemTappedAsync);
            // The two refresh commands bind to different overloads. The parameterless one also
            // reloads banners; the bool one only reruns InitElements with the given flag.
            RefreshCommand = new Command(RefreshAsync);
            RefreshCommandRef = new Command<bool>(RefreshAsync);
            PresentFlyoutMenuCommand = new Command(PresentFlyoutMenuAsync);
            GetMoreCategoriesCommand = new Command(GetMoreCategoriesAsync);
            GetMorePromosCommand = new Command(GetMorePromosAsync);
            ChangeAddressCommand = new Command<BottomSheet>(ChangeAddressAsync);
            GoToNotificationPageCommand = new Command(GoToNotificationPageAsync);
            GoToFavouritePageCommand = new Command(GoToFavouritePageAsync);
            AddAnnounceCommand = new Command(AddAnnounceAsync);
            GoToMyTransactionsCommand = new Command(GoToMyTransactionsAsync);
            LoginCommand = new Command(LoginAsync);
            GoToSearchPageCommand = new Command(GoToSearchPage);
            // Shares the instance command so the static handle and the binding run the same
            // delegate.
            GoToSearchPageCommandRef = GoToSearchPageCommand;
            BuySubscriptionCommand = new Command(BuySubscriptionAsync);
            // Pushes OrangePromoPage wrapped in a titled ViewPage. A failure is only logged and no
            // toast is shown.
            OrangeSeeMoreCommand = new Command<BottomSheet>(async (sheet) =>
            {
                try
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ViewPage(new OrangePromoPage(), "Orange Promo"));
                }
                catch (Exception e)
                {
                    AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(OrangeSeeMoreCommand));
                }
            });
            // Starts banner loading as fire-and-forget async void, so banners load separately from
            // InitCommand and may finish before or after the rest of the page.
            InitBanners();
        }

        /*********************************
        *  Props Section                 *
        *******************************/

        #region Booleens

        private bool isBannerVisible;
        /// <summary>
        /// Set by InitBanners and also handed to the page through
        /// DefaultPage.ChangeBannerVisibilityCommand.
        /// </summary>
        public bool IsBannerVisible
        {
            get => isBannerVisible;
            set => SetProperty(ref isBannerVisible, value);
        }

        #endregion

        #region Models

        private Address defaultAddress;
        /// <summary>
        /// The address whose Status is Current, otherwise the user's first address. InitElements
        /// sets it and the ChangeAddressView callback sets it again.
        /// </summary>
        public Address DefaultAddress
        {
            get => defaultAddress;
            set => SetProperty(ref defaultAddress, value);
        }

        #endregion

        private bool isTempAccount;
        /// <summary>
        /// Copied from AppConfigCurrentUser.IsTempAccount on each InitElements run.
        /// </summary>
        public bool IsTempAccount
        {
            get => isTempAccount;
            set => SetProperty(ref isTempAccount, value);
        }

        private int totalCoins;
        /// <summary>
        /// Falls back to 0 when the user has no wallet.
        /// </summary>
        public int TotalCoins
        {
            get => totalCoins;
            set => SetProperty(ref totalCoins, value);
        }

        private GridLength firstLigneGridRowHeight;
        /// <summary>
        /// 55 while the subscription-expiry warning is shown, 0 otherwise.
        /// </summary>
        public GridLength FirstLigneGridRowHeight
        {
            get => firstLigneGridRowHeight;
            set => SetProperty(ref firstLigneGridRowHeight, value);
        }

        private string profilePic;
        /// <summary>
        /// Only assigned for temporary accounts, from the first picture of type ProfilePicture.
        /// </summary>
        public string ProfilePic
        {
            get => profilePic;
            set => SetProperty(ref profilePic, value);
        }

        private int profilePicRowSpan;
        /// <summary>
        /// 3 for UserType.User and 2 for every other user type.
        /// </summary>
        public int ProfilePicRowSpan
        {
            get => profilePicRowSpan;
            set => SetProperty(ref profilePicRowSpan, value);
        }

        private bool isProviderHasWallet;
        /// <summary>
        /// True only for providers that have a wallet and whose subscription status is either
        /// missing or not Active. For example, a provider with a wallet and an Active subscription
        /// gets false.
        /// </summary>
        public bool IsProviderHasWallet
        {
            get => isProviderHasWallet;
            set => SetProperty(ref isProviderHasWallet, value);
        }

        private string searchBarText;
        /// <summary>
        /// GoToSearchPage reads this value. Blank or whitespace text skips navigation.
        /// </summary>
        public string SearchBarText
        {
            get => searchBarText;
            set => SetProperty(ref searchBarText, value);
        }

        private User user;
        public User User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        private int notifCount;
        /// <summary>
        /// Unread notification count from the server. It is reset to 0 at the start of each load
        /// and stays 0 for temporary accounts.
        /// </summary>
        public int NotifCount
        {
            get => notifCount;
            set => SetProperty(ref notifCount, value);
        }

        private IEnumerable<GetAllBannersResponse> banners;
        /// <summary>
        /// Home page banners, fetched only when the banners setting is enabled.
        /// </summary>
        public IEnumerable<GetAllBannersResponse> Banners
        {
            get => banners;
            set => SetProperty(ref banners, value);
        }

        private bool isNewNotifAvailable;
        /// <summary>
        /// Derived from NotifCount after each load and cleared when the notification page is
        /// opened.
        /// </summary>
        public bool IsNewNotifAvailable
        {
            get => isNewNotifAvailable;
            set => SetProperty(ref isNewNotifAvailable, value);
        }

        private Command refreshCommand;
        /// <summary>
        /// The command properties below raise change notification through SetProperty, but the
        /// constructor is the only place shown that sets them.
        /// </summary>
        public Command RefreshCommand
        {
            get { return refreshCommand; }
            set { SetProperty(ref refreshCommand, value); }
        }

        private Command orangeSeeMoreCommand;
        public Command OrangeSeeMoreCommand
        {
            get { return orangeSeeMoreCommand; }
            set { SetProperty(ref orangeSeeMoreCommand, value); }
        }

        private Command presentFlyoutMenuCommand;
        public Command PresentFlyoutMenuCommand
        {
            get { return presentFlyoutMenuCommand; }
            set { SetProperty(ref presentFlyoutMenuCommand, value); }
        }

        private Command getMoreCategoriesCommand;
        public Command GetMoreCategoriesCommand
        {
            get { return getMoreCategoriesCommand; }
            set { SetProperty(ref getMoreCategoriesCommand, value); }
        }

        private Command getMorePromosCommand;
        public Command GetMorePromosCommand
        {
            get { return getMorePromosCommand; }
            set { SetProperty(ref getMorePromosCommand, value); }
        }

        private Command changeAddressCommand;
        public Command ChangeAddressCommand
        {
            get { return changeAddressCommand; }
            set { SetProperty(ref changeAddressCommand, value); }
        }

        private Command goToNotificationPageCommand;
        public Command GoToNotificationPageCommand
        {
            get { return goToNotificationPageCommand; }
            set { SetProperty(ref goToNotificationPageCommand, value); }
        }

        private Command goToFavouritePageCommand;
        public Command GoToFavouritePageCommand
        {
            get { return goToFavouritePageCommand; }
            set { SetProperty(ref goToFavouritePageCommand, value); }
        }

        private Command addAnnounceCommand;
        public Command AddAnnounceCommand
        {
            get { return addAnnounceCommand; }
            set { SetProperty(ref addAnnounceCommand, value); }
        }

        private Command loginCommand;
        public Command LoginCommand
        {
            get { return loginCommand; }
            set { SetProperty(ref loginCommand, value); }
        }

        private Command goToMyTransactionsCommand;
        public Command GoToMyTransactionsCommand
        {
            get { return goToMyTransactionsCommand; }
            set { SetProperty(ref goToMyTransactionsCommand, value); }
        }

        private Command goToSearchPageCommand;
        public Command GoToSearchPageCommand
        {
            get { return goToSearchPageCommand; }
            set { SetProperty(ref goToSearchPageCommand, value); }
        }

        private bool isFirstStateRefreshing;
        /// <summary>
        /// First-load loader flag. SetLoaderValue changes it only when forceRefresh is false.
        /// </summary>
        public bool IsFirstStateRefreshing
        {
            get { return isFirstStateRefreshing; }
            set { SetProperty(ref isFirstStateRefreshing, value); }
        }

        private bool isFirstStateVisible;
        /// <summary>
        /// Turned on when the first non-forced load ends, whether it succeeds or fails, and never
        /// turned off here.
        /// </summary>
        public bool IsFirstStateVisible
        {
            get { return isFirstStateVisible; }
            set { SetProperty(ref isFirstStateVisible, value); }
        }

        private Command buySubscriptionCommand;
        public Command BuySubscriptionCommand
        {
            get { return buySubscriptionCommand; }
            set { SetProperty(ref buySubscriptionCommand, value); }
        }

        private bool isPromoStackVisible = false;
        /// <summary>
        /// True only when the trending promo request returned at least one promo.
        /// </summary>
        public bool IsPromoStackVisible
        {
            get { return isPromoStackVisible; }
            set { SetProperty(ref isPromoStackVisible, value); }
        }

        private bool isSubscriptionExpiring = false;
        /// <summary>
        /// Drives the expiry warning for non-User accounts whose subscription ends within 20 days.
        /// </summary>
        public bool IsSubscriptionExpiring
        {
            get => isSubscriptionExpiring;
            set { SetProperty(ref isSubscriptionExpiring, value); }
        }

        private string subscriptionDays;
        /// <summary>
        /// Whole days left before expiry as text, clamped at "0" once the date has passed.
        /// </summary>
        public string SubscriptionDays
        {
            get => subscriptionDays;
            set { SetProperty(ref subscriptionDays, value); }
        }

        #region SEARCH BAR

        private bool isSearchResultsVisible = false;
        /// <summary>
        /// True only while the last non-empty keyword matched at least one category.
        /// </summary>
        public bool IsSearchResultsVisible
        {
            get => isSearchResultsVisible;
            set { SetProperty(ref isSearchResultsVisible, value); }
        }

        private ObservableCollection<CategorySearchResult> searchResults;
        /// <summary>
        /// Replaced with a new empty collection on every InitElements run. SearchAsync then clears
        /// and refills that same instance.
        /// </summary>
        public ObservableCollection<CategorySearchResult> SearchResults
        {
            get => searchResults;
            set => SetProperty(ref searchResults, value);
        }

        private CategorySearchResult searchSelectedItem;
        /// <summary>
        /// Bound selection from the results list. SearchItemTappedAsync navigates by its Id.
        /// </summary>
        public CategorySearchResult SearchSelectedItem
        {
            get => searchSelectedItem;
            set => SetProperty(ref searchSelectedItem, value);
        }

        private Command searchItemTappedCommand;
        public Command SearchItemTappedCommand
        {
            get => searchItemTappedCommand;
            set => SetProperty(ref searchItemTappedCommand, value);
        }

        #endregion

        /*********************************
        *  Functions Section             *
        *******************************/

        /// <summary>
        /// Initializer
        /// </summary>
        private void Init()
        {
            // Always a non-forced load, so the first-state loader flags are used rather than the
            // refresh flags.
            InitElements();
        }

        /// <summary>
        /// Initialize elements of the view
        /// </summary>
        private void InitElements(bool forceRefresh = false)
        {
            // The work is queued on the main thread because it sets bound properties and, through
            // the methods it starts, changes DefaultPage's layouts. BeginInvokeOnMainThread
            // returns at once, so callers such as RefreshAsync do not wait for the load to finish.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // The loader turns on before the first await. On success InitHomePage turns it
                    // off; on failure the catch block below does.
                    SetLoaderValue(forceRefresh, true);

                    // Get current user
                    User = await UserServices.GetUserAsync(forceRefresh);
                    // Read from the app config rather than from the fetched user.
                    IsTempAccount = AppConfigCurrentUser.IsTempAccount;
                    // A null wallet gives 0 coins.
                    TotalCoins = User.Wallet?.TotalCoins ?? 0;

                    // Calculate pic row span depending of current user type
                    ProfilePicRowSpan = User.Type == UserType.User ? 3 : 2;

                    // Calculate rest of provider's subscription period
                    IsProviderHasWallet = ((User.Type == UserType.Provider && User.Wallet != null && User.SubscriptionStatus != null && User.SubscriptionStatus.Status != SubscriptionStatus.Active)
                        || (User.Type == UserType.Provider && User.Wallet != null && User.SubscriptionStatus == null));

                    // If the phone number matches either of these two fixed strings,
                    // IsProviderHasWallet is forced to false after the provider rule above has
                    // run.
                    if (user.PhoneNumber == "00000000" || user.PhoneNumber == "11111111") IsProviderHasWallet = false;

                    // Get notifications count
                    NotifCount = 0;

                    // Verify if user has a current address
                    if (User.Addresses == null && AppConfigCurrentUser.IsTempAccount) DefaultAddress = AppConfigCurrentUser.CurrentUser.Addresses.FirstOrDefault();
                    // This line runs in every case, so it replaces whatever the line above
                    // assigned. It prefers the Current-status address, then the first address, and
                    // yields null for an empty list.
                    DefaultAddress = User.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current) == null ? User.Addresses.FirstOrDefault() : User.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current);

                    // Old results are dropped on every load; SearchAsync needs this collection to
                    // be non-null.
                    SearchResults = new ObservableCollection<CategorySearchResult>();

                    // Registered users get their unread count from the server. Temporary accounts
                    // keep 0 and get their profile picture set instead.
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        // Get Unreaded Notification Count
                        NotifCount = await UserServices.GetUnreadedNotificationAsync(User.Id);
                    }
                    else
                    {
                        // Get Temp User default profile picture
                        ProfilePic = User.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture).URI;
                    }
                    // Set after both branches, so for temporary accounts it always ends up false.
                    IsNewNotifAvailable = NotifCount > 0;

                    // Initialise HomePage
                    InitHomePage(user, forceRefresh);

                    // Init promo list
                    InitPromoList();

                    // Refresh profile page
                    if (forceRefresh && ProfilePage_ViewModel.RefreshCommandRef != null) ProfilePage_ViewModel.RefreshCommandRef.Execute(null);
                }
                catch (Exception e)
                {
                    // The success path leaves clearing the loader to InitHomePage, which may never
                    // have started, so the loader is cleared here.
                    SetLoaderValue(forceRefresh, false);
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_something_wrong_refresh"], InfoType.Error);
                    AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(Init));
                }
            });
        }

        /// <summary>
        /// Iniatialize homepage elements
        /// </summary>
        /// <param name="user"></param>
        /// <param name="forceRefresh"></param>
        private async void InitHomePage(User user, bool forceRefresh)
        {
            // Runs as async void, started without await from InitElements, so its errors are
            // handled here. The loader stays on until this method ends by either path.
            try
            {
                // forceRefresh is passed through so a pull-to-refresh can bypass whatever the
                // category service keeps between calls.
                AllCategories = await ServiceCategoryServices.GetServiceCategoriesAsync(forceRefresh);
                // A null result leaves the grid as it was but still lets the rest of the method
                // run.
                if (AllCategories != null)
                {
                    // Where is lazy, so FatherCategories filters AllCategories again each time
                    // InitFatherCategoryStack enumerates it.
                    FatherCategories = AllCategories.Where(c => c.Type == CategoryType.Father);
                    InitFatherCategoryStack();
                }

                // If the user is at first sign up we show an signupCompleteView BottomSheet
                if (Preferences.ContainsKey("IsFirstSignUp"))
                {
                    // The else-if below hangs off ContainsKey, not off this check. When the key
                    // exists but is false, neither the sheet nor the subscription check runs on
                    // this load.
                    if (Preferences.Get("IsFirstSignUp", false))
                    {
                        // The sheet is opened without await. Its callback closes the sheet and
                        // only logs a failure.
                        DefaultPage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_SMALL, new SignUpCompleteView(async () =>
                        {
                            try
                            {
                                await DefaultPage.BottomSheetRef.CloseSheetAsync(boolean: true);
                            }
                            catch (Exception e)
                            {
                                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(InitElements) + " -> FirstSignUp");
                            }
                        }));
                        // Removing the key makes the sign-up sheet one-time. Later loads fall
                        // through to the subscription check.
                        Preferences.Remove("IsFirstSignUp");
                    }
                }
                else if (user.Type != UserType.User)
                {
                    // Verify subscription of user Allow 20 days motification
                    if ((user.SubscriptionStatus.ExpirationDay - DateTime.Now).Days <= 20 && user.PhoneNumber != "00000000" && user.PhoneNumber != "11111111")
                    {
                        // Shows the warning row at 55 units of height.
                        IsSubscriptionExpiring = true;
                        FirstLigneGridRowHeight = 55;

                        // Example: an expiry 12 days away gives Days = 12, which is at most 20, so
                        // "12" is shown. An expiry 3 days past gives Days = -3, which also passes
                        // the test, and Math.Max clamps the display to "0".
                        SubscriptionDays = Math.Max(0, (user.SubscriptionStatus.ExpirationDay - DateTime.Now).Days).ToString();
                        // The page is tinted "Danger" only when PageRef is a
                        // LazyContentPageBehavior.
                        if (DefaultPage.PageRef is LazyContentPageBehavior) (DefaultPage.PageRef as LazyContentPageBehavior).Color = "Danger";
                        // The status bar is colored to match the danger tint.
                        AppServices.GlobalServices.SetStatusBarColor("#FF647C", true);
                    }
                    else
                    {
                        // When the expiry is more than 20 days away, the warning row is hidden
                        // again on later loads.
                        IsSubscriptionExpiring = false;
                        FirstLigneGridRowHeight = 0;
                    }
                }
                // On a non-forced load this also turns on IsFirstStateVisible through
                // SetLoaderValue.
                SetLoaderValue(forceRefresh, false);
            }
            catch (Exception e)
            {
                SetLoaderValue(forceRefresh, false);
                // Uses the Resources indexer here, while InitElements uses
                // LanguageServices.Instance.Resources for the same key.
                await ToastServices.DisplayToastAsync(Resources["sorry_something_wrong_refresh"], InfoType.Error);
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(InitHomePage));
            }
        }

        /// <summary>
        /// Initialize banners
        /// </summary>
        private async void InitBanners(bool forceRefresh = false)
        {
            try
            {
                // The general settings switch decides whether banners are fetched at all. When it
                // is off, Banners keeps its previous value and only visibility changes.
                if (await Services.AppServices.GeneralSettingsServices.IsBannersEnabledAsync())
                {
                    IsBannerVisible = true;
                    Banners = await Services.AppServices.BannersServices.GetAllHomePageBannersAsync(forceRefresh);
                    // Banners is assigned before the page is told to show the banner area, with a
                    // 50 ms wait between the two steps.
                    await Task.Delay(50);

                    // The page gets the flag through its own static command as well as through the
                    // IsBannerVisible binding.
                    DefaultPage.ChangeBannerVisibilityCommand.Execute(IsBannerVisible);
                }
                else
                {
                    IsBannerVisible = false;
                    await Task.Delay(50);
                    DefaultPage.ChangeBannerVisibilityCommand.Execute(IsBannerVisible);
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, so IsBannerVisible keeps its previous value and no
                // toast is shown.
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(InitBanners));
            }
        }

        /// <summary>
        /// Initialize the promo list
        /// </summary>
        private async void InitPromoList()
        {
            try
            {
                // The old promo items are cleared before the fetch, so they disappear even if the
                // request fails.
                DefaultPage.PromoStackRef.Children.Clear();

                var promoList = await PromoServices.GetTrendPromosAsync();
                // A null or empty list hides the promo stack.
                if (promoList != null && promoList.Count > 0)
                {
                    IsPromoStackVisible = true;

                    foreach (var promo in promoList)
                    {
                        // Each promo becomes a PromoItem added directly to the page's stack, with
                        // the modify control turned off.
                        DefaultPage.PromoStackRef.Children.Add(new PromoItem()
                        {
                            Promo = promo,
                            IsModifyVisibilityEnable = false,
                            ClickedCommand = new Command<PromoItem>(async (promoItem) =>
                            {
                                // IsRunning brackets the click handling in the shared toolkit
                                // promo service.
                                IsRunning = true;
                                await AppToolKit.Services.DataServices.PromoServices.PromoClickedAsync(promoItem);
                                IsRunning = false;
                            })
                        });
                    }
                }
                else IsPromoStackVisible = false;

            }
            catch (Exception e)
            {
                // Any failure, including one from clearing or adding children, hides the stack.
                IsPromoStackVisible = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(InitPromoList));
            }
        }

        /// <summary>
        /// Initialize Father Categories Stack
        /// </summary>
        private async void InitFatherCategoryStack()
        {
            try
            {
                // Builds rows of three category buttons. Example: 7 categories give two full rows
                // added inside the loop, then a last row holding one button added after it. With 6
                // categories the sixth button completes a row, added stays true and no extra row
                // is added.
                var added = false;
                StackLayout catLine = null;
                int j = 0;
                // Clearing the stack before rebuilding stops buttons from being duplicated on
                // refresh.
                DefaultPage.CatStackRef?.Children.Clear();
                foreach (var item in FatherCategories)
                {
                    // Reset for every item so that, after the loop, it records only whether the
                    // last category completed a row.
                    added = false;

                    if (j == 0)
                    {
                        catLine = new StackLayout();
                    }

                    // Phones get 90-unit square buttons and other device types get 150-unit ones.
                    var isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;
                    catLine.Children.Add(new CategoryButton(item) { HeightRequest = isPhone ? 90 : 150, WidthRequest = isPhone ? 90 : 150, IsUndefaultBackgroundColor = true });

                    j++;
                    // When the third button is added, the row is placed in the page stack and j
                    // restarts so the next category begins a new row.
                    if (j.Equals(3))
                    {
                        DefaultPage.CatStackRef.Children.Add(catLine);
                        j = 0;
                        added = true;
                    }
                }

                // Adds the last, partly filled row when the last category did not complete one.
                if (added == false)
                {
                    DefaultPage.CatStackRef.Children.Add(catLine);
                }
            }
            catch (Exception e)
            {
                // A layout failure shows the refresh error toast but does not touch the loader
                // flags.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_something_wrong_refresh"], InfoType.Error);
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(InitFatherCategoryStack));
            }
        }

        /// <summary>
        /// This method is used to set loader value depending of kind of call.
        /// </summary>
        /// <param name="forceRefresh"></param>
        /// <param name="value"></param>
        private void SetLoaderValue(bool forceRefresh, bool value)
        {
            // Loader
            if (!forceRefresh)
            {
                // The first load drives IsFirstStateRefreshing instead of the refresh indicators.
                IsFirstStateRefreshing = value;
                if (!IsFirstStateRefreshing)
                {
                    // Turning the loader off reveals the first-state content, so the page shows
                    // after either a successful or a failed first load.
                    IsFirstStateVisible = true;
                }
            }
            else
            {
                // Forced refreshes use the shared IsRunning and IsRefreshing flags instead.
                IsRunning = value;
                IsRefreshing = value;
            }
        }

        #region Commands Methods

        /// <summary>
        /// This method manages the search command.
        /// </summary>
        private async void SearchAsync(string keyword)
        {
            try
            {
                IsBusy = true;
                // An empty keyword hides the results. A null keyword throws here and is handled by
                // the catch block.
                if (keyword.Length > 0)
                {
                    // Matching ignores case because both sides are upper-cased, and it checks the
                    // default, Arabic and French names. Example: "pl" matches a category named
                    // "Plumbing" because "PLUMBING" contains "PL". At most three matches are kept,
                    // in category order.
                    var search = AllCategories.Where(c => c.Name.ToUpper().Contains(keyword.ToUpper()) || c.Name_AR.ToUpper().Contains(keyword.ToUpper()) || c.Name_FR.ToUpper().Contains(keyword.ToUpper())).Take(3).ToList();

                    ////////////////// SEARCH RESULTS
                    if (SearchResults.Count > 0) SearchResults.Clear();
                    // Each result is built with the current culture, which sets the language used
                    // for its display.
                    foreach (var c in search) SearchResults.Add(new CategorySearchResult(c, LangResourcesRef.CurrentCultureInfo));
                    // Visibility follows whether anything matched, so a keyword with no matches
                    // hides the list.
                    if (SearchResults.Count > 0) IsSearchResultsVisible = true;
                    else IsSearchResultsVisible = false;
                }
                else IsSearchResultsVisible = false;
                // IsBusy is set here but not checked, so several searches can run one after
                // another as the user types.
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(SearchCommandRef));
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        /// <summary>
        /// This method manages the event when a search item is selected.
        /// </summary>
        private async void SearchItemTappedAsync()
        {
            try
            {
                IsBusy = true;
                // With no selection the method only toggles IsBusy.
                if (SearchSelectedItem != null)
                {
                    // Navigation by category Id goes through the shared toolkit service rather
                    // than a page push here.
                    await AppToolKit.Services.DataServices.ServiceCategoryServices.NavigateByCategoryAsync(SearchSelectedItem.Id);
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(SearchItemTappedCommand));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        /// <summary>
        /// On pull to refresh
        /// </summary>
        private async void RefreshAsync()
        {
            try
            {
                // The IsBusy guard drops a second pull-to-refresh while one is still in its 100 ms
                // window.
                if (!IsBusy)
                {
                    IsBusy = true;
                    // InitElements only queues its work on the main thread, so this call returns
                    // before the load finishes. IsBusy is released on a timer, not when the load
                    // completes.
                    InitElements(forceRefresh: true);
                    // Banners are reloaded with forceRefresh true, which the constructor's call
                    // does not do.
                    InitBanners(true);
                    await Task.Delay(100);
                    IsBusy = false;
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(RefreshCommand));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        /// <summary>
        /// On pull to refresh in 
        /// </summary>
        private async void RefreshAsync(bool forceRefresh)
        {
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    // IsBusy is released right away because InitElements only queues its work. The
                    // guard therefore blocks only calls made at the same moment.
                    InitElements(forceRefresh);
                    IsBusy = false;
                }
            }
            catch (Exception e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(RefreshCommand));
                IsBusy = false;
            }
        }

        /// <summary>
        /// This method is used to Open Flyout menu
        /// </summary>
        private void PresentFlyoutMenuAsync()
        {
            // Works only when MainPage is a NavigationPage whose CurrentPage is a FlyoutPage. Any
            // other shape gives a null reference that is caught and logged.
            try
            {
                ((Application.Current.MainPage as NavigationPage).CurrentPage as FlyoutPage).IsPresented = true;
            }
            catch (Exception e)
            {
                IsBusy = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(PresentFlyoutMenuCommand));
            }
        }

        /// <summary>
        /// This method is used to get more categories.
        /// </summary>
        private async void GetMoreCategoriesAsync()
        {
            try
            {
                // The guard is skipped while IsBusy is already set, so a tap during another
                // navigation does nothing.
                if (!IsBusy)
                {
                    IsRunning = true;
                    IsBusy = true;
                    // Categories open in browse mode. The 100 ms delay holds IsBusy after the
                    // push, so quick repeat taps are ignored.
                    await Application.Current.MainPage.Navigation.PushAsync(new Choose_Service_Categories_Page(isOnlyVisit: true));
                    await Task.Delay(100);
                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception e)
            {
                IsRunning = false;
                IsBusy = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(GetMoreCategoriesCommand));
            }
        }

        /// <summary>
        /// This method lets user see stay in Souq bridario page or see all promotions.
        /// </summary>
        private async void GetMorePromosAsync()
        {
            try
            {
                // Uses the same IsBusy and IsRunning bracket and 100 ms hold as
                // GetMoreCategoriesAsync.
                if (!IsBusy)
                {
                    IsRunning = true;
                    IsBusy = true;
                    // The promotions page wraps a SouqBridarioPage built with true in a titled
                    // lazy page.
                    LazyContentPageBehavior promotionPage = new LazyContentPageBehavior(Resources["Promotions"], "ThemeColor") { Content = new SouqBridarioPage(true) };
                    await Application.Current.MainPage.Navigation.PushAsync(promotionPage);
                    await Task.Delay(100);
                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception e)
            {
                IsRunning = false;
                IsBusy = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(GetMoreCategoriesCommand));
            }
        }

        /// <summary>
        /// This method is used to change the current user address.
        /// </summary>
        private async void ChangeAddressAsync(BottomSheet sheet)
        {
            try
            {
                // Temporary accounts get the sign-up alert instead of the address sheet.
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    // The view receives the page's screen loader and a callback that runs after
                    // the address changes.
                    await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new ChangeAddressView(DefaultPage.ScreenLoaderRef, async () =>
                    {
                        try
                        {
                            // The user is fetched again without forceRefresh, and the new default
                            // address is picked by the same rule InitElements uses: the
                            // Current-status address, otherwise the first address.
                            var user = await UserServices.GetUserAsync();
                            var currentAddress = user.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current) != null ? user.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current) : user.Addresses.FirstOrDefault();
                            DefaultAddress = currentAddress;
                            // The sheet closes only after DefaultAddress has been updated. A
                            // failure leaves the sheet open and shows a toast.
                            await sheet.CloseSheetAsync(true);
                            AppServices.TrackServices.TrackEvent("Changing Current Address", nameof(DefaultPage_ViewModel), nameof(ChangeAddressCommand) + " -> new ChangeAddressView Action", true);
                        }
                        catch (Exception e)
                        {
                            await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                            AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(ChangeAddressCommand) + " -> new ChangeAddressView Action");
                        }
                    }));
                }
                else await AppServices.GlobalServices.GetSignupAlertAsync();
            }
            catch (Exception e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(ChangeAddressCommand));
            }
        }

        /// <summary>
        /// This method is used to go to Notification Page command.
        /// </summary>
        private async void GoToNotificationPageAsync()
        {
            try
            {
                if (!IsBusy)
                {
                    IsRunning = true;
                    IsBusy = true;
                    // Temporary accounts get the sign-up alert instead of the notification page.
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new NotificationPage());
                        // The badge is cleared only after the push has returned without an error.
                        NotifCount = 0;
                        IsNewNotifAvailable = false;
                    }
                    else await AppServices.GlobalServices.GetSignupAlertAsync();
                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                IsRunning = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(GoToNotificationPageCommand));
            }
        }

        /// <summary>
        /// This method is used to go to Favourite Page command.
        /// </summary>
        private async void GoToFavouritePageAsync()
        {
            try
            {
                if (!IsBusy)
                {
                    IsRunning = true;
                    IsBusy = true;
                    // Only registered accounts can open favourites; the rest get the sign-up
                    // alert.
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new FavoritePage());
                        NotifCount = 0;
                        isNewNotifAvailable = false;
                    }
                    else await AppServices.GlobalServices.GetSignupAlertAsync();
                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                IsRunning = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(GoToFavouritePageCommand));
            }
        }

        /// <summary>
        /// This method is used to add annonce command.
        /// </summary>
        private async void AddAnnounceAsync()
        {
            try
            {
                // We verify if the user is not a temp account
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    // IsRefreshing shows an indicator during the animated push. This command has
                    // no IsBusy guard.
                    IsRefreshing = true;
                    await Application.Current.MainPage.Navigation.PushAsync(new AddModifyClientDemand_Page(), true);
                    IsRefreshing = false;
                    // The return skips the sign-up alert, which only temporary accounts should
                    // reach.
                    return;
                }
                await AppServices.GlobalServices.GetSignupAlertAsync();
            }
            catch (Exception e)
            {
                IsRefreshing = false;
                AppServices.TrackServices.TrackException(e, "Annonce_ViewModel", nameof(DefaultPage_ViewModel));
            }
        }

        /// <summary>
        /// This method is used to go to transaction page
        /// </summary>
        private async void GoToMyTransactionsAsync()
        {
            try
            {
                if (!IsBusy)
                {
                    IsRunning = true;
                    IsBusy = true;
                    // No account check is done here, unlike the notification and favourite
                    // commands.
                    await Application.Current.MainPage.Navigation.PushAsync(new TransactionsPage());
                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception e)
            {
                IsRunning = false;
                IsBusy = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(GoToMyTransactionsCommand));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        /// <summary>
        /// This method is used to login if anonymous user
        /// </summary>
        private async void LoginAsync()
        {
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    IsRunning = true;
                    // The sign-in page is pushed first, and RemoveAllPreviousNavigationStack is
                    // then called with its page name.
                    await Application.Current.MainPage.Navigation.PushAsync(new Sign_In_Page());
                    AppServices.NavigationServices.RemoveAllPreviousNavigationStack("Sign_In_Page");
                    IsRunning = false;
                    IsBusy = false;
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                IsRunning = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(LoginCommand));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        /// <summary>
        /// This method go to search page
        /// </summary>
        private void GoToSearchPage()
        {
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    // IsBusy is set before the hop to the main thread and released inside the
                    // callback. The returned task is not awaited, so the outer catch only sees
                    // exceptions raised while scheduling.
                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        try
                        {
                            // Blank or whitespace text causes no navigation, and IsBusy is still
                            // released.
                            if (!string.IsNullOrWhiteSpace(SearchBarText))
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new Search_Page(SearchBarText));
                            }
                            IsBusy = false;
                        }
                        catch (Exception e)
                        {
                            IsBusy = false;
                            AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(GoToSearchPageCommand) + " ==> Main thread");
                        }
                    });
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(GoToSearchPageCommand));
            }
        }

        /// <summary>
        /// This method is used to buy subscription or go to subscription page
        /// </summary>
        private async void BuySubscriptionAsync()
        {
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    // Only IsBusy guards this push; IsRunning is not set, unlike the other
                    // navigation commands.
                    await Application.Current.MainPage.Navigation.PushAsync(new SubscriptionPage());
                    IsBusy = false;
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                AppServices.TrackServices.TrackException(e, nameof(DefaultPage_ViewModel), nameof(BuySubscriptionCommand));
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        #endregion
    }
}
