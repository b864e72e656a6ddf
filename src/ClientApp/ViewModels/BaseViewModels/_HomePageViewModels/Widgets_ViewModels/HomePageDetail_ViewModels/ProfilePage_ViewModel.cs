/*
 * Backs the profile screen of the home page. The constructor builds every command as a lambda, and
 * only then starts Init, which loads the current user and fills the bindable state: identity,
 * provider flag, wallet, subscription, profile completion and app version. Most navigation
 * commands drop repeat taps while IsBusy is set and show a spinner through IsRunning. Most account
 * actions send temporary accounts to a sign-up alert instead of acting. Four commands are static,
 * so other pages can reach this view model, and the bottom-sheet flows do their real work in a
 * callback given to the sheet's view.
 */
using Bridario.MobileApp.Client.AppToolKit.Assets.Themes;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Behaviors;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageFlyout;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Plugin.StoreReview;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels
{
    public class ProfilePage_ViewModel : BaseViewModel
    {
        #region Referenced Commands
        /// <summary>
        /// Static, and reassigned by every constructor call, so callers always reach the lambda of
        /// the most recently created instance. It only hides the identity-verification button.
        /// </summary>
        public static Command RemoveVerifyIdentityButtonCommand { get; set; }
        /// <summary>
        /// Static and reassigned per instance like the other referenced commands. Init executes it
        /// after loading the user, so the change-user-type row follows the type returned by
        /// UserServices.
        /// </summary>
        public static Command InitChangeUserTypeCommand { get; set; }
        /// <summary>
        /// Lets another page drive this instance's IsRunning spinner directly, with the bool passed
        /// as the command parameter.
        /// </summary>
        public static Command SetIsRunningCommand { get; set; }
        /// <summary>
        /// Starts Init without awaiting it and without touching IsRefreshing, unlike
        /// RefreshCommand. Callers get no signal when the reload finishes.
        /// </summary>
        public static Command RefreshCommandRef { get; set; }
        #endregion
        #region Fields

        private bool isDarkTheme;
        private Guid id;
        /// <summary>
        /// Label and icon of the change-user-type row. InitChangeUserTypeCommand and both
        /// ChangeUserTypeCommand callbacks set them together, so they always describe the same
        /// target type.
        /// </summary>
        private string changeUserTypeText;
        private string changeUserTypeIcon;
        private bool isProvider;
        private bool isNewUpdate;
        private string appVersion;
        /// <summary>
        /// Starts true, so the button shows until Init reads the user's IdentityStatus.
        /// InitChangeUserTypeCommand can still switch it off for plain users.
        /// </summary>
        private bool isVerifyIdenityButtonRequired = true;


        /// <summary>
        /// Set from user.Statistics.ProfileCompletedPerPercent only when Statistics is not null;
        /// otherwise it keeps its previous value, which is 0 on a fresh instance.
        /// </summary>
        private double fillProfilePerPercent;
        private Command openURICommand;
        private Command goToMenuCommand;
        private Command openViewonButtomCommand;
        private Command goToVerifIdentiyCommand;
        private Command goToMyTransactionsCommand;
        private Command goToMyPromoCommand;
        private Command goToMyAnnouncesCommand;
        private Command rateUsCommand;

        //Header
        private Core.DTOs.ClientDTO.UserDTOs.WalletDTO.GetWalletByUserResponse wallet;

        //Subscription
        private Core.DTOs.ClientDTO.UserDTOs.SubsDTO.GetUserSubscriptionStatus subscriptionStatus;
        private Command buySubscriptionCommand;
        private Command openBottomSheetCommand;
        private Command refreshCommand;
        private Command logOutCommand;
        private Command changeUserTypeCommand;
        private Command changeLangCommand;
        private Command editServicesCommand;
        private Command deleteAccountCommand;
        #endregion
        #region Constructors

        public ProfilePage_ViewModel()
        {
            // For a plain user it offers the provider switch and hides the verification button.
            // Any other type is treated as a provider and offered the return-to-user option.
            // Because Init sets IsVerifyIdenityButtonRequired just before running this, a plain
            // user's button ends up hidden whatever the IdentityStatus was.
            InitChangeUserTypeCommand = new Command(async () =>
            {
                try
                {
                    if ((await UserServices.GetUserAsync(false)).Type == Core.AggregateModels.ClientAggregateModels.UserAggregate.UserType.User)
                    {
                        IsVerifyIdenityButtonRequired = false;
                        ChangeUserTypeText = Resources["Become_Provider"];
                        ChangeUserTypeIcon = Images.Work_gold;
                    }
                    else
                    {
                        // Only this branch writes IsProvider; the plain-user branch leaves it as
                        // Init set it.
                        IsProvider = true;
                        ChangeUserTypeText = Resources["Return_as_user"];
                        ChangeUserTypeIcon = Images.Profil;
                    }
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(InitChangeUserTypeCommand));
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                }
            });
            // The string parameter is the menu key; it is handed unchanged to ProfileMenuPage,
            // which decides what to show.
            GoToMenuCommand = new Command<string>(async (p) =>
            {
                try
                {
                    // A tap that arrives while another navigation holds IsBusy is dropped silently
                    // rather than queued.
                    if (!IsBusy)
                    {
                        IsRunning = true;
                        IsBusy = true;

                        // Registered accounts may open any menu key. Temporary accounts may open
                        // every key except "EditeProfile" and "EditeAddress". For example, a
                        // temporary account with p = "EditeProfile" gets the sign-up alert, while
                        // a registered account with the same key gets the pushed page.
                        if (!AppConfigCurrentUser.IsTempAccount || (AppConfigCurrentUser.IsTempAccount && p != "EditeProfile" && p != "EditeAddress"))
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage(p));
                            // Holds IsBusy for another 100 ms after the push returns, so a second
                            // tap during the page transition is still ignored.
                            await Task.Delay(100);
                        }
                        else
                        {
                            await GlobalServices.GetSignupAlertAsync();
                        }
                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    IsBusy = false;
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(GoToMenuCommand));
                }
            });
            // Only the keys "changephonenumber" and "contactus" do anything; any other value falls
            // through the switch with no effect and no toast.
            OpenBottomSheetCommand = new Command<string>(async (v) =>
            {
                try
                {
                    switch (v)
                    {
                        case "changephonenumber":
                            // Changing the phone number needs a registered account. Contact us,
                            // below, opens for temporary accounts too.
                            if (!AppConfigCurrentUser.IsTempAccount)
                            {
                                // Uses the static sheet on ProfilePage rather than a command
                                // parameter, and sets the card colour before opening so the sheet
                                // appears already themed.
                                ProfilePage.BottomSheetRef.CardColor = GlobalServices.DynamicColor("ThemeColor");
                                await ProfilePage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new ChangePhoneNumber_RequestView(),true);
                            }
                            else
                            {
                                await GlobalServices.GetSignupAlertAsync();
                            }
                            break;
                        case "contactus":
                            ProfilePage.BottomSheetRef.CardColor = GlobalServices.DynamicColor("ThemeColor");
                            await ProfilePage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new ContactUsView(),true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(OpenBottomSheetCommand));
                }
            });
            // The object parameter is ignored. The temporary-account check comes before the IsBusy
            // guard, so a temporary account gets the sign-up alert even while another action is
            // busy.
            GoToVerifIdentiyCommand = new Command<object>(async (p) =>
            {
                try
                {
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        if (!IsBusy)
                        {
                            IsRunning = true;
                            IsBusy = true;

                            await Application.Current.MainPage.Navigation.PushAsync(new VerifyIdentityPage());
                            await Task.Delay(100);
                            IsBusy = false;
                            IsRunning = false;
                        }
                    }
                    else
                    {
                        await GlobalServices.GetSignupAlertAsync();
                    }

                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    IsBusy = false;
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(GoToVerifIdentiyCommand));
                }
            });

            // The string must be an absolute URI. A null or malformed value makes the Uri
            // constructor throw, which ends in the catch block with the error toast.
            OpenURICommand = new Command<string>(async (uri) =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        // Device.OpenUri hands the address to the platform and returns at once.
                        // The following delay only keeps IsBusy set briefly, so rapid repeat taps
                        // are ignored.
                        Device.OpenUri(new Uri(uri));
                        await Task.Delay(100);
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(OpenURICommand));
                }
            });
            // Only shows the Feature_Available_Soon warning toast, whatever parameter is bound.
            // There is no try block here, unlike the other commands.
            OpenViewonButtomCommand = new Command(async (p) =>
            {
                await ToastServices.DisplayToastAsync(Resources["Feature_Available_Soon"], AppToolKit.Enums.InfoType.Warrning);
            });

            // Chooses between an in-app review prompt and the store page from a timestamp kept in
            // the cache. With no stored time, it prompts and stores now. With a time 31 days old,
            // it prompts again and resets the time. With a time 10 days old, it opens the store
            // review page instead.
            RateUsCommand = new Command(async () =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        // Read as object so that a missing entry can be tested against null. The
                        // cast in the 30-day test below needs the stored value to be a boxed
                        // DateTime.
                        var lastRate = await Infrastructure.Cache.Services.CacheServices<object>.GetDataAsync(Infrastructure.Cache.DataTableName.LastAppReviewPrompt);

                        //First Time Never rateeeed
                        if (lastRate == null)
                        {
                            await CrossStoreReview.Current.RequestReview(false);
                            // Written only after a prompt, so the 30-day window always counts from
                            // the last in-app prompt, not from store-page visits.
                            await Infrastructure.Cache.Services.CacheServices<DateTime>.PostDataAsync(DateTime.Now, Infrastructure.Cache.DataTableName.LastAppReviewPrompt);
                        }
                        //=> rateeeed recently !! but?? rate us again -after 30 days- 
                        else if (DateTime.Now.Subtract((DateTime)lastRate) > TimeSpan.FromDays(30))
                        {
                            await CrossStoreReview.Current.RequestReview(false);
                            await Infrastructure.Cache.Services.CacheServices<DateTime>.PostDataAsync(DateTime.Now, Infrastructure.Cache.DataTableName.LastAppReviewPrompt);
                        }
                        //=> not more than 30 days to rate again !
                        else
                        {
                            // Android gets one store id and every other platform gets the other.
                            // No timestamp is written on this path.
                            CrossStoreReview.Current.OpenStoreReviewPage(DeviceInfo.Platform == DevicePlatform.Android ? "com.example.app1" : "com.example.app");
                        }
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(RateUsCommand));
                }
            });

            // The bound parameter is the BottomSheet that hosts the confirmation. The command
            // itself only opens the sheet; the log-out work sits in the ConfirmView callback.
            LogOutCommand = new Command<BottomSheet>(async (sheet) =>
            {
                try
                {
                    sheet.CardColor = GlobalServices.DynamicColor("ThemeColor");
                    // The lambda given to ConfirmView runs only when the view invokes it, so
                    // cancelling the sheet leaves the session untouched.
                    await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_EXTRA_SMALL, new ConfirmView(sheet, Resources["Log_out"], Resources["Are_u_sure_want_logout"], async () =>
                    {
                        try
                        {
                            // Navigation happens first: sign-in is pushed and every earlier page
                            // is removed before the server and cache work, so the profile screen
                            // is gone while the awaits run.
                            await Application.Current.MainPage.Navigation.PushAsync(new Sign_In_Page());
                            AppToolKit.Services.AppServices.NavigationServices.RemoveAllPreviousNavigationStack(nameof(Sign_In_Page));
                            // Temporary accounts skip the server log-out, cache removal and
                            // notification unsubscribe; for them only the local user reset below
                            // runs.
                            if (!AppConfigCurrentUser.IsTempAccount)
                            {
                                // Reads CurrentUser.PhoneNumber, which is why RestCurrentUser has
                                // to stay after this call.
                                await AuthServices.LogOutAsync(AppConfigCurrentUser.CurrentUser.PhoneNumber);
                                await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.User);
                                await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.ChatRooms);
                                await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.ChatRoomMessages);
                                await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.FavouriteProviders);
                                await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.Notification);
                                // The removals are awaited one after another. An exception from
                                // any of them jumps to the catch, which skips the later removals,
                                // the unsubscribe and the reset.
                                await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.Token);
                                TrackServices.TrackEvent("User Logged Out", nameof(ProfilePage_ViewModel), nameof(LogOutCommand), true);
                                // Uses Id as loaded by Init to leave the per-user notification
                                // topic. If Init never succeeded, Id is still Guid.Empty.
                                FirebaseServices.Unsubscribe(FirebaseNotifListenType.userId_, Id);
                            }
                            // Kept last so the steps above can still read the current user's data.
                            AppConfigCurrentUser.RestCurrentUser();
                        }
                        catch (Exception ex)
                        {
                            _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                            TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(LogOutCommand) + " --> new ConfirmView Action");
                        }
                    }),true);
                }
                catch (Exception ex)
                {
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(GoToMenuCommand));
                }
            });

            // Toggles between plain user and provider. It branches on the cached
            // AppConfigCurrentUser.CurrentUser.Type, not on a fresh GetUserAsync call.
            ChangeUserTypeCommand = new Command<BottomSheet>(async (sheet) =>
            {
                try
                {
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        // Any non-User type is treated as a provider and offered the
                        // return-to-user confirmation. Plain users get the become-provider view in
                        // the else branch.
                        if (AppConfigCurrentUser.CurrentUser.Type != Core.AggregateModels.ClientAggregateModels.UserAggregate.UserType.User)
                        {
                            sheet.CardColor = GlobalServices.DynamicColor("ThemeColor");
                            await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_EXTRA_SMALL, new ConfirmView(sheet, Resources["I_am_longer_provider"], Resources["Are_u_sure_want_return_user"], async () =>
                            {
                                try
                                {
                                    // The UI changes only when the service returns true. A false
                                    // result leaves every property as it was and shows no toast.
                                    if (await UserServices.ReturnToUserAsync(Id))
                                    {
                                        IsProvider = false;
                                        // Pushes the new flag to ProfilePage's static command
                                        // before the headers are rebuilt, so the page's
                                        // provider-only parts hide first.
                                        ProfilePage.ForceUserTypeChangingVisibilityCommand.Execute(IsProvider);
                                        RefreshProfileHeader();
                                        // Not awaited, so the toast and tracking below go ahead
                                        // while the sheet is still closing.
                                        sheet.CloseSheetAsync();
                                        ChangeUserTypeText = Resources["Become_Provider"];
                                        ChangeUserTypeIcon = Images.Work_gold;
                                        await ToastServices.DisplayToastAsync(Resources["You_turned_user_successfully"], AppToolKit.Enums.InfoType.Sucess);
                                        TrackServices.TrackEvent("User turned type as a User", nameof(ProfilePage_ViewModel), nameof(ChangeUserTypeCommand), true);
                                        // Asks the home page's view model, through its static
                                        // refresh command, to reload with the argument false.
                                        DefaultPage_ViewModel.RefreshCommandRef.Execute(false);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(ChangeUserTypeCommand) + " --> new ConfirmView Action");
                                }
                            }),true);
                        }
                        else
                        {
                            // The become-provider flow uses the default-size sheet on the
                            // BackgroundColor card, not the small ThemeColor confirmation.
                            sheet.CardColor = GlobalServices.DynamicColor("BackgroundColor");
                            // This callback mirrors the return-to-user success path the other way
                            // round. It does not close the sheet, show a toast or track an event,
                            // and leaves those to BecomeProviderView if it does them.
                            await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new BecomeProviderView(sheet, () =>
                            {
                                RefreshProfileHeader();
                                ChangeUserTypeText = Resources["Return_as_user"];
                                ChangeUserTypeIcon = Images.Profil;
                                IsProvider = true;
                                ProfilePage.ForceUserTypeChangingVisibilityCommand.Execute(IsProvider);
                                DefaultPage_ViewModel.RefreshCommandRef.Execute(false);
                            }),true);
                        }
                    }
                    else
                        await GlobalServices.GetSignupAlertAsync();
                }
                catch (Exception ex)
                {
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(ChangeUserTypeCommand));
                }
            });
            // Opens the category picker for a registered account. The update request is built and
            // sent later, in the callback the picker calls with the chosen categories.
            EditServicesCommand = new Command(async () =>
            {
                try
                {
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        if (!IsBusy)
                        {
                            IsBusy = true;
                            await Application.Current.MainPage.Navigation.PushAsync(new Choose_Service_Categories_Page(async (list) =>
                            {
                                try
                                {
                                    // Only child category ids are sent; parent ids are not. For
                                    // example, parents with children {3, 4} and {7} give [3, 4,
                                    // 7], and a parent with no children adds nothing. A null
                                    // ChildCategories throws and ends in the inner catch.
                                    var selectedCategoryId = new List<int>();
                                    foreach (var item in list)
                                    {
                                        foreach (var _item in item.ChildCategories)
                                        {
                                            selectedCategoryId.Add(_item.Id);
                                        }
                                    }
                                    // UserId comes from the cached current user, but UserType
                                    // comes from a fresh GetUserAsync call made while the request
                                    // object is built.
                                    var requestModel = new Core.DTOs.ClientDTO.UserDTOs.CanDo.PutCanDoRequest()
                                    {
                                        UserId = AppConfigCurrentUser.CurrentUser.Id,
                                        NewCanDoCatIds = selectedCategoryId,
                                        UserType = (await UserServices.GetUserAsync(false)).Type
                                    };
                                    if (await UserServices.PutCanDoAsync(requestModel))
                                    {
                                        // The pop is not awaited, so the success toast shows while
                                        // the picker page is leaving.
                                        _ = Application.Current.MainPage.Navigation.PopAsync();
                                        TrackServices.TrackEvent("provider modified their services", nameof(ProfilePage_ViewModel), "EditServicesCommand Action", true);
                                        await ToastServices.DisplayToastAsync(Resources["services_updated_sucessfully"], AppToolKit.Enums.InfoType.Sucess);
                                    }
                                    else
                                        await ToastServices.DisplayToastAsync(Resources["something_wrong_updating_services"], AppToolKit.Enums.InfoType.Error);
                                }
                                catch (Exception ex)
                                {
                                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), "NextButton_Clicked  --> new Choose_Service_Categories_Page Action");
                                }
                            }));
                            // Cleared as soon as the picker is pushed. The callback runs later and
                            // never touches IsBusy.
                            IsBusy = false;
                        }
                    }
                    else
                        await GlobalServices.GetSignupAlertAsync();
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(EditServicesCommand));
                }
            });

            // Has no temporary-account check, so any account can change the language. The success
            // toast text is a literal English string, not a Resources lookup.
            ChangeLangCommand = new Command<BottomSheet>(async (sheet) =>
            {
                try
                {
                    sheet.CardColor = GlobalServices.DynamicColor("BackgroundColor");
                    // LangSettingView is given a callback that closes the sheet and then shows the
                    // toast, in that order.
                    await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new LangSettingView(async () =>
                    {
                        await sheet.CloseSheetAsync();
                        await ToastServices.DisplayToastAsync("language changed successfully!", AppToolKit.Enums.InfoType.Sucess);
                    }),true);
                }
                catch (Exception ex)
                {
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(ChangeLangCommand));
                }
            });
            RemoveVerifyIdentityButtonCommand = new Command(() => { IsVerifyIdenityButtonRequired = false; });
            SetIsRunningCommand = new Command<bool>((v) => { IsRunning = v; });

            // Sets IsBusy before the temporary-account check, unlike GoToVerifIdentiyCommand. A
            // temporary account therefore holds the busy flag until the sign-up alert is awaited.
            GoToMyPromoCommand = new Command(async () =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsRunning = true;
                        IsBusy = true;
                        if (!AppConfigCurrentUser.IsTempAccount)
                        {
                            // The page is wrapped in LazyContentPageBehavior, with the title from
                            // Resources and the "ThemeColor" colour key, and the content is
                            // assigned in the initializer.
                            await Application.Current.MainPage.Navigation.PushAsync(new LazyContentPageBehavior(Resources["My_promos"], "ThemeColor")
                            {
                                Content = new MyPromo_Page()
                            });
                            await Task.Delay(100);
                        }
                        else
                        {
                            await GlobalServices.GetSignupAlertAsync();
                        }
                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    IsBusy = false;
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(GoToMyPromoCommand));
                }
            });

            // Same flow as GoToMyPromoCommand, but it shows MyClientDemands_Page under the
            // Add_Announce title.
            GoToMyAnnouncesCommand = new Command(async () =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsRunning = true;
                        IsBusy = true;
                        if (!AppConfigCurrentUser.IsTempAccount)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new LazyContentPageBehavior(Resources["Add_Announce"], "ThemeColor")
                            {
                                Content = new MyClientDemands_Page()
                            });
                            await Task.Delay(100);
                        }
                        else
                        {
                            await GlobalServices.GetSignupAlertAsync();
                        }
                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    IsBusy = false;
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(GoToMyAnnouncesCommand));
                }
            });
            // Follows the log-out flow, adds a final server call that marks the account
            // deactivated, and opens only for registered accounts.
            DeleteAccountCommand = new Command<BottomSheet>(async (sheet) =>
            {
                try
                {
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        sheet.CardColor = GlobalServices.DynamicColor("ThemeColor");
                        await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_EXTRA_SMALL, new ConfirmView(sheet, Resources["Delete_account"], Resources["Are_u_sure_want_Delete_Account"], async () =>
                        {
                            try
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new Sign_In_Page());
                                AppToolKit.Services.AppServices.NavigationServices.RemoveAllPreviousNavigationStack(nameof(Sign_In_Page));
                                // Repeats the outer temporary-account test inside the callback,
                                // because the callback runs later, when the user confirms.
                                if (!AppConfigCurrentUser.IsTempAccount)
                                {
                                    await AuthServices.LogOutAsync(AppConfigCurrentUser.CurrentUser.PhoneNumber);
                                    await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.User);
                                    await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.ChatRooms);
                                    await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.ChatRoomMessages);
                                    await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.FavouriteProviders);
                                    await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.Notification);
                                    await Infrastructure.Cache.Services.CacheServices<object>.RemoveDataAsync(Infrastructure.Cache.DataTableName.Token);
                                    TrackServices.TrackEvent("User Logged Out", nameof(ProfilePage_ViewModel), nameof(LogOutCommand), true);
                                    FirebaseServices.Unsubscribe(FirebaseNotifListenType.userId_, Id);
                                    // The last step before the local reset. It sends AccountStatus
                                    // = "Deactivated" with the type hint "enum" for Id, after the
                                    // token cache entry and the notification topic are already
                                    // gone.
                                    await UserServices.PutUserByPropertyAsync(Id, "AccountStatus", "Deactivated", "enum");
                                }
                                AppConfigCurrentUser.RestCurrentUser();
                            }
                            catch (Exception ex)
                            {
                                _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                                TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(LogOutCommand) + " --> new ConfirmView Action");
                            }
                        }),true).ConfigureAwait(true);
                    }
                    else
                        await GlobalServices.GetSignupAlertAsync();
                }
                catch (Exception ex)
                {
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(LogOutCommand));
                }
            });
            // Has no temporary-account check and no post-push delay, so IsBusy clears as soon as
            // PushAsync returns.
            GoToMyTransactionsCommand = new Command(async () =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsRunning = true;
                        IsBusy = true;
                        await Application.Current.MainPage.Navigation.PushAsync(new TransactionsPage());
                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    IsBusy = false;
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(DefaultPage_ViewModel), nameof(GoToMyTransactionsCommand));
                }
            });

            RefreshCommandRef = new Command(() =>
           {
               // The task is discarded. Init catches its own exceptions, so failures show up as
               // its toast, not here.
               _ = Init();
           });
            // Bound to pull-to-refresh. IsRefreshing is cleared on both the success and the
            // exception path, so the spinner stops either way.
            RefreshCommand = new Command(async () =>
            {
                try
                {
                    IsRefreshing = true;
                    await Init();
                    IsRefreshing = false;
                }
                catch (Exception ex)
                {
                    IsRefreshing = false;
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(RefreshCommand));
                }
            });

            // Opens the subscription page for any account, temporary or not, with the usual IsBusy
            // guard.
            BuySubscriptionCommand = new Command(async () =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        await Application.Current.MainPage.Navigation.PushAsync(new SubscriptionPage());
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(BuySubscriptionCommand));
                    _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                }
            });

            // Started last, after every command exists, because Init executes
            // InitChangeUserTypeCommand. The constructor returns before the user data arrives, so
            // bindings first see default values.
            _ = Init().ConfigureAwait(true);
        }
        #endregion
        #region Propreties
        /// <summary>
        /// Swaps the app theme at run time and stores the choice in Preferences under "AppTheme",
        /// where 1 means dark and 0 means light. Init reads it back on each load. Setting the
        /// current value returns at once, so a stored light theme on a fresh instance triggers no
        /// swap.
        /// </summary>
        public bool IsDarkTheme
        {
            get => isDarkTheme;
            set
            {
                if (isDarkTheme == value) return;
                try
                {
                    var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
                    // Clears every merged dictionary, not only the previous theme, before the
                    // single new theme dictionary is added.
                    mergedDictionaries.Clear();
                    if (value)
                    {
                        mergedDictionaries.Add(new DarkTheme());
                        Preferences.Set("AppTheme", 1);
                    }
                    else
                    {
                        mergedDictionaries.Add(new LightTheme());
                        Preferences.Set("AppTheme", 0);
                    }
                    // Re-applies the status bar colour from the new theme's BackgroundColor after
                    // the dictionaries change.
                    GlobalServices.SetStatusBarThemeColor("BackgroundColor", true);

                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "DefaultPageViewModel", "set IsDarkTheme");
                }
                // Runs even if the swap above threw, so the bound flag follows the requested value
                // whether or not the theme actually changed.
                SetProperty(ref isDarkTheme, value);
            }
        }
        /// <summary>
        /// Set only by Init from the loaded user. It is the id used for return-to-user, the
        /// notification unsubscribe and account deactivation, and it stays Guid.Empty until a load
        /// succeeds.
        /// </summary>
        public Guid Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }
        public string ChangeUserTypeText
        {
            get => changeUserTypeText;
            set => SetProperty(ref changeUserTypeText, value);
        }
        public string ChangeUserTypeIcon
        {
            get => changeUserTypeIcon;
            set => SetProperty(ref changeUserTypeIcon, value);
        }
        public bool IsProvider
        {
            get => isProvider;
            set => SetProperty(ref isProvider, value);
        }
        public bool IsNewUpdate
        {
            get => isNewUpdate;
            set => SetProperty(ref isNewUpdate, value);
        }
        public string AppVersion
        {
            get => appVersion;
            set => SetProperty(ref appVersion, value);
        }
        public bool IsVerifyIdenityButtonRequired
        {
            get => isVerifyIdenityButtonRequired;
            set => SetProperty(ref isVerifyIdenityButtonRequired, value);
        }
        public double FillProfilePerPercent
        {
            get => fillProfilePerPercent;
            set => SetProperty(ref fillProfilePerPercent, value);
        }
        public Command OpenURICommand
        {
            get => openURICommand;
            set => SetProperty(ref openURICommand, value);
        }
        public Command GoToMenuCommand
        {
            get => goToMenuCommand;
            set => SetProperty(ref goToMenuCommand, value);
        }
        public Command OpenViewonButtomCommand
        {
            get => openViewonButtomCommand;
            set => SetProperty(ref openViewonButtomCommand, value);
        }
        public Command GoToVerifIdentiyCommand
        {
            get => goToVerifIdentiyCommand;
            set => SetProperty(ref goToVerifIdentiyCommand, value);
        }
        public Command GoToMyTransactionsCommand
        {
            get => goToMyTransactionsCommand;
            set => SetProperty(ref goToMyTransactionsCommand, value);
        }
        public Command GoToMyPromoCommand
        {
            get => goToMyPromoCommand;
            set => SetProperty(ref goToMyPromoCommand, value);
        }
        public Command GoToMyAnnouncesCommand
        {
            get => goToMyAnnouncesCommand;
            set => SetProperty(ref goToMyAnnouncesCommand, value);
        }
        public Command RateUsCommand
        {
            get => rateUsCommand;
            set => SetProperty(ref rateUsCommand, value);
        }

        //Header
        public Core.DTOs.ClientDTO.UserDTOs.WalletDTO.GetWalletByUserResponse Wallet
        {
            get => wallet; set => SetProperty(ref wallet, value);
        }

        //Subscription
        public Core.DTOs.ClientDTO.UserDTOs.SubsDTO.GetUserSubscriptionStatus SubscriptionStatus
        {
            get => subscriptionStatus;
            set => SetProperty(ref subscriptionStatus, value);
        }
        public Command BuySubscriptionCommand
        {
            get => buySubscriptionCommand;
            set => SetProperty(ref buySubscriptionCommand, value);
        }
        public Command OpenBottomSheetCommand
        {
            get => openBottomSheetCommand;
            set => SetProperty(ref openBottomSheetCommand, value);
        }
        public Command RefreshCommand
        {
            get => refreshCommand;
            set => SetProperty(ref refreshCommand, value);
        }
        public Command LogOutCommand
        {
            get => logOutCommand;
            set => SetProperty(ref logOutCommand, value);
        }
        public Command ChangeUserTypeCommand
        {
            get => changeUserTypeCommand;
            set => SetProperty(ref changeUserTypeCommand, value);
        }
        public Command ChangeLangCommand
        {
            get => changeLangCommand;
            set => SetProperty(ref changeLangCommand, value);
        }
        public Command EditServicesCommand
        {
            get => editServicesCommand;
            set => SetProperty(ref editServicesCommand, value);
        }
        public Command DeleteAccountCommand
        {
            get => deleteAccountCommand;
            set => SetProperty(ref deleteAccountCommand, value);
        }
        #endregion
        #region Services
        /// <summary>
        /// Reloads everything the page shows from UserServices. The constructor, RefreshCommand and
        /// RefreshCommandRef all call it. Any exception stops the remaining steps and shows the
        /// error toast, so later fields keep their old values.
        /// </summary>
        private async Task Init()
        {
            try
            {
                // A missing preference defaults to 0, so the light theme applies until the user
                // picks dark.
                IsDarkTheme = (Preferences.Get("AppTheme", 0) == 1);

                var user = await UserServices.GetUserAsync(false);

                Id = user.Id;
                // Any type other than User counts as a provider.
                IsProvider = (user.Type == Core.AggregateModels.ClientAggregateModels.UserAggregate.UserType.User) ? false : true;
                Wallet = user.Wallet;
                SubscriptionStatus = user.SubscriptionStatus;

                if (user.Statistics != null)
                {
                    FillProfilePerPercent = user.Statistics.ProfileCompletedPerPercent;
                }
                // Only the NotConfirmed status shows the verification button; every other status
                // hides it.
                if (user.IdentityStatus == Core.AggregateModels.ClientAggregateModels.UserAggregate.IdentityStatus.NotConfirmed)
                {
                    IsVerifyIdenityButtonRequired = true;
                }
                else
                {
                    IsVerifyIdenityButtonRequired = false;
                }
                // Runs the static command, which executes whichever instance's lambda was assigned
                // last. With a single instance, that is this one's.
                if (InitChangeUserTypeCommand!=null)
                {
                    InitChangeUserTypeCommand?.Execute(null);
                }

                // Track records the running version in VersionTracking's history before
                // CurrentVersion is read for display.
                VersionTracking.Track();

                AppVersion = VersionTracking.CurrentVersion;
                // The update check is awaited last, so a failure in any earlier step leaves
                // IsNewUpdate unchanged.
                IsNewUpdate = await AppUpdateServices.IsThereNewUpdateAsync();
            }
            catch (Exception ex)
            {
                _ = ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(Init));
            }
        }
        /// <summary>
        /// Rebuilds the two static profile headers, in the flyout and on the profile page, after a
        /// user-type change. A failure is only tracked, with no toast.
        /// </summary>
        private void RefreshProfileHeader()
        {
            try
            {
                // If the flyout header throws, the profile page header is not re-initialised.
                HomePageFlyout.ProfileHeader.Init();
                ProfilePage.ProfileHeader.Init();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(RefreshProfileHeader));
            }
        }
        #endregion
    }
}
