/*
 * Sends one POST that unlocks a client demand, serializing the request model as JSON to the
 * UnlockClientDemand action under the pay-coin route. The reply must pass the HTTP success check
 * before its body is parsed. The status code inside the body then picks the result: the parsed
 * Models.Response for 200, a SimpleErrorResponse for 500, or null. Exceptions are tracked, and
 * timeouts or host and socket messages also raise a warning toast before null is returned.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ServicePayCoinDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public static class ServicePayCoinController
    {
        #region Endpoints [BaseEndPoint]

        private static string BaseEndpoint { get; set; } = "/api/ServicePayCoin";

        #endregion

        #region Controller Actions

        /// <summary>
        /// Success returns only the base Models.Response, so callers get the status but no typed
        /// payload.
        /// </summary>
        public static async Task<Models.Response> UnlockClientDemandAsync(UnlockClientDemandRequest reqModel)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var response = await client.PostAsync(BaseConfig.BaseURI + BaseEndpoint + "/UnlockClientDemand", content);
                // A non-success HTTP reply returns null at once, without reading the body, showing
                // a toast or tracking anything.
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
                        case 200:
                            return responseStatus;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                TrackServices.TrackException(ex, "ServicePayCoinController", "UnlockClientDemandAsync -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "ServicePayCoinController", "UnlockClientDemandAsync");
            }

            return null;
        }

        #endregion
    }
}
