/*
 * Each method drives one provider: the Facebook and Google plugins or a platform Apple service.
 * Each maps the provider's result into a ThirdPartyAuthInfo. Failures go to
 * TrackServices.TrackException, which shows a connection toast instead of logging when the
 * exception is an HttpRequestException. Facebook also shows a localized error toast for each
 * unsuccessful login status. Google gets its data through the OnLogin event rather than from the
 * awaited call.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Plugins.AppleClient;
using Bridario.MobileApp.Client.AppToolKit.Models;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xamarin.Forms;
using Plugin.FacebookClient;
using Plugin.FacebookClient.Abstractions;
using Plugin.GoogleClient;
using Newtonsoft.Json.Linq;
using Plugin.GoogleClient.Shared;
using Bridario.MobileApp.Client.AppToolKit.Enums;

namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    /// <summary>
    /// Sign-in helpers for Facebook, Google and Apple; each returns the user's name, e-mail and
    /// picture, or null when sign-in does not complete.
    /// </summary>
    public static class ThirdPartyAuthServices
    {
        public static async Task<ThirdPartyAuthInfo> FacebookLoginAsync()
        {
            try
            {
                // Both permissions are asked for because the user-data request below reads the
                // name and email fields.
                string[] permissions = new string[] { "email", "public_profile" };
                var loginResponse = await CrossFacebookClient.Current.LoginAsync(permissions);

                switch (loginResponse.Status)
                {
                    case FacebookActionStatus.Completed:
                        // The profile fields can only be read after the login has completed; the
                        // second array passes no extra parameters.
                        var userData = await CrossFacebookClient.Current.RequestUserDataAsync(new string[]
                        { "id", "name", "email", "picture" }, new string[] { });

                        // If the JSON lacks name or email, indexing yields null and ToString
                        // throws; the catch below then tracks it and the method returns null.
                        var data = JObject.Parse(userData.Data);
                        return new ThirdPartyAuthInfo
                        {
                            Name = data["name"].ToString(),
                            Email = data["email"].ToString(),
                            ProfilePicURI = $"https://graph.facebook.com/v9.0/{data["id"]}/picture?type=large"
                        };

                    // Canceled, Unauthorized and Error show a toast and then fall through to the
                    // final return null; any other status returns null without a message.
                    case FacebookActionStatus.Canceled:
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_fb_login_cancelled"], InfoType.Error);
                        break;
                    case FacebookActionStatus.Unauthorized:
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_fb_login_unauthorized"], InfoType.Error);
                        break;
                    case FacebookActionStatus.Error:
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_fb_login_error"], InfoType.Error);
                        break;
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "ToastServices", "FacebookLoginAsync");
            }

            return null;
        }

        /// <summary>
        /// Returns null if sign-in fails or is cancelled.
        /// </summary>
        public static async Task<ThirdPartyAuthInfo> GoogleLoginAsync()
        {
            // CrossGoogleClient.Current is a shared plugin instance, so the handler below is
            // attached to that same instance on every call.
            var googleManager = CrossGoogleClient.Current;
            ThirdPartyAuthInfo authInfo = null;

            // The lambda writes into the local authInfo, and that is how the event result reaches
            // the value returned below; null Data leaves it null.
            googleManager.OnLogin += (sender, loginEventArgs) =>
            {
                if (loginEventArgs.Data != null)
                {
                    GoogleUser googleUser = loginEventArgs.Data;
                    authInfo = new ThirdPartyAuthInfo();
                    authInfo.Name = googleUser.Name;
                    authInfo.Email = googleUser.Email;
                    // Stays null if the user has no picture.
                    authInfo.ProfilePicURI = googleUser.Picture?.ToString();
                }
            };

            try
            {
                // The listed plugin exceptions are tracked and then swallowed, so the method
                // returns null; an exception of any other type reaches the caller.
                await googleManager.LoginAsync();
            }
            catch (GoogleClientSignInNetworkErrorException e)
            {
                TrackServices.TrackException(e, "ToastServices", "GoogleLoginAsync");
            }
            catch (GoogleClientSignInCanceledErrorException e)
            {
                TrackServices.TrackException(e, "ToastServices", "GoogleLoginAsync");
            }
            catch (GoogleClientSignInInvalidAccountErrorException e)
            {
                TrackServices.TrackException(e, "ToastServices", "GoogleLoginAsync");
            }
            catch (GoogleClientSignInInternalErrorException e)
            {
                TrackServices.TrackException(e, "ToastServices", "GoogleLoginAsync");
            }
            catch (GoogleClientNotInitializedErrorException e)
            {
                TrackServices.TrackException(e, "ToastServices", "GoogleLoginAsync");
            }
            catch (GoogleClientBaseException e)
            {
                TrackServices.TrackException(e, "ToastServices", "GoogleLoginAsync");
            }

            // Relies on OnLogin having fired before LoginAsync completes; otherwise the result is
            // null.
            return authInfo;
        }

        public static async Task<ThirdPartyAuthInfo> AppleLoginAsync()
        {
            try
            {
                // DependencyService.Get returns null when no platform implementation is
                // registered; the call below then throws, and the catch turns that into a null
                // result.
                var service = DependencyService.Get<IAppleSignInService>();
                var appleAccount = await service.SignInAsync();
                // A null account, as when the user cancels, skips the mapping and reaches the
                // final return null.
                if (appleAccount != null)
                {
                    return new ThirdPartyAuthInfo
                    {
                        Name = appleAccount.Name,
                        AppleId = appleAccount.UserId,
                        Email = appleAccount.Email
                    };
                }
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, "ToastServices", "DisplayToastAsync");
            }

            return null;
        }
    }
}
