/*
 * Fetches every sales agent contact and returns the list inside a GlobalResponse, or null when the
 * call fails. Exceptions never reach the caller: a timeout shows a slow-connection toast, messages
 * about host resolution or closed sockets show a weak-connection toast, and every exception is
 * tracked through TrackServices.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.SalesAgentDTOs;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers
{
    public static class AgentContactController
    {
        private static string BaseEndpoint { get; set; } = "/api/SalesAgentContact"; 
        public static async Task<GlobalResponse<IEnumerable<GetSalesAgentContactResponse>>> GetAllAgentContactsAsync()
        {
            try
            {
                var http = await Constants.GetHttpAsync();
                // The URL is BaseURI plus /api/SalesAgentContact/GetAll; the whole body is read as
                // a string and then parsed in one step.
                var response = await http.GetStringAsync(BaseConfig.BaseURI + BaseEndpoint + $"/GetAll");
                return JsonConvert.DeserializeObject<GlobalResponse<IEnumerable<GetSalesAgentContactResponse>>>(response);
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(ex, "AgentContactController", "GetAllAgentContactsAsync -> timeout");
            }
            catch (Exception ex)
            {
                // Only these two message fragments raise a toast; any other error is tracked
                // without telling the user.
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "AgentContactController", "GetAllAgentContactsAsync");
            }
            // Reached only after a caught exception, so callers have to treat null as failure.
            return null;
        }
    }
}
