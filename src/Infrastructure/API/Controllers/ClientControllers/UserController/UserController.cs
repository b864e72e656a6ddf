/*
 * Builds user, call, notification and favourite URIs on "/api/User" and rate URIs on "/api/Rate",
 * then forwards them to ControllerRequests with the method and class names. Unlike
 * PromoController, the private helpers return the shared Response without casting, so callers must
 * type-test the result before reading its payload, as GetUnreadedNotificationAsync does. Sends use
 * literal status codes, 201 for most posts and 200 for puts and deletes, and a few accept a second
 * code. Calls with no body pass null as reqModel and carry their arguments in the path or query.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ActivityAggregateModels;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignUpOTP;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Address;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.VerifyIdenity;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers.UserController
{
    /// <summary>
    /// Static wrappers over the user, rate and favourite endpoints. Every call returns null on
    /// failure; a non-null result is a SimpleErrorResponse on a 500 body, the typed GlobalResponse
    /// on the expected success code, or the bare Response for calls that carry no payload.
    /// </summary>
    public static class UserController
    {
        /// <summary>
        /// Prefix for every call here except the rate calls, including favourites and calls.
        /// </summary>
        private static string BaseEndpoint { get; set; } = "/api/User";
        /// <summary>
        /// Prefix used only by the four rate calls and IsAlreadyRatedAsync.
        /// </summary>
        private static string RateEndpoint { get; set; } = "/api/Rate";

        #region User

        /// <summary>
        /// Returns the full User payload; GetAbbreviatedUserByIdAsync hits the Abbreviated path for
        /// a smaller response type.
        /// </summary>
        public static Task<Response> GetUserByIdAsync(Guid userId)
            => GetAsync<User>($"{BaseConfig.BaseURI}{BaseEndpoint}/{userId}", nameof(GetUserByIdAsync));

        public static Task<Response> GetAbbreviatedUserByIdAsync(Guid userId)
            => GetAsync<GetUserAbbreviatedByIdResponse>($"{BaseConfig.BaseURI}{BaseEndpoint}/Abbreviated/{userId}", nameof(GetAbbreviatedUserByIdAsync));

        /// <summary>
        /// On 200 the updated User comes back as the payload.
        /// </summary>
        public static Task<Response> PutUserInfoAsync(PutUserInfoRequest reqModel)
            => SendAsync<User>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/Info", reqModel, 200, nameof(PutUserInfoAsync));

        /// <summary>
        /// No body is sent; the user id in the path is the only input.
        /// </summary>
        public static Task<Response> ReturnToUserAsync(Guid userId)
            => SendAsync<User>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/ReturnToUser/{userId}", null, 200, nameof(ReturnToUserAsync));

        /// <summary>
        /// Sign-up expects 201 and reads a SignUpUserResponse instead of a User.
        /// </summary>
        public static Task<Response> SignUpAsync(SignUpUserRequest reqModel)
            => SendAsync<SignUpUserResponse>(HttpMethod.Post, $"{BaseConfig.BaseURI}{BaseEndpoint}/SignUp", reqModel, 201, nameof(SignUpAsync));

        /// <summary>
        /// The value travels as text with its type name ("string", "bool", "int", "enum"...), and
        /// the server parses it.
        /// </summary>
        public static Task<Response> PutUserByPropertyAsync(Guid id, string propertyName, string value, string type)
            => SendAsync<User>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/Property/{id}?propertyName={propertyName}&value={value}&type={type}", null, 200, nameof(PutUserByPropertyAsync));

        /// <summary>
        /// The payload is typed object, so a caller can only check the result's type, not read data
        /// from it.
        /// </summary>
        public static Task<Response> PutCurrentAddressAsync(PutCurrentAddressRequest reqModel)
            => SendAsync<object>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/CurrentAddress", reqModel, 200, nameof(PutCurrentAddressAsync));

        /// <summary>
        /// The server's reply is read as a PutAddressesResponse rather than a User.
        /// </summary>
        public static Task<Response> PutUserAddressesAsync(PutAddressesRequest reqModel)
            => SendAsync<PutAddressesResponse>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/Addresses", reqModel, 200, nameof(PutUserAddressesAsync));

        /// <summary>
        /// Like PutUserInfoAsync, a 200 result carries the updated User.
        /// </summary>
        public static Task<Response> PutCanDoAsync(PutCanDoRequest reqModel)
            => SendAsync<User>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/CanDo", reqModel, 200, nameof(PutCanDoAsync));

        /// <summary>
        /// Creation of the identity request is expected to return 201; the payload is untyped.
        /// </summary>
        public static Task<Response> PostIdenityRequestAsync(PostIdenityReqRequest reqModel)
            => SendAsync<object>(HttpMethod.Post, $"{BaseConfig.BaseURI}{BaseEndpoint}/IdentityRequest", reqModel, 201, nameof(PostIdenityRequestAsync));

        #endregion

        #region Notifications

        /// <summary>
        /// When the caller omits pageSize it defaults to 40; for example, pageNumber 1 gives
        /// "?PageNumber=1&amp;PageSize=40".
        /// </summary>
        public static Task<Response> GetNotificationsAsync(Guid userId, int pageNumber, int pageSize = 40)
            => GetAsync<PagedResponse<Activity>>($"{BaseConfig.BaseURI}{BaseEndpoint}/Notifications/{userId}?PageNumber={pageNumber}&PageSize={pageSize}", nameof(GetNotificationsAsync));

        /// <summary>
        /// Returns the count itself; 0 on any failure, since its caller catches nothing.
        /// </summary>
        public static async Task<int> GetUnreadedNotificationAsync(Guid userId)
        {
            // The unread count is requested as a bare int payload, so the Response must be a
            // GlobalResponse<int> for it to be read.
            var response = await GetAsync<int>($"{BaseConfig.BaseURI}{BaseEndpoint}/UnreadNotifications/{userId}", nameof(GetUnreadedNotificationAsync));

            // The type pattern fails for null, a SimpleErrorResponse or any other Response, and
            // each of those yields 0.
            return response is GlobalResponse<int> result ? result.Object : 0;
        }

        #endregion

        #region Calls

        /// <summary>
        /// Either 200 or 201 carries the recorded call.
        /// </summary>
        public static Task<Response> PostCallAsync(PostCallRequest reqModel)
            => SendAsync<PostCallResponse>(HttpMethod.Post, $"{BaseConfig.BaseURI}{BaseEndpoint}/Call", reqModel, 201, nameof(PostCallAsync), 200);

        /// <summary>
        /// Paged like notifications, but both paging values must be supplied by the caller.
        /// </summary>
        public static Task<Response> GetRecentCalledAsync(Guid userId, int pageNumber, int pageSize)
            => GetAsync<PagedResponse<GetCalledByCallsResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/RecentCalled/{userId}?PageNumber={pageNumber}&PageSize={pageSize}", nameof(GetRecentCalledAsync));

        /// <summary>
        /// Only the outcome matters; the payload is untyped.
        /// </summary>
        public static Task<Response> PutMatchingStatusAsync(PutCallMatchingStatusRequest reqModel)
            => SendAsync<object>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/Call/MatchingStatus", reqModel, 200, nameof(PutMatchingStatusAsync));

        #endregion

        #region Provider

        /// <summary>
        /// Here 200 is the primary code and 201 the alternative, the reverse of PostCallAsync.
        /// </summary>
        public static Task<Response> PostShareProfileAsync(PostSharedProfileRequest reqModel)
            => SendAsync<object>(HttpMethod.Post, $"{BaseConfig.BaseURI}{BaseEndpoint}/ShareProfile", reqModel, 200, nameof(PostShareProfileAsync), 201);

        /// <summary>
        /// Accepts only 201, with no alternative code.
        /// </summary>
        public static Task<Response> PostReportAsync(PostReportRequest reqModel)
            => SendAsync<object>(HttpMethod.Post, $"{BaseConfig.BaseURI}{BaseEndpoint}/Report", reqModel, 201, nameof(PostReportAsync));

        #endregion

        #region Rate

        /// <summary>
        /// Reads a single rate by its integer id from RateEndpoint.
        /// </summary>
        public static Task<Response> GetRateByIdAsync(int rateId)
            => GetAsync<GetRateItemResponse>($"{BaseConfig.BaseURI}{RateEndpoint}/{rateId}", nameof(GetRateByIdAsync));

        /// <summary>
        /// Posting and updating a rate both use the bare RateEndpoint; they differ in verb and
        /// expected code (201 versus 200).
        /// </summary>
        public static Task<Response> PostRateAsync(PostRateRequest reqModel)
            => SendAsync<object>(HttpMethod.Post, $"{BaseConfig.BaseURI}{RateEndpoint}", reqModel, 201, nameof(PostRateAsync));

        public static Task<Response> PutRateAsync(PutRateRequest reqModel)
            => SendAsync<object>(HttpMethod.Put, $"{BaseConfig.BaseURI}{RateEndpoint}", reqModel, 200, nameof(PutRateAsync));

        /// <summary>
        /// The id goes in the path and no body is sent.
        /// </summary>
        public static Task<Response> DeleteRateAsync(int rateId)
            => SendAsync<object>(HttpMethod.Delete, $"{BaseConfig.BaseURI}{RateEndpoint}/{rateId}", null, 200, nameof(DeleteRateAsync));

        /// <summary>
        /// On success the payload is a bool. A failure returns null, not false, so callers must
        /// type-test before reading it.
        /// </summary>
        public static Task<Response> IsAlreadyRatedAsync(Guid providerId, Guid userId)
            => GetAsync<bool>($"{BaseConfig.BaseURI}{RateEndpoint}/IsRated?providerId={providerId}&userId={userId}", nameof(IsAlreadyRatedAsync));

        #endregion

        #region Favourite Providers

        /// <summary>
        /// Returns the whole favourites list, not paged.
        /// </summary>
        public static Task<Response> GetFavouriteProvidersAsync(Guid userId)
            => GetAsync<List<GetFavouriteProvidersByUserIdResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/Favourites/{userId}", nameof(GetFavouriteProvidersAsync));

        /// <summary>
        /// Adding a favourite is typed to read the favourites list back on 201.
        /// </summary>
        public static Task<Response> PostFavouriteProviderAsync(FavouriteProviderRequest reqModel)
            => SendAsync<List<GetFavouriteProvidersByUserIdResponse>>(HttpMethod.Post, $"{BaseConfig.BaseURI}{BaseEndpoint}/Favourites", reqModel, 201, nameof(PostFavouriteProviderAsync));

        /// <summary>
        /// Both ids go in the query and no body is sent; like the add, the result is typed as the
        /// favourites list.
        /// </summary>
        public static Task<Response> DeleteFavouriteProviderAsync(Guid userId, Guid providerId)
            => SendAsync<List<GetFavouriteProvidersByUserIdResponse>>(HttpMethod.Delete, $"{BaseConfig.BaseURI}{BaseEndpoint}/Favourites?userId={userId}&providerId={providerId}", null, 200, nameof(DeleteFavouriteProviderAsync));

        #endregion

        #region Requests

        /// <summary>
        /// Returns the shared Response as is; the choice of T only affects what a successful result
        /// carries.
        /// </summary>
        private static Task<Response> GetAsync<T>(string uri, string method)
            => ControllerRequests.GetAsync<T>(uri, method, nameof(UserController));

        /// <summary>
        /// otherSuccessCode defaults to 0 and is forwarded unchanged, so calls that omit it still
        /// pass that value to the shared helper.
        /// </summary>
        private static Task<Response> SendAsync<T>(HttpMethod httpMethod, string uri, object reqModel, int successCode, string method, int otherSuccessCode = 0)
            => ControllerRequests.SendAsync<T>(httpMethod, uri, reqModel, successCode, method, nameof(UserController), otherSuccessCode);

        #endregion
    }
}
