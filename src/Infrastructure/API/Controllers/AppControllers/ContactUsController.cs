/*
 * Posts a contact-us form as JSON. It returns the parsed Response when the body reports 201, an
 * error object when the body reports 500, and null otherwise. It reads the body whatever the HTTP
 * status. Exceptions are caught, shown as a toast for timeouts or the two connection messages,
 * tracked, and turned into null.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.ContactUsDTOs;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers
{
    public class ContactUsController
    {
        private static string BaseEndpoint { get; set; } = "/api/ContactUs";
        public static async Task<Response> PostContactUsAsync(PostContactUsRequest reqModel)
        {
            try
            {
                var http = await Constants.GetHttpAsync();
                var requestData = new StringContent(JsonConvert.SerializeObject(reqModel));
                requestData.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var httpResponse = await http.PostAsync(BaseConfig.BaseURI + BaseEndpoint + $"/post", requestData);
                // The HTTP status is not examined, so the result depends only on the Status.Code
                // parsed from the body.
                var response = await httpResponse.Content.ReadAsStringAsync();
                var result = JsonConvert.DeserializeObject<Response>(response);
                if (result != default)
                {
                    if (result.Status.Code == 500)
                    {
                        // For the 500 case the same body is parsed again as SimpleErrorResponse,
                        // which must convert to Response for this return to compile.
                        return JsonConvert.DeserializeObject<SimpleErrorResponse>(response);
                    }
                    else if (result.Status.Code == 201)
                    {
                        return result;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                // A timeout here shows the weak-connection message, the same one the general catch
                // uses for the connection fragments.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                TrackServices.TrackException(ex, "ServiceCategoryController", "GetProviderProfileAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "ContactUsController", "PostContactUsAsync");
            }
            // Reached for a null parsed body, for any body status other than 201 or 500, or after
            // a caught exception.
            return null;
        }
    }
}
