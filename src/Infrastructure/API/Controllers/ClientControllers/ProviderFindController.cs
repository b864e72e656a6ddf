/*
 * Wraps three GET requests that look up providers under one route: a profile by id, a keyword
 * search and a category search, the two searches carrying a longitude and latitude. Each method
 * gets a client from Constants.GetHttpAsync, reads the reply as a string, and parses it once as
 * Models.Response to read the status code held inside the JSON. It then parses the same string
 * again into the type that code selects. Anything else ends in null: an unparsed body, an
 * unhandled code or a caught exception. Callers must therefore test for null and then cast to see
 * which result type came back.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public static class ProviderFindController
    {
        #region Endpoints [BaseEndPoint]

        /// <summary>
        /// Route prefix placed after BaseConfig.BaseURI in every URL below, giving for example
        /// .../api/FindProvider/Profile/{providerId}.
        /// </summary>
        private static string BaseEndpoint { get; set; } = "/api/FindProvider";

        #endregion

        #region Controller Actions

        /// <summary>
        /// Resolves to a GlobalResponse&lt;ProviderProfileResponse&gt; when the body's code is 200,
        /// a SimpleErrorResponse when it is 500, and null otherwise; both are typed as
        /// Models.Response, so the caller casts.
        /// </summary>
        public static async Task<Models.Response> GetProviderProfileAsync(Guid providerId, Guid userId)
        {
            try
            {
                var client = await Constants.GetHttpAsync();
                // GetStringAsync throws on a non-success HTTP status, so such replies reach the
                // general catch instead of being parsed; providerId goes in the path and userId in
                // the query.
                var res = await client.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/Profile/{providerId}?userId={userId}");

                var response = JsonConvert.DeserializeObject<Models.Response>(res);
                if (response != null)
                {
                    // The code switched on comes from the JSON body, not the HTTP status line; a
                    // body carrying 404, for example, matches no case and the method returns null.
                    switch (response.Status.Code)
                    {
                        case 500:
                            return JsonConvert.DeserializeObject<SimpleErrorResponse>(res);
                        case 200:
                            return JsonConvert.DeserializeObject<GlobalResponse<ProviderProfileResponse>>(res);
                    }
                }
            }
            catch (TimeoutException ex)
            {
                // A timeout always shows the weak-connection toast and is tagged "-> timeout" in
                // tracking, which keeps it apart from other failures.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                TrackServices.TrackException(ex, "ProviderFindController", "GetProviderProfileAsync -> timeout");
            }
            catch (Exception e)
            {
                // Other exceptions show a toast only when the message contains one of these two
                // host or socket phrases; any other error is tracked without telling the user.
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "ProviderFindController", "GetProviderProfileAsync");
            }

            return null;
        }

        /// <summary>
        /// Resolves to a GlobalResponse wrapping a List&lt;ProviderItemResponse&gt; on 200, a
        /// SimpleErrorResponse on 500, and null otherwise.
        /// </summary>
        public static async Task<Models.Response> FindProvidersByKeywordAsync(string keyword, double longitude, double latitude)
        {
            try
            {
                var client = await Constants.GetHttpAsync();
                // Sets this client's timeout to 300 seconds before the keyword search; the other
                // two methods keep whatever timeout GetHttpAsync supplied.
                client.Timeout = TimeSpan.FromSeconds(300);
                // Doubles are formatted with the invariant culture, so 12.5 stays "12.5" in the
                // query string whatever the device locale.
                var res = await client.GetStringAsync(FormattableString.Invariant($"{BaseConfig.BaseURI}{BaseEndpoint}/FindProviderByKeyword/{keyword}?longitude={longitude}&latitude={latitude}"));

                var response = JsonConvert.DeserializeObject<Models.Response>(res);
                if (response != null)
                {
                    switch (response.Status.Code)
                    {
                        case 500:
                            return JsonConvert.DeserializeObject<SimpleErrorResponse>(res);
                        case 200:
                            return JsonConvert.DeserializeObject<GlobalResponse<System.Collections.Generic.List<ProviderItemResponse>>>(res);
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                TrackServices.TrackException(ex, "ProviderFindController", "FindProvidersByKeywordAsync -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "ProviderFindController", "FindProvidersByKeywordAsync");
            }

            return null;
        }

        /// <summary>
        /// Same flow as the keyword search, with catId in the path, but a 200 body is parsed as a
        /// single GlobalResponse&lt;GerProvidersResponse&gt; rather than a list.
        /// </summary>
        public static async Task<Models.Response> FindProvidersPerCategoryAsync(int catId, double longitude, double latitude)
        {
            try
            {
                var client = await Constants.GetHttpAsync();
                var res = await client.GetStringAsync(FormattableString.Invariant($"{BaseConfig.BaseURI}{BaseEndpoint}/FindProviderByCategory/{catId}?longitude={longitude}&latitude={latitude}"));

                var response = JsonConvert.DeserializeObject<Models.Response>(res);
                if (response != null)
                {
                    switch (response.Status.Code)
                    {
                        case 500:
                            return JsonConvert.DeserializeObject<SimpleErrorResponse>(res);
                        case 200:
                            return JsonConvert.DeserializeObject<GlobalResponse<GerProvidersResponse>>(res);
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                TrackServices.TrackException(ex, "ProviderFindController", "FindProvidersPerCategoryAsync -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "ProviderFindController", "FindProvidersPerCategoryAsync");
            }

            return null;
        }

        #endregion
    }
}
