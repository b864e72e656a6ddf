/*
 * Wraps the wallet endpoints for the app's screens. Each method checks network access first, calls
 * WalletController, accepts only one status code, casts the untyped reply to the matching
 * GlobalResponse and returns its Object. Any exception is passed to TrackServices, so callers get
 * null, never an exception, and null also covers no network or another status. Two methods also
 * write to the local cache: a successful payment stores the user's new coin total, and the
 * transaction-type lookup stores what it fetches.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class WalletServices
    {
        /// <summary>
        /// Page size is fixed at 20 and pageNumber is passed through unchanged, so page 3 asks the
        /// server for items 41 to 60.
        /// </summary>
        public static async Task<PagedResponse<GetWalletTransactionsResponse>> GetWalletTransactionsAsync(int pageNumber)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen())
                {
                    // The current user is loaded only after the network check; a null user makes
                    // user.Id throw, which the catch turns into a null result.
                    var user = await UserServices.GetUserAsync();

                    var res = await WalletController.GetWalletTransactionsAsync(user.Id, pageNumber, 20);

                    if (res != null && res.Status.Code == 200)
                    {
                        // If res is not this exact generic type, the cast throws and the method
                        // returns null through the catch.
                        var resObj = (Infrastructure.API.Models.GlobalResponse<PagedResponse<GetWalletTransactionsResponse>>)res;
                        return resObj.Object;
                    }
                }
            }
            catch (System.Exception ex) { TrackServices.TrackException(ex, nameof(WalletServices), nameof(GetWalletTransactionsAsync)); }

            return null;
        }

        public static async Task<List<GetCoinPackOfferResponse>> GetCoinPackOffersAsync()
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen())
                {
                    var res = await WalletController.GetCoinPackOffersAsync();

                    if (res != null && res.Status.Code == 200)
                    {
                        var resObj = (Infrastructure.API.Models.GlobalResponse<List<GetCoinPackOfferResponse>>)res;
                        return resObj.Object;
                    }
                }
            }
            catch (System.Exception ex) { TrackServices.TrackException(ex, nameof(WalletServices), nameof(GetCoinPackOffersAsync)); }
            return null;
        }

        /// <summary>
        /// The request is built from the stored user's Id and wallet Id, so both must already be
        /// loaded.
        /// </summary>
        public static async Task<PayCoinResponse> PayCoinAsync(int CoinPackOfferId)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen())
                {
                    var user = await UserServices.GetUserAsync();
                    var res = await WalletController.PayCoinAsync(new()
                    {
                        CoinPackOfferId = CoinPackOfferId,
                        UserId = user.Id,
                        WalletId = user.Wallet.Id
                    }); ;

                    // This call counts only 201 as success; a 200 reply falls through and returns
                    // null.
                    if (res != null && res.Status.Code == 201)
                    {
                        var resObj = (Infrastructure.API.Models.GlobalResponse<PayCoinResponse>)res;
                        return resObj.Object;
                    }
                }
            }
            catch (System.Exception ex) { TrackServices.TrackException(ex, nameof(WalletServices), nameof(PayCoinAsync)); }
            return null;
        }

        public static async Task<InitPaymentCoinResponse> InitPaymentCoinAsync(int paymentCoinId,
            InitPaymentRequestType action)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen())
                {
                    // The user is not sent in this request; it is loaded only so its wallet total
                    // can be updated below.
                    var user = await UserServices.GetUserAsync();
                    var res = await WalletController.InitPaymentCoinAsync(new()
                    {
                        PaymentCoinId = paymentCoinId,
                        Action = action
                    });

                    if (res != null && res.Status.Code == 200)
                    {
                        var resObj = (Infrastructure.API.Models.GlobalResponse<InitPaymentCoinResponse>)res;
                        var paymentCoinInit = resObj.Object;

                        // Only a Success status changes local state: the cached wallet total is
                        // replaced by the server's balance, not increased. Any other status
                        // returns the reply and leaves the cache untouched.
                        if (paymentCoinInit.Status == PaymentStatus.Success)
                        {
                            user.Wallet.TotalCoins = paymentCoinInit.TotalWalletBalance;
                            // The whole user object is saved back under DataTableName.User, so
                            // later reads of the cached user see the new total.
                            await CacheServices<object>.PostDataAsync(user, DataTableName.User);
                        }

                        return paymentCoinInit;
                    }
                }
            }
            catch (System.Exception ex) { TrackServices.TrackException(ex, nameof(WalletServices), nameof(InitPaymentCoinAsync)); }
            return null;
        }

        /// <summary>
        /// Works cache-first: a stored value is returned without any network call. forceRefresh
        /// skips only the read, and a fresh value is still saved.
        /// </summary>
        public static async Task<GetTransactionTypeByIdResponse> GetClientDemandUnlockTransactionTypeAsync(bool forceRefresh = false)
        {
            try
            {
                if (!forceRefresh)
                {
                    var cacheRes = await CacheServices<GetTransactionTypeByIdResponse>
                        .GetDataAsync(DataTableName.UnlockClientDemandTransactionType);
                    if (cacheRes != null)
                    {
                        return cacheRes;
                    }
                }

                if (await GlobalServices.IsNetworkAccessOpen())
                {
                    var res = await WalletController
                        .GetByTransactionTypeAsync(TransactionTypeEnum.ClientDemand);
                    if (res.Status.Code == 200)
                    {
                        var resObj = (Infrastructure.API.Models.GlobalResponse<GetTransactionTypeByIdResponse>)res;
                        // The result is cached before returning, so the next call without
                        // forceRefresh is answered locally.
                        await CacheServices<object>.PostDataAsync(resObj.Object,
                            DataTableName.UnlockClientDemandTransactionType);
                        return resObj.Object;
                    }
                }
            }
            catch (System.Exception ex) { TrackServices.TrackException(ex, nameof(WalletServices), nameof(GetClientDemandUnlockTransactionTypeAsync)); }
            // Reached on a cache miss or forced refresh with no network, on a non-200 reply, or
            // after a logged exception.
            return null;
        }

    }
}
