/*
 * Fetches the general configuration for one operating-system type and returns the banners state
 * and app update status inside a GlobalResponse. It handles errors the same way as the other
 * controllers here: a toast for timeouts, a toast for host-resolution or socket-closed messages,
 * tracking of every exception, and then null.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppUpdateDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers
{
    public static class GeneralSettingsController
    {
        private static string BaseEndpoint { get; set; } = "/api/GeneralConfig";
        /// <summary>
        /// os is sent by enum member name, so for a member named X the URL ends with
        /// /api/GeneralConfig/Get?os=X.
        /// </summary>
        public static async Task<GlobalResponse<GetGeneraleConfigResponse>> GetSettingsAsync(UpdateOsType os)
        {
            try
            {
                var http = await Constants.GetHttpAsync();
                // No separator is added between the parts, so BaseEndpoint has to keep its leading
                // slash for the path to join correctly.
                var response = await http.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/Get?os={os}");
                return JsonConvert.DeserializeObject<GlobalResponse<GetGeneraleConfigResponse>>(response);
            }
            catch (TimeoutException ex)
            {
                // This clause must come before the general Exception clause, which C# requires for
                // catch order; it shows the slow-connection message instead of the weak-connection
                // one.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(ex, "GeneralConfigController", "GetAllAgentContactsAsync -> timeout");
            }
            catch (Exception ex)
            {
                // Only messages containing these two fragments produce a toast; every other
                // exception is only tracked.
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "GeneralConfigController", "GetAllAgentContactsAsync");
            }
            // A null result means the request or the parse threw; on success the parsed wrapper is
            // returned unchanged.
            return null;
        }
    }
}
