using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignUpOTP;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Host;
using Host.Forms;
using Rg.Plugins.Popup.Services;
using ServerApp = Server.ServerApp;
using ServerState = Server.ServerState;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bridario.MobileApp.Client.Tests
{
    static class TestRun
    {
        /// <summary>The device's storage of this run: a new folder, so no run sees another's cache.</summary>
        [ModuleInitializer]
        internal static void Init() =>
            Environment.SetEnvironmentVariable("APP_DATA_DIR", Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N")));
    }

    /// <summary>
    /// One run of the app as the README starts it: the server stand-in on a free loopback port, then the app
    /// through the host (API_URL set to that server), started as a guest on an empty device. The tests of the
    /// "app" collection share it and drive the app's own services and view models on its main thread.
    /// </summary>
    public sealed class AppSession : IAsyncLifetime
    {
        public ServerState State { get; } = new ServerState();
        public Microsoft.AspNetCore.Builder.WebApplication Web { get; private set; }
        public App App { get; private set; }

        public async Task InitializeAsync()
        {
            Web = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" }, State);
            await Web.StartAsync();
            Environment.SetEnvironmentVariable("API_URL", Web.Urls.First());
            App = AppHost.Start();
            Assert.NotNull(FormsPlatform.WaitForPage<HomePage>(TimeSpan.FromSeconds(60)));
        }

        public async Task DisposeAsync() => await Web.StopAsync();

        /// <summary>Runs app code on the app's main thread and waits for it.</summary>
        public Task<T> Run<T>(Func<Task<T>> action) => FormsPlatform.InvokeAsync(action);

        public Task Run(Func<Task> action) => FormsPlatform.InvokeAsync(action);

        /// <summary>Back to the home tab of the home page with no sheet or popup open, as the user leaves each job.</summary>
        public void BackToHome() => Run(async () =>
        {
            if (ProfilePage.BottomSheetRef != null)
                await ProfilePage.BottomSheetRef.CloseSheetAsync(true);
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync(false);
            var nav = Application.Current.MainPage.Navigation;
            if (!nav.NavigationStack.Any(p => p is HomePage))
            {
                // Left on another start screen (the provider home, the trial/expiry page): the client home, as "return as user" opens it.
                await nav.PushAsync(new HomePage(), false);
                AppToolKit.Services.AppServices.NavigationServices.RemoveAllPreviousNavigationStack(nameof(HomePage));
            }
            while (nav.NavigationStack.Count > 1 && !(nav.NavigationStack.Last() is HomePage))
                await nav.PopAsync(false);
            if (nav.NavigationStack.Last() is HomePage home && (home.Detail as NavigationPage)?.RootPage is TabbedPage tabs)
                tabs.CurrentPage = tabs.Children[0];
        }).Wait();

        /// <summary>The OTP code the server sent to a phone (its console stands in for the SMS gateway).</summary>
        public string OtpOf(string phone)
        {
            lock (State.Sync) return State.SignInOtps[phone].Code;
        }

        /// <summary>Runs the steps while the app's server address points at a closed loopback port, as when the server cannot be reached.</summary>
        public void WhileUnreachable(Action steps)
        {
            var reachable = BaseConfig.BaseURI;
            try
            {
                BaseConfig.BaseURI = "http://127.0.0.1:9/v2";
                steps();
            }
            finally { BaseConfig.BaseURI = reachable; }
        }

        public static string NewPhone() => "2" + new Random().Next(0, 10000000).ToString("D7");

        /// <summary>Signs a new account up through the app's own services (OTP, then sign-up), as the sign-up
        /// pages do, and leaves it signed in (no longer a guest); returns the user as the server holds it.</summary>
        public Task<User> SignUpAsync(UserType type, string firstName = "Amel", string phone = null) => Run(async () =>
        {
            phone ??= NewPhone();
            Assert.True(await AuthServices.RequestOTPAsync(phone));
            Assert.True(await AuthServices.ConfirmOTPAsync(phone, OtpOf(phone), null, null));
            Assert.True(await UserServices.SignUpAsync(new SignUpUserRequest
            {
                PhoneNumber = phone, FirstName = firstName, LastName = "Ben Salah", Type = type,
                SelectedCategoriesId = type == UserType.User ? new List<int>() : new List<int> { 2 },
                Address = new Address { Type = AddressType.Home, FullAddress = "Tunis", Country = "Tunisia", City = "Tunis", Latitude = 36.8, Longitude = 10.18 },
            }));
            AppConfigCurrentUser.IsTempAccount = false;
            return await UserServices.GetUserAsync(forceRefresh: true);
        });
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppSession> { }
}
