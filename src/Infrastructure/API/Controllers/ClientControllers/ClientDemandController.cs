/*
 * Wraps the backend's client-demand endpoints: creating a demand, fetching one by id, paging the
 * home feed and a creator's own demands, and changing a demand's visibility. Each method gets a
 * client from Constants.GetHttpAsync and calls a URL built from BaseConfig.BaseURI plus
 * BaseEndpoint. It then parses the JSON body twice: first as a plain Response to read Status.Code,
 * then again as whatever typed payload that code selects. Failures never reach the caller. Any
 * caught exception is tracked, a warning toast is shown for timeouts and host or socket errors,
 * and the method returns null.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Bridario.MobileApp.Client.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public class ClientDemandController
    {

        /// <summary>
        /// Route prefix that every method below appends to BaseConfig.BaseURI; sub-routes such as
        /// /home or /ByCreator/{id} follow it.
        /// </summary>
        private static string BaseEndpoint { get; set; } = "/api/ClientDemand";

        /// <summary>
        /// POSTs reqModel as JSON to the bare route and returns the server's envelope. Null means
        /// the HTTP status was not a success, the body parsed to null, or an exception was caught.
        /// </summary>
        public static async Task<Response> PostClientDemandAsync(PostClientDemandRequest reqModel)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();
                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                // StringContent defaults to a text/plain content type, so the header is replaced
                // to make the server bind the body as JSON.
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var res = await httpClient.PostAsync($"{BaseConfig.BaseURI}{BaseEndpoint}", content);

                // A non-success HTTP status returns null at once, with no toast and no tracking,
                // so the caller sees the same null as for a caught exception.
                if (!res.IsSuccessStatusCode)
                {
                    return null;
                }

                var data = await res.Content.ReadAsStringAsync();

                // This first pass reads only the shared envelope, so that Status.Code can decide
                // which concrete type the same string is parsed into next.
                var dataResult = JsonConvert.DeserializeObject<Response>(data);

                if (dataResult is not null)
                {
                    // A 500 code inside the body, even after a successful HTTP status, is parsed
                    // again as SimpleErrorResponse and reaches callers through the Response return
                    // type.
                    if (dataResult.Status.Code == 500)
                    {
                        var errorResult = JsonConvert.DeserializeObject<SimpleErrorResponse>(data);

                        return errorResult;
                    }

                    // Only a Created code yields the demand details; the check compares against
                    // the enum value cast to int.
                    if (dataResult.Status.Code == (int)HttpErrorsCodes.Created)
                    {
                        var result = JsonConvert.DeserializeObject<GlobalResponse<GetClientDemandDetailedResponse>>(data);

                        return result;
                    }

                    // Any other body code is handed back as the bare envelope, unlike the GET
                    // methods below, which return null for codes they do not match.
                    return dataResult;
                }
            }
            catch (TimeoutException ex)
            {
                // A timeout shows a retry toast before it is tracked; the method then falls
                // through to the final return null.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, "ClientDemandController", "PostClientDemandAsync -> timeout");
            }
            catch (Exception ex)
            {
                // Other exceptions show the toast only when the message text mentions host
                // resolution or a closed socket. Every exception is still tracked, and the method
                // returns null.
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "ClientDemandController", "PostClientDemandAsync");
            }

            return null;
        }

        /// <summary>
        /// Fetches one demand by id. GetStringAsync throws on a non-success HTTP status, so such
        /// responses land in the general catch and are tracked rather than returned.
        /// </summary>
        public static async Task<Response> GetClientDemandByIdAsync(int id)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var data = await httpClient.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/{id}");

                var dataResult = JsonConvert.DeserializeObject<Response>(data);

                if (dataResult is not null)
                {
                    if (dataResult.Status.Code == 500)
                    {
                        var errorResult = JsonConvert.DeserializeObject<SimpleErrorResponse>(data);

                        return errorResult;
                    }

                    // Only a Success code produces the typed detail; any code other than 500 or
                    // Success falls through to return null.
                    if (dataResult.Status.Code == (int)HttpErrorsCodes.Success)
                    {
                        var result = JsonConvert.DeserializeObject<GlobalResponse<GetClientDemandDetailedResponse>>(data);

                        return result;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                // GET timeouts use a check-speed message key, while the POST and PUT timeouts ask
                // the user to try again.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(ex, "ClientDemandController", "GetClientDemandByIdAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "ClientDemandController", "GetClientDemandByIdAsync");
            }

            return null;
        }

        /// <summary>
        /// Builds a query string from the category ids plus the user and paging values, and returns
        /// one page of demands for the home feed.
        /// </summary>
        public static async Task<Response> GetHomeDemandsAsync(IEnumerable<int> categoriesIds, Guid userId, int pageNumber, int pageSize)
        {
            try
            {
                var uri = "";

                // Each id adds a repeated categoriesIds key with a trailing ampersand, so ids 3
                // and 7 give "categoriesIds=3&categoriesIds=7&", and userId follows directly. With
                // no ids the string stays empty and the query begins at userId.
                categoriesIds.ForEach(id =>
                {
                    uri += $"categoriesIds={id}&";
                });

                var httpClient = await Constants.GetHttpAsync();

                // The slash before the question mark makes the path /home/?...; the Guid is
                // written in its default hyphenated form.
                var data = await httpClient.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/home/?{uri}userId={userId}&PageNumber={pageNumber}&PageSize={pageSize}");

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
                        // Page results are parsed as a PagedResponse of demand details wrapped in
                        // the envelope.
                        var result = JsonConvert.DeserializeObject<GlobalResponse<PagedResponse<GetClientDemandDetailedResponse>>>(data);

                        return result;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(ex, "ClientDemandController", "GetHomeDemandsAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "ClientDemandController", "GetHomeDemandsAsync");
            }

            return null;
        }

        /// <summary>
        /// Pages through one creator's demands. The creator Guid is a path segment and paging goes
        /// in the query string, so pageNumber 2 with pageSize 10 gives
        /// ?PageNumber=2&amp;PageSize=10.
        /// </summary>
        public static async Task<Response> GetClientDemandByCreatorIdAsync(Guid id, int pageNumber, int pageSize)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var data = await httpClient.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/ByCreator/{id}?PageNumber={pageNumber}&PageSize={pageSize}");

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
                        var result = JsonConvert.DeserializeObject<GlobalResponse<PagedResponse<GetClientDemandDetailedResponse>>>(data);

                        return result;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(ex, "ClientDemandController", "GetClientDemandByCreatorIdAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "ClientDemandController", "GetClientDemandByCreatorIdAsync");
            }

            return null;
        }

        /// <summary>
        /// PUTs the visibility request to /IsVisible/{ClientDemandId}, so the demand id appears
        /// both in the path and in the serialized body.
        /// </summary>
        public static async Task<Response> PutClientDemandVisibilityAsync(PutClientDemandVisibilityRequest reqModel)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();
                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var res = await httpClient.PutAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/IsVisible/{reqModel.ClientDemandId}", content);

                // As in the POST, a non-success status returns null without a toast or tracking.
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

                    // A Success body is parsed again with PutPromoResponse as the payload type;
                    // codes other than 500 or Success return null.
                    if (dataResult.Status.Code == (int)HttpErrorsCodes.Success)
                    {
                        var result = JsonConvert.DeserializeObject<GlobalResponse<PutPromoResponse>>(data);

                        return result;
                    }
                }

            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, "ClientDemandController", "PutClientDemandVisibilityAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }
                TrackServices.TrackException(ex, "ClientDemandController", "PutClientDemandVisibilityAsync");
            }

            return null;
        }
    }
}
