/*
 * Handles the app's lifecycle. The constructor shows the splash screen and sends unhandled
 * exceptions to TrackServices. OnStart sets up analytics and Firebase, then starts the job
 * aggregator after a delay. OnSleep logs the event and increments banners, and OnResume restarts
 * jobs on iOS only. Each handler catches its own exceptions and reports them.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.ClientApp.Jobs;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Views;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // Wrapping the splash screen in a NavigationPage gives it a navigation stack.
            MainPage = new NavigationPage(new SplachScreen());
            AppDomain.CurrentDomain.UnhandledException += ((sender, args) =>
            {
                try
                {
                    TrackServices.TrackException(((Exception)args.ExceptionObject), "App", "UnhandledException");
                }
                catch (Exception e)
                {
                    // If reporting the original exception throws, a second report is tried; a
                    // failure there is not caught.
                    TrackServices.TrackException(e, "App", "UnhandledException -> exception");
                }
            });
        }

        protected override void OnStart()
        {
            try
            {
                // Handle when your app starts
                TrackServices.InitAppCenterAnalytics();
                
                FirebaseServices.Init();
                TrackServices.TrackEvent("On Start App", "App", "OnStart", true);

                // The delay is not awaited, so OnStart returns at once and
                // JobAggregatorService.Init runs in a continuation 120000 ms later, outside this
                // try block.
                Task.Delay(120000).
                    ContinueWith(x => JobAggregatorService.Init()); // 2 Minutes Delay For All Jobs
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, "App", "OnStart");
            }
        }

        protected override async void OnSleep()
        {
            try
            {
                TrackServices.TrackEvent("On Sleep App", "App", "OnSleep", true);
                
                await BannersServices.IncrementAsync();
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, "App", "OnSleep");
            }
        }

        protected override void OnResume()
        {
            try
            {
                // Handle when your app resumes
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // On other platforms, jobs are started only by the delayed call in OnStart.
                    JobAggregatorService.Init(); // Init Jobs,
                }

                TrackServices.TrackEvent("On Resume App", "App", "OnResume", true);
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, "App", "OnResume");
            }
        }
    }
}
