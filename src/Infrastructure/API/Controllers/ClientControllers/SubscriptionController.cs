/*
 * Handles the subscription flow against the server: listing offers, paying for a subscription, and
 * starting a payment subscription by id. The GET reads the body once as Models.Response and parses
 * it a second time into the type its code selects. The POST and PUT check the HTTP status first,
 * then parse the body straight into their typed GlobalResponse before switching on its embedded
 * code. Every call returns null for an unlisted code, a non-success HTTP status or a caught
 * exception, so callers test for null and cast the result.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Core.DTOs.SubscriptionDTO;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Enums;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    /// <summary>
    /// Has no BaseEndpoint; each action builds its full path from BaseConfig.BaseURI, with offers
    /// under /api/SubscriptionOffer and payments under /api/PaymentSubscription.
    /// </summary>
    public static class SubscriptionController
    {
        #region Controller Actions

        /// <summary>
        /// Resolves to a GlobalResponse holding a List&lt;GetSubscriptionOfferResponse&gt; on 200,
        /// a SimpleErrorResponse on 500, and null otherwise.
        /// </summary>
        public static async Task<Models.Response> GetSubsOffersAsync()
        {
            try
            {
                var client = await Constants.GetHttpAsync();
                var res = await client.GetStringAsync(BaseConfig.BaseURI + "/api/SubscriptionOffer");

                var response = JsonConvert.DeserializeObject<Models.Response>(res);
                if (response != null)
                {
                    switch (response.Status.Code)
                    {
                        case 500:
                            return JsonConvert.DeserializeObject<SimpleErrorResponse>(res);
                        case 200:
                            return JsonConvert.DeserializeObject<GlobalResponse<System.Collections.Generic.List<GetSubscriptionOfferResponse>>>(res);
                    }
                }
            }
            catch (TimeoutException ex)
            {
                // Timeouts for the offer list use the poor_internet_connection_check_speed text,
                // while the payment calls below use the weak-connection text.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(ex, "SubscriptionController", "GetSubsOffersAsync -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "SubscriptionController", "GetSubsOffersAsync");
            }

            return null;
        }

        /// <summary>
        /// Expects 201 in the body for a successful payment; a body reporting 200 matches no case
        /// and yields null.
        /// </summary>
        public static async Task<Models.Response> PaySubsAsync(PaySubsRequest reqModel)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var response = await client.PostAsync(BaseConfig.BaseURI + "/api/PaymentSubscription/Pay", content);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                var res = await response.Content.ReadAsStringAsync();
                // Parsed straight into the typed response so the 201 branch can return it without
                // a second parse; only the 500 branch reads the string again.
                var responseStatus = JsonConvert.DeserializeObject<GlobalResponse<PaySubsResponse>>(res);
                if (responseStatus != null)
                {
                    switch (responseStatus.Status.Code)
                    {
                        case 500:
                            return JsonConvert.DeserializeObject<SimpleErrorResponse>(res);
                        case 201:
                            return responseStatus;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                TrackServices.TrackException(ex, "SubscriptionController", "PaySubsAsync -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "SubscriptionController", "PaySubsAsync");
            }

            return null;
        }

        /// <summary>
        /// Sends reqModel as the body and also puts its PaymentSubsId in the URL, so that field has
        /// to be set before the call.
        /// </summary>
        public static async Task<Models.Response> InitPaymentSubsAsync(InitPaymentSubsRequest reqModel)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var response = await client.PutAsync($"{BaseConfig.BaseURI}/api/PaymentSubscription/Init/{reqModel.PaymentSubsId}", content);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                var res = await response.Content.ReadAsStringAsync();
                var responseStatus = JsonConvert.DeserializeObject<GlobalResponse<InitPaymentSubsResponse>>(res);
                if (responseStatus != null)
                {
                    switch (responseStatus.Status.Code)
                    {
                        case 500:
                            return JsonConvert.DeserializeObject<SimpleErrorResponse>(res);
                        // Success is 200 here, where PaySubsAsync expects 201.
                        case 200:
                            return responseStatus;
                    }
                }
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                // Failures in this method are recorded under the label InitPaymentCoinAsync, the
                // name to search for in tracking.
                TrackServices.TrackException(ex, "SubscriptionController", "InitPaymentCoinAsync -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, "SubscriptionController", "InitPaymentCoinAsync");
            }

            return null;
        }

        #endregion
    }
}
