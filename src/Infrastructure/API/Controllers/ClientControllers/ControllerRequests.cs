using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    /// <summary>
    /// The requests of the user and promo controllers: the envelope is read for its status, toasts
    /// are shown on a weak connection and failures are tracked under the calling controller's name.
    /// </summary>
    internal static class ControllerRequests
    {
        /// <summary>
        /// GET: the body is read as Read does, with 200 as the success code.
        /// </summary>
        internal static async Task<Response> GetAsync<T>(string uri, string method, string controller)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                // GetStringAsync throws on a non-success HTTP status, so those cases end in the
                // general catch.
                var response = await httpClient.GetStringAsync(uri);

                return Read<T>(response, (int)HttpErrorsCodes.Success);
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(e, controller, $"{method} -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, controller, method);
            }

            return null;
        }

        /// <summary>
        /// POST, PUT or DELETE with an optional JSON body. A non-success HTTP status gives null
        /// without reading the body; otherwise the body is read as Read does.
        /// </summary>
        internal static async Task<Response> SendAsync<T>(HttpMethod httpMethod, string uri, object reqModel, int successCode, string method, string controller, int otherSuccessCode = 0)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var request = new HttpRequestMessage(httpMethod, uri);
                if (reqModel != null)
                {
                    // Newtonsoft defaults: property names go out exactly as declared on the model.
                    request.Content = new StringContent(JsonConvert.SerializeObject(reqModel));
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                }

                var res = await httpClient.SendAsync(request);

                if (!res.IsSuccessStatusCode)
                    return null;

                var response = await res.Content.ReadAsStringAsync();

                return Read<T>(response, successCode, otherSuccessCode);
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(e, controller, $"{method} -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, controller, method);
            }

            return null;
        }

        /// <summary>
        /// The body is read as a bare Response for its status, then again as the type that status
        /// calls for: 500 gives a SimpleErrorResponse, the success code (or the other accepted one)
        /// the GlobalResponse of T, anything else null.
        /// </summary>
        private static Response Read<T>(string response, int successCode, int otherSuccessCode = 0)
        {
            var result = JsonConvert.DeserializeObject<Response>(response);

            if (result != null)
            {
                if (result.Status.Code == 500)
                {
                    return JsonConvert.DeserializeObject<SimpleErrorResponse>(response);
                }
                else if (result.Status.Code == successCode || (otherSuccessCode != 0 && result.Status.Code == otherSuccessCode))
                {
                    return JsonConvert.DeserializeObject<GlobalResponse<T>>(response);
                }
            }

            return null;
        }
    }
}
