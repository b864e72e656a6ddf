using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Bridario.MobileApp.Client.Shared.Helpers;
using Bridario.MobileApp.Client.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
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
        private static string BaseEndpoint { get; set; } = "/api/Promo";

        public static Task<GlobalResponse<GetPromoDetailedByIdResponse>> PostPromoAsync(PostPromoRequest reqModel)
            => SendAsync<GetPromoDetailedByIdResponse>(HttpMethod.Post, $"{BaseConfig.BaseURI}{BaseEndpoint}", reqModel, (int)HttpErrorsCodes.Created, nameof(PostPromoAsync));

        public static Task<GlobalResponse<PagedResponse<GetPromoResponse>>> GetPromosByCreatorIdAsync(Guid creatorId, int pageNumber, int pageSize)
            => GetAsync<PagedResponse<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/ByCreator/{creatorId}?PageNumber={pageNumber}&PageSize={pageSize}", nameof(GetPromosByCreatorIdAsync));

        public static Task<GlobalResponse<PagedResponse<GetPromoResponse>>> GetPromosByCreatorIdProfileAsync(Guid creatorId, int pageNumber, int pageSize)
            => GetAsync<PagedResponse<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/ByCreatorProfile/{creatorId}?PageNumber={pageNumber}&PageSize={pageSize}", nameof(GetPromosByCreatorIdProfileAsync));

        /// <summary>
        /// The state goes in the query by its member name (Regular or News).
        /// </summary>
        public static Task<GlobalResponse<PagedResponse<GetPromoResponse>>> GetPromosAsync(int pageNumber, int pageSize, int categoryId, GettingListState state)
            => GetAsync<PagedResponse<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}?PageNumber={pageNumber}&PageSize={pageSize}&categoryId={categoryId}&state={state}", nameof(GetPromosAsync));

        public static Task<GlobalResponse<List<GetPromoResponse>>> GetTrendPromosAsync()
            => GetAsync<List<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/Trend", nameof(GetTrendPromosAsync));

        public static Task<GlobalResponse<List<GetPromoResponse>>> GetPromosByCategoryAsync(int categoryId)
            => GetAsync<List<GetPromoResponse>>($"{BaseConfig.BaseURI}{BaseEndpoint}/Category/{categoryId}", nameof(GetPromosByCategoryAsync));

        public static Task<GlobalResponse<object>> PutPromoVisibilityAsync(PutPromoVisibilityRequest reqModel)
            => SendAsync<object>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}/IsVisible/{reqModel.PromoId}", reqModel, (int)HttpErrorsCodes.Success, nameof(PutPromoVisibilityAsync));

        /// <summary>
        /// Doubles are formatted with the current culture, as in the provider search.
        /// </summary>
        public static Task<GlobalResponse<GetPromoDetailedByIdResponse>> GetDetailedByIdAsync(int id, Guid userId, double longitude, double latitude)
            => GetAsync<GetPromoDetailedByIdResponse>($"{BaseConfig.BaseURI}{BaseEndpoint}/{id}?userId={userId}&longitude={longitude}&latitude={latitude}", nameof(GetDetailedByIdAsync));

        public static Task<GlobalResponse<GetPromoDetailedByIdResponse>> PutPromoAsync(PutPromoRequest reqModel)
            => SendAsync<GetPromoDetailedByIdResponse>(HttpMethod.Put, $"{BaseConfig.BaseURI}{BaseEndpoint}", reqModel, (int)HttpErrorsCodes.Success, nameof(PutPromoAsync));

        #region Requests

        private static async Task<GlobalResponse<T>> GetAsync<T>(string uri, string method)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                // GetStringAsync throws on a non-success HTTP status, so those cases end in the
                // general catch.
                var response = await httpClient.GetStringAsync(uri);

                var result = JsonConvert.DeserializeObject<GlobalResponse<T>>(response);

                if (result != null && result.Status.Code == (int)HttpErrorsCodes.Success)
                    return result;
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(e, typeof(PromoController).Name, $"{method} -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, typeof(PromoController).Name, method);
            }

            return null;
        }

        private static async Task<GlobalResponse<T>> SendAsync<T>(HttpMethod httpMethod, string uri, object reqModel, int successCode, string method)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var res = await httpClient.SendAsync(new HttpRequestMessage(httpMethod, uri) { Content = content });

                if (!res.IsSuccessStatusCode)
                    return null;

                var response = await res.Content.ReadAsStringAsync();

                var result = JsonConvert.DeserializeObject<GlobalResponse<T>>(response);

                if (result != null && result.Status.Code == successCode)
                    return result;
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(e, typeof(PromoController).Name, $"{method} -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, typeof(PromoController).Name, method);
            }

            return null;
        }

        #endregion
    }
}
