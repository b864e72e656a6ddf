/*
 * Calls the category endpoints: one GET that returns the category list and one POST that sends a
 * batch of daily click items. The GET returns whatever deserializes into
 * GlobalResponse<List<ServiceCategory>> without checking the status code inside the body. The POST
 * first requires a success HTTP status and then switches on the body's code. Both return null on
 * failure, after showing a toast for timeouts or host and socket errors and reporting the
 * exception to TrackServices.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.ServiceCategoryDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public static class ServiceCategoryController
    {
        #region Endpoints [BaseEndPoint]

        /// <summary>
        /// Used only by GetServiceCategoriesAsync; the click POST builds its own
        /// /api/ServiceCategory path.
        /// </summary>
        private static string BaseEndpoint { get; set; } = "/api/Category";

        #endregion

        #region Controller Actions

        /// <summary>
        /// The typed result is returned as parsed, so a body reporting an error code still arrives
        /// as a GlobalResponse whose Status the caller must inspect.
        /// </summary>
        public static async Task<GlobalResponse<System.Collections.Generic.List<ServiceCategory>>> GetServiceCategoriesAsync()
        {
            try
            {
                var client = await Constants.GetHttpAsync();
                var res = await client.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/Categories");

                return JsonConvert.DeserializeObject<GlobalResponse<System.Collections.Generic.List<ServiceCategory>>>(res);
            }
            catch (TimeoutException ex)
            {
                // Timeouts here use the poor_internet_connection_check_speed text; the host and
                // socket errors below use the weak-connection text.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                // Timeouts from this method are recorded under the label "GetProviderProfileAsync
                // -> timeout", which is the string to search for in tracking.
                TrackServices.TrackException(ex, "ServiceCategoryController", "GetProviderProfileAsync -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "ServiceCategoryController", "GetServiceCategoriesAsync");
            }

            return null;
        }

        /// <summary>
        /// The whole list is sent as one JSON array, and an empty list is still posted. Resolves to
        /// the plain Models.Response on 201, with no payload, a SimpleErrorResponse on 500, and
        /// null otherwise.
        /// </summary>
        public static async Task<Models.Response> PostCategoryDailyClickAsync(System.Collections.Generic.List<PostCategoryDailyClicksItemResponse> reqModel)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                // Replaces the text/plain content type that StringContent sets by default, so the
                // server reads the body as JSON.
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var response = await client.PostAsync(BaseConfig.BaseURI + "/api/ServiceCategory/DailyClick", content);
                // A non-success HTTP status returns null before the body is read, so the 500 case
                // below fires only when a successful reply reports the error inside its body.
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                var res = await response.Content.ReadAsStringAsync();
                var responseStatus = JsonConvert.DeserializeObject<Models.Response>(res);
                if (responseStatus != null)
                {
                    switch (responseStatus.Status.Code)
                    {
                        case 500:
                            return JsonConvert.DeserializeObject<SimpleErrorResponse>(res);
                        // Creation is signalled by 201 here; a body reporting 200 matches no case
                        // and yields null.
                        case 201:
                            return responseStatus;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(ex, "ServiceCategoryController", "PostCategoryDailyClickAsync -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "ServiceCategoryController", "PostCategoryDailyClickAsync");
            }

            return null;
        }

        #endregion
    }
}
