/*
 * Provider-related actions triggered from the UI: opening a provider's profile, opening a chat
 * room with another user, and placing a phone call that is also recorded through UserServices.
 * Chat and traced calls are refused for temporary accounts, which get a sign-up alert instead.
 * Both share one private static IsBusy flag, so while one of them runs, a second call to either
 * returns without doing anything. The current user is read through
 * UserServices.GetUserAsync(false) in every method that needs it. Most errors are tracked, and the
 * chat and traced-call paths also show an error toast.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Services.MessagingServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChatRoomPage;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;

namespace Bridario.MobileApp.Client.AppToolKit.Services.DataServices
{
    public static class ProviderServices
    {
        #region PROPERTIES

        /// <summary>
        /// Private, and shared by OpenChatRoomAsync and CallTracedAsync. While it is set, both
        /// return without acting, and CallTracedAsync returns null.
        /// </summary>
        static bool IsBusy { get; set; } 

        #endregion

        #region METHODS

        /// <summary>
        /// The profile is looked up with the current user's id as well as the provider's.
        /// categoryRef is passed on to the profile page unchanged.
        /// </summary>
        public static async Task GoToProviderProfileAsync(Guid providerId, ServiceCategory categoryRef = null)
        {
            try
            {
                var currentUser = await UserServices.GetUserAsync(false).ConfigureAwait(true);

                var providerId1 = providerId;

                var provider = await ProviderFindServices.GetProviderProfileAsync(providerId1, currentUser.Id).ConfigureAwait(true);

                if (provider != null)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ProviderProfile_Page(provider, categoryRef)).ConfigureAwait(true);

                }
                else
                {
                    // A null profile gives this toast. An exception, by contrast, is only tracked,
                    // with no toast.
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["problem_gettting_provider_profile"],
                                                          infoType: Enums.InfoType.Error).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ProviderServices), "GoToProviderProfileAsync");
            }

        }

        /// <summary>
        /// The other user's name, picture and phone number come from the caller and are passed as
        /// user2. The current user's details fill user1.
        /// </summary>
        public async static Task OpenChatRoomAsync(bool IsRunning, Guid clientId, string clientName, string clientProfilePic, string clientPhoneNumber)
        {
            try
            {
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    if (!IsBusy)
                    {
                        IsRunning = true;
                        IsBusy = true;

                        var currentUser = await UserServices.GetUserAsync(false).ConfigureAwait(true);

                        string profilePicture = string.Empty;

                        // If the user has no profile picture, FirstOrDefault returns null and the
                        // .URI access throws; a null Pictures list throws too. In both cases the
                        // empty catch leaves profilePicture as an empty string.
                        try
                        {
                            profilePicture = currentUser.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture).URI;
                        }
                        catch (Exception)
                        {
                        }

                        var chatRoom = await MessagingService.GetChatRoomByUsersAsync(    user1Id: currentUser.Id,
                                                                                          user1Name: currentUser.FirstName + " " + currentUser.LastName,
                                                                                          user1Picture: profilePicture,
                                                                                          user1PhoneNumber: currentUser.PhoneNumber,

                                                                                          user2Id: clientId,
                                                                                          user2Name: clientName,
                                                                                          user2Picture: clientProfilePic,
                                                                                          user2PhoneNumber: clientPhoneNumber).ConfigureAwait(true);

                        // A null chat room gives an error toast, and IsBusy is still reset below.
                        if (chatRoom != null)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new ChatRoomPage(chatRoom)).ConfigureAwait(true);
                        }
                        else
                        {
                            await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                                  infoType: InfoType.Error).ConfigureAwait(true);
                        }

                        // Reset on the normal path, after navigation or the toast. The catch
                        // resets it if anything above throws.
                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                else
                {
                    await GlobalServices.GetSignupAlertAsync().ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                IsRunning = false;
                IsBusy = false;

                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                      infoType: InfoType.Error).ConfigureAwait(true);

                TrackServices.TrackException(ex, nameof(ProviderServices), "OpenChatRoomAsync");
            }
        }

        /// <summary>
        /// PhoneDialer.Open throws FeatureNotSupportedException where the device cannot dial. The
        /// number is then copied to the clipboard and a warning toast says so, and failures while
        /// copying or showing the toast are swallowed. Other exceptions from Open fault the
        /// returned task.
        /// </summary>
        public static async Task CallAsync(string phoneNumber)
        {
            try
            {
                PhoneDialer.Open(phoneNumber);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                try
                {
                    await Clipboard.SetTextAsync(phoneNumber).ConfigureAwait(true);

                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["phone_number_copied"],
                                                          infoType: InfoType.Warrning).ConfigureAwait(true);
                }
                catch (Exception ex)
                {
                }
            }
        }

        public async static Task<PostCallResponse> CallTracedAsync(string phoneNumber, Guid providerId, string profilePicture)
        {
            try
            {
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        // The dialer is opened before the call is posted. So the call is still
                        // recorded when the device could only copy the number.
                        await CallAsync(phoneNumber).ConfigureAwait(true);

                        var currentUser = await UserServices.GetUserAsync(false).ConfigureAwait(true);

                        // CallDate uses UTC. The current user is recorded as the caller and
                        // providerId as the one called.
                        var callPost = new PostCallRequest()
                        {
                            CallDate = DateTime.UtcNow,
                            CalledByWhoId = currentUser.Id,
                            CalledWhoUserId = providerId
                        };

                        var postResult = await UserServices.PostCallAsync(callPost, phoneNumber, profilePicture).ConfigureAwait(true);

                        IsBusy = false;

                        // Tracked under the ProviderProfile_ViewModel and CallCommand labels once
                        // PostCallAsync returns, whatever its result.
                        TrackServices.TrackEvent($"Call Provider {providerId}", "ProviderProfile_ViewModel", "CallCommand");

                        return postResult;
                    }
                }
                else
                {
                    await GlobalServices.GetSignupAlertAsync().ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;

                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                      infoType: InfoType.Error).ConfigureAwait(true);

                TrackServices.TrackException(ex, nameof(ProviderServices), "CallTracedAsync");
            }

            // Reached for temporary accounts, when IsBusy was already set, and after an exception.
            // Callers must handle null.
            return null;
        }

        #endregion
    }
}
