/*
 * View model for the sign-in screen. It offers sign-in by phone number, by Facebook, Google or
 * Apple, and as a temporary user, plus links to app documents and a language picker. Commands hand
 * details to the next pages through the shared static AppConfigAuth state. IsBusy makes the phone,
 * document and temp-user commands ignore taps while one of them is running, while IsRunning is
 * raised around the third-party and temp-user flows. The constructor resets the auth state first,
 * then builds every command, then starts the async flag lookup.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Models;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppDocDTOs;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.ClientApp.Services;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._1_Sign_In_VIewModels
{
    public class Sign_In_ViewModel : BaseViewModel
    {
        #region Props
        /// <summary>
        /// Starts empty, so GoToNextPage does nothing until a number is typed.
        /// </summary>
        private string phoneNumber = string.Empty;
        /// <summary>
        /// Shows the English flag until InitFlagLanguage finishes, because that method runs
        /// asynchronously.
        /// </summary>
        private string flagLang = Images.EN;

        public string PhoneNumber { get => phoneNumber; set => SetProperty(ref phoneNumber, value); }
        public string FlagLang { get => flagLang; set => SetProperty(ref flagLang, value); }
        #endregion

        #region Commands
        private Command goToNextPage;
        private Command goToAppDocPage;
        private Command notNowCommand;
        private Command fbLogginCommand;
        private Command googleLoginCommand;
        private Command appleLoginCommand;
        private Command changeLangCommand;

        public Command GoToNextPage { get => goToNextPage; set => SetProperty(ref goToNextPage, value); }
        public Command GoToAppDocPage { get => goToAppDocPage; set => SetProperty(ref goToAppDocPage, value); }
        public Command NotNowCommand { get => notNowCommand; set => SetProperty(ref notNowCommand, value); }
        public Command FbLogginCommand { get => fbLogginCommand; set => SetProperty(ref fbLogginCommand, value); }
        public Command GoogleLoginCommand { get => googleLoginCommand; set => SetProperty(ref googleLoginCommand, value); }
        public Command AppleLoginCommand { get => appleLoginCommand; set => SetProperty(ref appleLoginCommand, value); }
        public Command ChangeLangCommand { get => changeLangCommand; set => SetProperty(ref changeLangCommand, value); }
        #endregion

        public Sign_In_ViewModel()
        {
            // Runs on every construction. LoginWithThirdPartyAsync relies on this and builds its
            // page before it stores sign-up details.
            AppConfigAuth.InitAuthInfo();

            // The body is queued on the main thread and not awaited, so the command returns before
            // any check or navigation happens.
            GoToNextPage = new Command(() =>
            {
                Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // A blank or whitespace-only number does nothing at all, not even the
                        // IsThirdPartySignUp reset below.
                        if (!string.IsNullOrWhiteSpace(PhoneNumber))
                        {
                            // Only the length is checked, not the format. For example, "1234567"
                            // has 7 characters and shows the warning, while "12345678" goes on.
                            if (PhoneNumber.Length < 8)
                            {
                                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["you_have_correct_phone_number"], InfoType.Warrning);
                            }
                            else
                            {
                                if (!IsBusy)
                                {
                                    IsBusy = true;
                                    AppConfigAuth.User_PhoneNumber = PhoneNumber;

                                    // The profile page is pushed before the code is requested. If
                                    // RequestOTPAsync returns false, that page is popped again and
                                    // an error toast is shown.
                                    await Application.Current.MainPage.Navigation.PushAsync(new Setup_Profile_Page());
                                    AppConfigAuth.IsUserExist = true;

                                    if (!await AuthServices.RequestOTPAsync(PhoneNumber))
                                    {
                                        await Application.Current.MainPage.Navigation.PopAsync(true);
                                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["problem_serverside_otp"], InfoType.Error);
                                    }

                                    // Reset inside the busy guard, so a tap that was ignored while
                                    // busy leaves the flag set.
                                    IsBusy = false;
                                }
                            }

                            // Reached for any non-blank number, including one that only got the
                            // too-short warning.
                            AppConfigAuth.IsThirdPartySignUp = false;
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        // Both flags are cleared here so that a failure does not leave later taps
                        // ignored.
                        IsRunning = false;
                        IsBusy = false;
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        TrackServices.TrackException(ex, nameof(Sign_In_ViewModel), nameof(GoToNextPage));
                    }
                });
            });

            // The command parameter is parsed into a DocumentType, ignoring case. A null or
            // unknown name makes Enum.Parse throw, and this command's catch handles it.
            GoToAppDocPage = new Command<string>(async (type) =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var doc = await AppDocsServices.GetDocPerTypeAsync((DocumentType)Enum.Parse(typeof(DocumentType), type, true));
                        // If no document comes back for that type, the command stays on the
                        // sign-in page and shows no message.
                        if (doc != null)
                        { 
                            await Application.Current.MainPage.Navigation.PushAsync(new DocumentPage(doc));
                        }

                        // IsBusy stays set for 100 ms after the push, so a quick second tap is
                        // still ignored.
                        await Task.Delay(100); IsBusy = false;
                    }
                    
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(Sign_In_ViewModel), nameof(GoToAppDocPage));
                }
            });       
            
            // There is no IsBusy guard here, only IsRunning. The event is tracked whenever
            // LoginWithThirdPartyAsync returns, including when it has only shown a toast for a
            // null result.
            FbLogginCommand = new Command(async () =>
            {
                try
                {
                    IsRunning = true;
                    var auth = await AppToolKit.Services.AppServices.ThirdPartyAuthServices.FacebookLoginAsync();
                    await LoginWithThirdPartyAsync(auth);
                    AppToolKit.Services.AppServices.TrackServices.TrackEvent("Connect with facebook API", nameof(Sign_In_ViewModel), nameof(FbLogginCommand), true);

                    IsRunning = false;
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_fb_login_error"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(Sign_In_ViewModel), nameof(FbLogginCommand));
                }
            });

            // Uses the default AuthType.Email, so the account is looked up by the email the
            // provider returned.
            GoogleLoginCommand = new Command(async () =>
            {
                try
                {
                    IsRunning = true;
                    var auth = await AppToolKit.Services.AppServices.ThirdPartyAuthServices.GoogleLoginAsync();
                    await LoginWithThirdPartyAsync(auth);
                    AppToolKit.Services.AppServices.TrackServices.TrackEvent("Connect with google API", nameof(Sign_In_ViewModel), nameof(GoogleLoginCommand), true);

                    IsRunning = false;
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_google_login_error"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(Sign_In_ViewModel), nameof(GoogleLoginCommand));
                }
            });

            AppleLoginCommand = new Command(async () =>
            {
                try
                {
                    IsRunning = true;
                    var auth = await AppToolKit.Services.AppServices.ThirdPartyAuthServices.AppleLoginAsync();
                    // Passes AuthType.AppleId, so the lookup and the stored detail use the Apple
                    // id instead of the email.
                    await LoginWithThirdPartyAsync(auth, AuthType.AppleId);
                    AppToolKit.Services.AppServices.TrackServices.TrackEvent("Connect with apple API", nameof(Sign_In_ViewModel), nameof(AppleLoginCommand), true);

                    IsRunning = false;
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_google_login_error"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(Sign_In_ViewModel), nameof(AppleLoginCommand));
                }
            });

            // SignInAsTempUserAsync tracks its own exceptions, so failures inside it return
            // normally and the flags are reset on the normal path.
            NotNowCommand = new Command(async () =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsRunning = true;
                        IsBusy = true;
                        await ClientApp.Services.GlobalServices.SignInAsTempUserAsync();
                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    IsRunning = false;
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(Sign_In_ViewModel), nameof(NotNowCommand));
                }
            });

            // The bottom sheet arrives as the command parameter, and a null one throws inside the
            // try. The callback passed to LangSettingView refreshes the flag, closes the sheet and
            // then confirms the change.
            ChangeLangCommand = new Command<BottomSheet>(async (sheet) =>
            {
                try
                {
                    sheet.CardColor = AppToolKit.Services.AppServices.GlobalServices.DynamicColor("ThemeColor");
                    await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_LARGE, new LangSettingView(async () =>
                     {
                         InitFlagLanguage();
                         await sheet.CloseSheetAsync(true);
                         await ToastServices.DisplayToastAsync("language changed successfully!", InfoType.Sucess);
                     }), true);
                }
                catch (Exception ex)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["Sign_In_ViewModel"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(Sign_In_ViewModel), nameof(ChangeLangCommand));
                }
            });

            // This is async void and not awaited, so the constructor finishes before FlagLang is
            // updated.
            InitFlagLanguage();
        }

        /// <summary>
        /// Picks the flag image from substrings of the current language name, checking "tn" before
        /// "fr". For example, "fr-FR" gives the French flag, and any name with neither substring
        /// falls back to English.
        /// </summary>
        private async void InitFlagLanguage()
        {
            try
            {
                var local = await LanguageServices.Instance.GetCurrentThreadLanguageAsync();
                if (local.Name.Contains("tn"))
                {
                    FlagLang = Images.TN;
                }
                else if (local.Name.Contains("fr"))
                {
                    FlagLang = Images.FR;
                }
                else
                {
                    FlagLang = Images.EN;
                }

            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(Sign_In_ViewModel), nameof(InitFlagLanguage));
            }
        }

        /// <summary>
        /// Signs in with a third-party result. A known account goes to its start screen; otherwise the
        /// provider details are stored and the sign-in page opens again in its alternate mode.
        /// </summary>
        async Task LoginWithThirdPartyAsync(ThirdPartyAuthInfo authInfo, AuthType authType = AuthType.Email)
        {
            // A null result shows a generic error toast and returns normally.
            if (authInfo != null)
            {
                bool isAuthTypeEmail = authType == AuthType.Email;

                // The lookup value follows authType: the email for the default Email type, the
                // Apple id otherwise.
                var phoneBook = await AuthServices.SignInPerAttributeAsync(
                    isAuthTypeEmail ? authInfo.Email :
                    authInfo.AppleId, authType);
                // True means the account was found.
                if (phoneBook)
                {
                    // Routes by the account's type, as the phone sign-in does, and clears the
                    // back stack.
                    AppConfigCurrentUser.IsTempAccount = false;
                    await AppToolKit.Services.AppServices.GlobalServices.InitNavigationAsync();
                }
                else
                {
                    // Built first: its view model resets the sign-up details that are kept below.
                    var alternatePage = new Sign_In_Page(true);
                    // The picture URI is stored for both auth types. Only the email or the Apple
                    // id is stored, depending on the type.
                    AppConfigAuth.User_PictureURI = authInfo.ProfilePicURI;

                    if (isAuthTypeEmail)
                    {
                        AppConfigAuth.User_Email = authInfo.Email;
                    }
                    else
                    {
                        AppConfigAuth.User_AppleId = authInfo.AppleId;
                    }

                    // The condition is true for any name that is neither null nor empty.
                    if (!string.IsNullOrWhiteSpace(authInfo.Name) || !string.IsNullOrEmpty(authInfo.Name))
                    {
                        // convert full name to firstname & lastname
                        try
                        {
                            // Splits at the first space: "Ann B Lee" gives Ann and B Lee.
                            var names = authInfo.Name.Split(new[] { ' ' }, 2);
                            AppConfigAuth.User_FirstName = names[0];
                            // A one-word name such as "Ann" gives a single element, so names[1]
                            // throws and the catch keeps the whole name as the first name.
                            AppConfigAuth.User_LastName = names[1];
                        }
                        catch
                        {
                        AppConfigAuth.User_FirstName = authInfo.Name;
                        }

                        // Marks the sign-up as third-party only when the provider supplied a name.
                        AppConfigAuth.IsThirdPartySignUp = true;
                    }
                    else
                    {
                        AppConfigAuth.IsThirdPartySignUp = false;
                    }

                    // The page built before the details were stored is pushed last, so it opens
                    // with those details already in place.
                    await Application.Current.MainPage.Navigation.PushAsync(alternatePage);
                }
            }
            else
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }
    }
}
