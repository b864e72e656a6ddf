/*
 * Splash page that starts the app. The constructor sets the status bar colour and queues Init on
 * the main thread. Init loads the thread language, applies the saved or OS theme and picks a
 * sign-in route. It tries the stored user first, then the previous model, then a temporary user,
 * and opens the sign-in page if that chain throws. About 30 seconds later Init sets up
 * dependencies. Leaving the page restores the status bar colour.
 */
using Bridario.MobileApp.Client.AppToolKit.Assets.Themes;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers;
using LeoJHarris.FormsPlugin.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppGlobals = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using ClientAuthServices = Bridario.MobileApp.Client.ClientApp.Services.ClientServices.AuthServices;
using ClientGlobalServices = Bridario.MobileApp.Client.ClientApp.Services.GlobalServices;

namespace Bridario.MobileApp.Client.ClientApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplachScreen : ContentPage
    {
        #region Constructor
        public SplachScreen()
        {
            AppGlobals.GlobalServices.SetStatusBarColor("#FFCC09", true);
            InitializeComponent();

            // Queued rather than awaited so the constructor can return; Init handles its own
            // exceptions, since nothing awaits this delegate.
            MainThread.BeginInvokeOnMainThread(async () => await Init());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Language comes before navigation so the pages opened next load localized resources. If
        /// the language or theme step throws, the catch tries navigation again.
        /// </summary>
        public async Task Init()
        {
            try
            {
                AppGlobals.TrackServices.TrackEvent("==> Initing App is starting...", "SplachScreen", "Init");

                // Init Current Thread Language For Resources => Must be first before Navigation!!
                await AppGlobals.LanguageServices.Instance.InitCurrentThreadLanguageAsync();

                // Set App Theme
                SetTheme();

                // Init Navigation
                await InitNavigation();

                // Init does not finish until the 30 second delay and the dependency setup have
                // run. Setup errors are logged inside the continuation and never reach the outer
                // catch.
                await Task.Delay(30 * 1000).ContinueWith(x =>
                {
                    try
                    {
                        AppGlobals.TrackServices.TrackEvent("==> Init Dependencies is starting...", "SplachScreen", "Init");
                        AppGlobals.GlobalServices.InitDependencies();
                    }
                    catch (Exception ex) { AppGlobals.TrackServices.TrackException(ex, "", "Init => waited Task!"); }
                });
            }
            catch (Exception ex)
            {
                // Navigation is attempted again here so the app still leaves the splash page after
                // a failed language or theme step.
                AppGlobals.TrackServices.TrackException(ex, "SplachScreen", "InitPage");
                await InitNavigation();
            }
        }

        /// <summary>
        /// Blinks the logo 15 times. Each cycle is a 300 ms fade-out plus a 200 ms fade-in, about
        /// 7.5 seconds in all. Errors are logged, not thrown.
        /// </summary>
        private async void InitAnimation()
        {
            try
            {
                for (int i = 0; i < 15; i++)
                {
                    await bridarioLogo.FadeTo(0, 300, Easing.CubicIn).ConfigureAwait(true);
                    await bridarioLogo.FadeTo(1, 200, Easing.CubicIn).ConfigureAwait(true);
                }
            }
            catch (Exception ex) { AppGlobals.TrackServices.TrackException(ex, "SplachScreen", "InitAnimation"); }
        }

        /// <summary>
        /// Each route is tried only when the one before it returns false. Only the first route also
        /// sets up the user token, and it does so after navigation has started.
        /// </summary>
        private async Task InitNavigation()
        {
            try
            {
                // Init User Model V2
                if (await AppConfigCurrentUser.InitUserAsync())
                {
                    AppGlobals.TrackServices.TrackEvent("==> Init Navigation is starting as a logged user...", "SplachScreen", "InitNavigation");
                    await AppGlobals.GlobalServices.InitNavigationAsync();

                    await AppConfigCurrentUser.InitUserToken();
                }

                // backup => Init User Model V1
                else if (await ClientAuthServices.SignInByPreviousModelAsync())
                {
                    AppGlobals.TrackServices.TrackEvent("==> Init Navigation is starting as a previous model user (v1 model)...", "SplachScreen", "InitNavigation");
                    await AppGlobals.GlobalServices.InitNavigationAsync();
                }

                // Init temp user
                else
                {
                    AppGlobals.TrackServices.TrackEvent("==> Init Navigation is starting as a temp user...", "SplachScreen", "InitNavigation");
                    await ClientGlobalServices.SignInAsTempUserAsync();
                }
            }
            catch (Exception ex)
            {
                // Any exception in the chain sends the user to the sign-in page and clears the
                // earlier navigation entries, so the splash page is left behind.
                AppGlobals.TrackServices.TrackEvent("==> Detecting exception!\n==> Redirecting to sign in page is starting...", "SplachScreen", "InitNavigation");

                // Redirect to Sign-in-page
                await Navigation.PushAsync(new Sign_In_Page(), true);
                AppGlobals.NavigationServices.RemoveAllPreviousNavigationStack("Sign_In_Page");

                // Documents are loaded before the error is logged and the localized toast is
                // shown.
                await DocController.GetAllDocumentsAsync();

                AppGlobals.TrackServices.TrackException(ex, "SplachScreen", "InitNavigation");
                await AppGlobals.ToastServices.DisplayToastAsync(AppGlobals.LanguageServices.Instance.Resources["something_goes_wrong_opening_app"], InfoType.Error);
            }
        }

        /// <summary>
        /// A stored choice wins. Only a stored Light value changes resources; any other stored
        /// value keeps the current dictionaries. Without a stored value, OS Dark is saved as Dark,
        /// and Light or Unspecified switches to the light theme.
        /// </summary>
        private void SetTheme()
        {
            if (Preferences.ContainsKey("AppTheme"))
            {
                if ((AppThemes)Preferences.Get("AppTheme", (int)AppThemes.Dark) == AppThemes.Light)
                    SetLightTheme();
            }
            else
            {
                // Set Global:: AppThemes => Dark / Light
                if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    Preferences.Set("AppTheme", (int)AppThemes.Dark);
                }
                else
                {
                    SetLightTheme();
                }
            }
        }

        private void SetLightTheme()
        {
            var resources = Application.Current.Resources.MergedDictionaries;
            // Clearing removes every merged dictionary, not only the theme, so LightTheme becomes
            // the only one.
            resources.Clear();
            resources.Add(new LightTheme());
            Preferences.Set("AppTheme", (int)AppThemes.Light);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the SetStatusBarColor call in the constructor.
            AppGlobals.GlobalServices.ReturnLastStatusBarColor();
        }
        #endregion

    }
}
