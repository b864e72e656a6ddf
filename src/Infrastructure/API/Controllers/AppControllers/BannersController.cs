/*
 * Talks to the banner endpoints. One method fetches a page of banners for a type and an optional
 * target; the other sends a statistic increment as JSON. Both catch every exception, show a toast
 * for timeouts and for host-resolution or socket-closed messages, track the exception, and return
 * null. IncrementAsync also checks the HTTP status and then the status code carried inside the
 * JSON body.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers
{
    public static class BannersController
    {
        private static string BaseEndpoint { get; set; } = "/api/Banner";
        /// <summary>
        /// targetTypeId defaults to 0, and that 0 is sent as-is in the query string.
        /// </summary>
        public static async Task<GlobalResponse<IEnumerable<GetAllBannersResponse>>> GetAllBannersByTypeAsync(BannerType type, int pageNumber, int pageSize, int targetTypeId = 0)
        {
            try
            {
                var http = await Constants.GetHttpAsync();
                // Worked example: a type member named T, page 2, size 10 and the default target
                // give
                // .../api/Banner/MobilePerType?type=T&targetTypeId=0&PageNumber=2&PageSize=10;
                // interpolation writes the enum by member name, not by number.
                var response = await http.GetStringAsync($"{BaseConfig.BaseURI + BaseEndpoint}/MobilePerType?type={type}&targetTypeId={targetTypeId}&PageNumber={pageNumber}&PageSize={pageSize}");
                return JsonConvert.DeserializeObject<GlobalResponse<IEnumerable<GetAllBannersResponse>>>(response);
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(ex, "AgentContactServices", "GetAllAgentContactsAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "AgentContactServices", "GetAllAgentContactsAsync");
            }
            return null;
        }
        public static async Task<Response> IncrementAsync(IncrementBannerStatRequest reqModel)
        {
            try
            {
                var http = await Constants.GetHttpAsync();
                var requestData = new StringContent(JsonConvert.SerializeObject(reqModel));
                // StringContent on its own labels the body text/plain, so the content type is
                // replaced with application/json before the PUT.
                requestData.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var httpResponse = await http.PutAsync(BaseConfig.BaseURI + BaseEndpoint + "/Increment", requestData);
                // A non-success HTTP status returns null at once, before the body is read and with
                // no toast or tracking.
                if (!httpResponse.IsSuccessStatusCode)
                {
                    return null;
                }
                var response = await httpResponse.Content.ReadAsStringAsync();
                var result = JsonConvert.DeserializeObject<Response>(response);
                // Status.Code comes from the JSON body, so it is checked separately from the HTTP
                // status above.
                if (result != default)
                {
                    // When the body reports 500, the same text is parsed again as
                    // SimpleErrorResponse; the language requires that type to convert to Response,
                    // so callers get the error details through the same return type.
                    if (result.Status.Code == 500)
                    {
                        return JsonConvert.DeserializeObject<SimpleErrorResponse>(response);
                    }
                    else if (result.Status.Code == 200)
                    {
                        return result;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(ex, "AgentContactServices", "GetAllAgentContactsAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "AgentContactServices", "GetAllAgentContactsAsync");
            }
            // Reached for a null parsed body, for a body status other than 200 or 500 (201, for
            // example), or after a caught exception.
            return null;
        }
    }
}
