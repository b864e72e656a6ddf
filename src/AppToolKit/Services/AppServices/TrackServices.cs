/*
 * Starts App Center with Analytics and Crashes. It writes exceptions and events to the console
 * with the current user's id, sends exceptions to Crashes and, on request, sends events to
 * Analytics. An HttpRequestException is shown to the user as a warning toast and is not logged.
 */
using Bridario.MobileApp.Client.Shared.Configs;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    public static class TrackServices
    {
        public static void InitAppCenterAnalytics()
        {
            // The secret string names one key per platform, as "android=...;ios=...;", and the SDK
            // picks the one for the running platform.
            AppCenter.Start($"android={AppConfig.AppCenterAndroidKey};" +
                            $"ios={AppConfig.AppCenterIOSKey};", typeof(Analytics), typeof(Crashes));

            AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.Verbose;
            // The returned task is not awaited, so this method returns before enabling finishes.
            Analytics.SetEnabledAsync(true);
        }

        public static void InitCrushTest()
        {
        }

        //if event is fail type
        public static async void TrackException(this Exception ex, string exceptionClass, string exceptionMethod)
        {
            try
            {
                // Network failures only warn the user and return, so they never reach the console
                // log or Crashes.
                if (ex is HttpRequestException)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["please_open_ur_internet"], InfoType.Warrning);
                    return;
                }

                var currentUser = AppConfigCurrentUser.CurrentUser;
                // "Not Logged" stands in for the id when no user is set, so the logs and
                // properties always carry a UserId entry.
                string userId = currentUser == null ? "Not Logged" : currentUser.Id.ToString();

                Console.WriteLine($"{DateTime.UtcNow}: Exception with the UserId: {userId}");
                Console.WriteLine("[Exception] --> " + exceptionClass + " --> " + exceptionMethod);
                Console.WriteLine("[Exception] Message --> " + ex.Message);

                if (ex.InnerException != null)
                {
                    Console.WriteLine("[Exception] Inner Message --> " + ex.InnerException.Message);
                }

                // Class, method and user id go along as error properties, so App Center shows
                // where each error was raised.
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Exception Class", exceptionClass},
                    { "Exception Method", exceptionMethod },
                    { "UserId", userId }
                });
            }
            catch (Exception) { }
        }

        //if event is success type
        public static void TrackEvent(string eventMsg, string eventClass, string eventMethod, bool trackByAppCenter = false)
        {
            // Any failure while logging is swallowed, so tracking an event never throws to its
            // caller.
            try
            {
                var currentUser = AppConfigCurrentUser.CurrentUser;
                string userId = currentUser == null ? "Not Logged" : currentUser.Id.ToString();

                Console.WriteLine($"[Event] {DateTime.UtcNow}: UserId: {userId}");
                Console.WriteLine("[Event] --> " + eventClass + " --> " + eventMethod);
                Console.WriteLine("[Event] Message --> " + eventMsg);

                if (trackByAppCenter)
                {
                    // The event name embeds the UTC time, user id and message, so each call sends
                    // a distinct event name rather than one shared name.
                    Analytics.TrackEvent($"[Event]{DateTime.UtcNow}: UserId: {userId} :{eventMsg}");
                }
            }
            catch (Exception) { }
        }
    }
}
