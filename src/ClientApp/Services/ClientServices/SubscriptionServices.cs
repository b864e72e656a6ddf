/*
 * Lists subscription offers, submits a subscription payment for the current user, and starts a
 * payment identified by paymentSubsId with an InitPaymentRequestType action, all through
 * SubscriptionController. Each call requires IsNetworkAccessOpen and unwraps the response by
 * casting it to GlobalResponse<T>. On any other status or an exception it returns null, after
 * passing exceptions to TrackServices.TrackException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.SubscriptionDTO;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class SubscriptionServices
    {
        /// <summary>
        /// Returns the offer list for status 200 and null otherwise; a response of another runtime
        /// type makes the cast throw and also ends in null.
        /// </summary>
        public static async Task<List<GetSubscriptionOfferResponse>> GetSubsOffersAsync()
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await SubscriptionController.GetSubsOffersAsync();
                    if (response != null && response.Status.Code == 200)
                        return ((Infrastructure.API.Models.GlobalResponse<List<GetSubscriptionOfferResponse>>)response).Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(SubscriptionServices), nameof(GetSubsOffersAsync));
            }
            return null;
        }

        /// <summary>
        /// The CoinPackOfferId argument is sent as SubsOfferId together with the current user's id.
        /// Only a 201 reply returns the PaySubsResponse; a 200 gives null.
        /// </summary>
        public static async Task<PaySubsResponse> PaySubsAsync(int CoinPackOfferId)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var user = await UserServices.GetUserAsync();
                    var response = await SubscriptionController.PaySubsAsync(new PaySubsRequest
                    {
                        SubsOfferId = CoinPackOfferId,
                        UserId = user.Id
                    });
                    if (response != null && response.Status.Code == 201)
                        return ((Infrastructure.API.Models.GlobalResponse<PaySubsResponse>)response).Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, "WalletServices", "PayCoinAsync");
            }
            return null;
        }

        public static async Task<InitPaymentSubsResponse> InitPaymentSubsAsync(int paymentSubsId, Core.DTOs.ClientDTO.UserDTOs.WalletDTO.InitPaymentRequestType action)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    // The user is read before the request but used only afterwards, when a
                    // successful payment writes this same object to the User cache table.
                    var user = await UserServices.GetUserAsync();
                    var response = await SubscriptionController.InitPaymentSubsAsync(new InitPaymentSubsRequest
                    {
                        PaymentSubsId = paymentSubsId,
                        Action = action
                    });
                    // On 200 the payload is returned whatever its Status, and only
                    // PaymentStatus.Success triggers the cache write. A null payload throws at the
                    // Status check, so the method returns null.
                    if (response != null && response.Status.Code == 200)
                    {
                        var paymentSubsInit = ((Infrastructure.API.Models.GlobalResponse<InitPaymentSubsResponse>)response).Object;
                        if(paymentSubsInit.Status == Core.DTOs.ClientDTO.UserDTOs.WalletDTO.PaymentStatus.Success)
                        {
                            await CacheServices<object>.PostDataAsync(user, Infrastructure.Cache.DataTableName.User);
                        }
                        return paymentSubsInit;
                    }
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(SubscriptionServices), nameof(InitPaymentSubsAsync));
            }
            return null;
        }
    }
}
