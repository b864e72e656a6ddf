/*
 * Fetches the full governorate list from the All route in one unpaged GET and returns it inside
 * the response envelope, or null on any failure. The body is parsed first as a plain Response to
 * read Status.Code. It is then parsed again as a list of governorate responses when that code is
 * Success, or as SimpleErrorResponse when it is 500; other codes return null.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.GovernorateDTO;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public static class GovernorateController
    {
        private static string BaseEndpoint { get; set; } = "/api/Governorate";

        public static async Task<Response> GetGovernoratesAsync()
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                // A non-success HTTP status makes GetStringAsync throw, so the failure reaches the
                // general catch, is tracked, and ends in null.
                var data = await httpClient.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/All");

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
                        var result = JsonConvert.DeserializeObject<GlobalResponse<List<GetGovernoratesResponse>>>(data);

                        return result;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                // Timeouts show the check-speed warning. Other exceptions show a toast only for
                // host or socket messages, and both paths are tracked before the method returns
                // null.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(ex, "GovernorateController", "GetGovernoratesAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "GovernorateController", "GetGovernoratesAsync");
            }

            return null;
        }

    }
}
