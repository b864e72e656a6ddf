/*
 * Builds each promo URI from BaseConfig.BaseURI plus BaseEndpoint and passes it to the shared
 * ControllerRequests helpers, together with the calling method's name and the class name. Reads go
 * through GetAsync. Creates and updates go through SendAsync, which also takes the request model
 * and the one status code that counts as success. Both private helpers narrow the helper's
 * Response result with an `as` cast, so callers get a typed GlobalResponse or null and never need
 * to test the type themselves.
 */
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Bridario.MobileApp.Client.Shared.Helpers;
using Bridario.MobileApp.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    /// <summary>
    /// Static wrappers over the promo endpoints. Callers read Object straight from the result, so
    /// each call returns the typed GlobalResponse when the body carries the expected success code,
    /// and null otherwise (a 500 body, another code, a non-success HTTP status or an exception).
    /// </summary>
    public static class PromoController
    {
        /// <summary>
        /// Every URI here is BaseURI followed directly by this path with no separator, so a BaseURI
        /// that ends in a slash would produce a double slash.
        /// </summary>
        private static string BaseEndpoint { get; set; } = "/api/Promo";

        /// <summary>
        /// Creation expects HttpErrorsCodes.Created and returns the detailed promo, the same
        /// payload type that GetDetailedByIdAsync and PutPromoAsync return.
        /// </summary>
        public static Task<GlobalResponse<GetPromoDetailedByIdResponse>> PostPromoAsync(PostPromoRequest reqModel)
            => SendAsync<GetPromoDetailedByIdResponse>(HttpMethod.Post, $"{BaseConfig.BaseURI}{BaseEndpoint}", reqModel, (int)HttpErrorsCodes.Created, nameof(PostPromoAsync));

        /// <summary>
        /// pageNumber and pageSize go into the query unchecked; for example, page 2 of size 10
        /// gives ".../ByCreator/{creatorId}?PageNumber=2&amp;PageSize=10".
        /// </summary>
        public static Task<GlobalResponse<PagedResponse<GetPromoResponse>>> GetPromosByCreatorIdAsync(Guid creatorId, int pageNumber, int pageSize)
            => GetAsync<PagedResponse<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/ByCreator/{creatorId}?PageNumber={pageNumber}&PageSize={pageSize}", nameof(GetPromosByCreatorIdAsync));

        /// <summary>
        /// Same query as GetPromosByCreatorIdAsync, differing only in the ByCreatorProfile path
        /// segment.
        /// </summary>
        public static Task<GlobalResponse<PagedResponse<GetPromoResponse>>> GetPromosByCreatorIdProfileAsync(Guid creatorId, int pageNumber, int pageSize)
            => GetAsync<PagedResponse<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/ByCreatorProfile/{creatorId}?PageNumber={pageNumber}&PageSize={pageSize}", nameof(GetPromosByCreatorIdProfileAsync));

        /// <summary>
        /// The state goes in the query by its member name (Regular or News).
        /// </summary>
        public static Task<GlobalResponse<PagedResponse<GetPromoResponse>>> GetPromosAsync(int pageNumber, int pageSize, int categoryId, GettingListState state)
            => GetAsync<PagedResponse<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}?PageNumber={pageNumber}&PageSize={pageSize}&categoryId={categoryId}&state={state}", nameof(GetPromosAsync));

        /// <summary>
        /// Not paged: the whole trend list comes back as a plain List.
        /// </summary>
        public static Task<GlobalResponse<List<GetPromoResponse>>> GetTrendPromosAsync()
            => GetAsync<List<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/Trend", nameof(GetTrendPromosAsync));

        /// <summary>
        /// Here categoryId is a path segment, whereas GetPromosAsync sends it in the query.
        /// </summary>
        public static Task<GlobalResponse<List<GetPromoResponse>>> GetPromosByCategoryAsync(int categoryId)
            => GetAsync<List<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/Category/{categoryId}", nameof(GetPromosByCategoryAsync));

        /// <summary>
        /// PromoId is read from reqModel to build the path before any request is made, so a null
        /// reqModel throws here. The payload is typed object, so only the result's presence
        /// matters.
        /// </summary>
        public static Task<GlobalResponse<object>> PutPromoVisibilityAsync(PutPromoVisibilityRequest reqModel)
            => SendAsync<object>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/IsVisible/{reqModel.PromoId}", reqModel, (int)HttpErrorsCodes.Success, nameof(PutPromoVisibilityAsync));

        /// <summary>
        /// Doubles are formatted with the invariant culture, as in the provider search.
        /// </summary>
        public static Task<GlobalResponse<GetPromoDetailedByIdResponse>> GetDetailedByIdAsync(int id, Guid userId, double longitude, double latitude)
            => GetAsync<GetPromoDetailedByIdResponse>(FormattableString.Invariant($"{BaseConfig.BaseURI}{BaseEndpoint}/{id}?userId={userId}&longitude={longitude}&latitude={latitude}"), nameof(GetDetailedByIdAsync));

        /// <summary>
        /// Unlike the visibility update, no id is put in the path; success is
        /// HttpErrorsCodes.Success.
        /// </summary>
        public static Task<GlobalResponse<GetPromoDetailedByIdResponse>> PutPromoAsync(PutPromoRequest reqModel)
            => SendAsync<GetPromoDetailedByIdResponse>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}", reqModel, (int)HttpErrorsCodes.Success, nameof(PutPromoAsync));

        #region Requests

        /// <summary>
        /// After the await, the `as` cast turns any Response that is not GlobalResponse&lt;T&gt;
        /// for this exact T into null instead of throwing.
        /// </summary>
        private static async Task<GlobalResponse<T>> GetAsync<T>(string uri, string method)
            => await ControllerRequests.GetAsync<T>(uri, method, nameof(PromoController)) as GlobalResponse<T>;

        /// <summary>
        /// No alternative success code is passed to the shared helper, so each call here accepts
        /// exactly one status code.
        /// </summary>
        private static async Task<GlobalResponse<T>> SendAsync<T>(HttpMethod httpMethod, string uri, object reqModel, int successCode, string method)
            => await ControllerRequests.SendAsync<T>(httpMethod, uri, reqModel, successCode, method, nameof(PromoController)) as GlobalResponse<T>;

        #endregion
    }
}
