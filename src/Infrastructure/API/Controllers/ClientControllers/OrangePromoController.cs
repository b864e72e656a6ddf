/*
 * Checks a promo code with the server by PUTting the request model as JSON to the Verify route. A
 * non-success HTTP status returns null directly. Otherwise the body is read as a Response for its
 * Status.Code, then parsed again as SimpleErrorResponse on 500 or as the typed verification result
 * on Success, or returned as the bare envelope for any other code. Exceptions are tracked, a
 * try-again toast is shown for timeouts and host or socket failures, and the method ends in null.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.OrangePromoDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public static class OrangePromoController
    {
        private static string BaseEndpoint { get; set; } = "/api/OrangePromo";

        public static async Task<Response> VerifyOrangePromoCodeAsync(VerifyOrangePromoCodeRequest reqModel)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();
                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                // StringContent defaults to text/plain, so this header lets the server bind the
                // body as JSON.
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var res = await httpClient.PutAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/Verify", content);

                // PutAsync, unlike GetStringAsync, does not throw on error statuses, so this check
                // is what returns null before an error body would be parsed.
                if (!res.IsSuccessStatusCode)
                {
                    return null;
                }

                var data = await res.Content.ReadAsStringAsync();

                var dataResult = JsonConvert.DeserializeObject<Response>(data);

                if (dataResult is not null)
                {
                    if (dataResult.Status.Code == 500)
                    {
                        var errorResult = JsonConvert.DeserializeObject<SimpleErrorResponse>(data);

                        return errorResult;
                    }

                    if (dataResult.Status.Code == (int)HttpErrorsCodes.Success)
                    {
                        var result = JsonConvert.DeserializeObject<GlobalResponse<VerifyOrangePromoCodeResponse>>(data);

                        return result;
                    }

                    // Codes other than 500 or Success still reach the caller as the bare envelope,
                    // so its Status can be read even when verification did not succeed.
                    return dataResult;

                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, "OrangePromoController", "VerifyOrangePromoCodeAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "OrangePromoController", "VerifyOrangePromoCodeAsync");
            }

            return null;
        }
    }
}
