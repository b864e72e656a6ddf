/*
 * Wraps the promo endpoints of PromoController in static async calls that callers can use without
 * handling transport errors. Each method first checks GlobalServices.IsNetworkAccessOpen, calls
 * one controller method, and unwraps the response's Object only when Status.Code equals the single
 * expected value: 201 for creation, 200 otherwise. Being offline, getting an unexpected code or
 * throwing all end in null, or false for the visibility toggle, and exceptions go to
 * TrackServices.TrackException first. Methods that need the current user or address load them
 * through UserServices before the request, and only the trend list goes through the local cache.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Shared.Models;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class PromoServices
    {
        /// <summary>
        /// Creates a promo and returns its detailed form. Only 201 counts as success, so a 200
        /// reply still yields null.
        /// </summary>
        public static async Task<GetPromoDetailedByIdResponse> PostPromoAsync(PostPromoRequest model)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await PromoController.PostPromoAsync(model);
                    if (response != null && response.Status.Code == 201)
                        return response.Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(PostPromoAsync));
            }
            return null;
        }

        /// <summary>
        /// Lists the current user's own promos one page at a time, with pageSize defaulting to 30.
        /// </summary>
        public static async Task<PagedResponse<GetPromoResponse>> GetMyPromosAsync(int pageNumber, int pageSize = 30)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    // GetUserAsync must return a user here, because a null user makes User.Id
                    // throw, which the catch turns into a tracked exception and a null result.
                    var User = await UserServices.GetUserAsync();
                    var response = await PromoController.GetPromosByCreatorIdAsync(User.Id, pageNumber, pageSize);
                    if (response != null && response.Status.Code == 200)
                        return response.Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(GetMyPromosAsync));
            }
            return null;
        }

        /// <summary>
        /// Fetches another creator's promos, by default the first page of 5, through the
        /// controller's profile endpoint rather than the one GetMyPromosAsync uses.
        /// </summary>
        public static async Task<PagedResponse<GetPromoResponse>> GetPromosByCreatorIdProfileAsync
            (Guid ceatorId, int pageNumber = 1, int pageSize = 5)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await PromoController.GetPromosByCreatorIdProfileAsync(ceatorId, pageNumber, pageSize);
                    if (response != null && response.Status.Code == 200)
                        return response.Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(GetMyPromosAsync));
            }
            return null;
        }

        /// <summary>
        /// Gets a page of promos in a category. The page size is fixed at 30, and state defaults to
        /// GettingListState.Regular; both are passed straight to the controller.
        /// </summary>
        public static async Task<PagedResponse<GetPromoResponse>> GetPromosAsync(int pageNumber, int categoryId, Shared.Helpers.GettingListState state = Shared.Helpers.GettingListState.Regular)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var _ = await UserServices.GetUserAsync();
                    var response = await PromoController.GetPromosAsync(pageNumber, 30, categoryId, state);
                    if (response != null && response.Status.Code == 200)
                        return response.Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(GetPromosAsync));
            }
            return null;
        }

        /// <summary>
        /// Returns the trending promos, reading the PromoTrend cache table first unless
        /// forceRefresh is set.
        /// </summary>
        public static async Task<List<GetPromoResponse>> GetTrendPromosAsync(bool forceRefresh = false)
        {
            try
            {
                if (!forceRefresh)
                {
                    var TrendPromoList = await CacheServices<List<GetPromoResponse>>.GetDataAsync(DataTableName.PromoTrend);
                    // A null or empty cached list counts as a miss. For example, a cached list
                    // with 0 items falls through to the network call, so an empty list is never
                    // returned from the cache.
                    if (TrendPromoList != null && TrendPromoList.Count > 0)
                        return TrendPromoList;
                }

                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await PromoController.GetTrendPromosAsync();
                    if (response != null && response.Status.Code == 200)
                    {
                        var listPromo = response.Object;
                        // A successful download replaces the PromoTrend cache entry before it is
                        // returned, so the next non-forced call is served from the cache. Offline
                        // or with a non-200 code, the method returns null and does not fall back
                        // to the cache.
                        await CacheServices<object>.PostDataAsync(listPromo, DataTableName.PromoTrend);
                        return listPromo;
                    }
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(GetTrendPromosAsync));
            }
            return null;
        }

        /// <summary>
        /// Unlike GetPromosAsync, this returns a plain list with no paging.
        /// </summary>
        public static async Task<List<GetPromoResponse>> GetPromosByCategoryAsync(int categoryId)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await PromoController.GetPromosByCategoryAsync(categoryId);
                    if (response != null && response.Status.Code == 200)
                        return response.Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(GetPromosByCategoryAsync));
            }
            return null;
        }

        /// <summary>
        /// Shows or hides a promo. Offline, non-200 and exception outcomes all collapse into false,
        /// so a caller cannot tell which one happened.
        /// </summary>
        public static async Task<bool> PutPromoVisibilityAsync(int promoId, bool isVisible)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await PromoController.PutPromoVisibilityAsync(new PutPromoVisibilityRequest(promoId, isVisible));
                    if (response != null && response.Status.Code == 200)
                        return true;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(PutPromoVisibilityAsync));
            }
            return false;
        }

        public static async Task<GetPromoDetailedByIdResponse> GetDetailedByIdAsync(int id)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    // Both the user id and the address coordinates go to the server, longitude
                    // before latitude. A null user or address throws inside the try and yields
                    // null.
                    var User = await UserServices.GetUserAsync();
                    var Address = await UserServices.GetUserAddressAsync();
                    var response = await PromoController.GetDetailedByIdAsync(id, User.Id, Address.Longitude, Address.Latitude);
                    if (response != null && response.Status.Code == 200)
                        return response.Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(GetDetailedByIdAsync));
            }
            return null;
        }

        /// <summary>
        /// Updates a promo and returns its detailed form. Unlike PostPromoAsync, success here is
        /// 200.
        /// </summary>
        public static async Task<GetPromoDetailedByIdResponse> PutPromoAsync(PutPromoRequest reqModel)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await PromoController.PutPromoAsync(reqModel);
                    if (response != null && response.Status.Code == 200)
                        return response.Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(PromoServices), nameof(PutPromoAsync));
            }
            return null;
        }
    }
}
