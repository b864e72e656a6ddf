/*
 * Loads the home page's startup data with a single GET to the HomePage route and returns it
 * wrapped in the response envelope. The JSON string is read once as a bare Response to inspect
 * Status.Code. It is then deserialized again as GetHomePageInitResponse on Success or as
 * SimpleErrorResponse on 500; any other code, a null parse or an exception yields null.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.InitDTOs;
using Bridario.MobileApp.Client.Core.DTOs.GovernorateDTO;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public  class InitController
    {
        private static string BaseEndpoint { get; set; } = "/api/Init";

        public static async Task<Response> GetHomePageInitAsync()
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var data = await httpClient.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/HomePage");

                // This parse reads only the envelope; the home-page payload fields are not
                // available until the second deserialization.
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
                        var result = JsonConvert.DeserializeObject<GlobalResponse<GetHomePageInitResponse>>(data);

                        return result;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                // Exceptions never reach the caller. Timeouts show the check-speed toast, other
                // failures show a toast only when the message mentions host resolution or a closed
                // socket, and all are tracked under InitController.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(ex, "InitController", "GetHomePageInitAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "InitController", "GetHomePageInitAsync");
            }

            return null;
        }

    }
}
