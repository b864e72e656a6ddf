/*
 * Reads the current app documents from /api/AppDocs/GetCurrentDocument and returns them as a paged
 * list inside the GlobalResponse wrapper. Exceptions are not rethrown: a timeout or a
 * host-resolution or socket-closed message shows a toast, every exception is tracked, and the
 * method then returns null.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppDocDTOs;
using Bridario.MobileApp.Client.Core.DTOs.GovernorateDTO;
using Bridario.MobileApp.Client.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers
{
    public static class DocController
    {
        private static string BaseEndpoint { get; set; } = "/api/AppDocs";
        public static async Task<GlobalResponse<PagedResponse<GetAppDocsResponse>>> GetAllDocumentsAsync()
        {
            try
            {
                var http = await Constants.GetHttpAsync();
                // The endpoint name is singular, yet the reply is parsed as a PagedResponse of
                // GetAppDocsResponse; any exception from the request or the parse lands in the
                // catches below.
                var response = await http.GetStringAsync(BaseConfig.BaseURI + BaseEndpoint + $"/GetCurrentDocument");
                return JsonConvert.DeserializeObject<GlobalResponse<PagedResponse<GetAppDocsResponse>>>(response);
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(ex, "DocController", "GetAllDocumentsAsync -> timeout");
            }
            catch (Exception ex)
            {
                // Only these two message fragments show a toast; other errors are tracked without
                // telling the user.
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "DocController", "GetAllDocumentsAsync");
            }
            // Callers get null after any caught exception and must check for it before reading the
            // wrapper.
            return null;
        }
    }
}
