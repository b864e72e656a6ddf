/*
 * Wraps several server calls for the client's wallet: transaction history, coin pack offers, coin
 * payment and its initialisation, and transaction-type lookup. Each method gets an HttpClient from
 * Constants.GetHttpAsync, joins BaseConfig.BaseURI with its own path, and turns the JSON body into
 * a typed envelope chosen by the body's Status.Code. No exception leaves these methods. Timeouts
 * always show a localised toast. Other errors show one only for host or socket failures. Every
 * error is tracked, and the method then returns null. Callers must handle null and tell a
 * SimpleErrorResponse from a GlobalResponse<T> by its runtime type.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Bridario.MobileApp.Client.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public static class WalletController
    {
        /// <summary>
        /// Only GetWalletTransactionsAsync builds its URL from this path. The other methods write
        /// their own paths out in full.
        /// </summary>
        private static string BaseEndpoint { get; set; } = "/api/Wallet";

        /// <summary>
        /// With pageNumber 2 and pageSize 20, the request goes to
        /// "{BaseURI}/api/Wallet/Transactions/{id}?PageNumber=2&amp;PageSize=20". The values are
        /// sent unchecked, so the server alone decides what zero or negative pages mean.
        /// </summary>
        public static async Task<Response> GetWalletTransactionsAsync(Guid id, int pageNumber, int pageSize)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var response = await httpClient.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/Transactions/{id}?PageNumber={pageNumber}&PageSize={pageSize}");

                // The body is parsed twice: first as the base Response to read only the status,
                // then again as the concrete type that status selects.
                var result = JsonConvert.DeserializeObject<Response>(response);

                if (result != null)
                {
                    // A body status of 500 yields a SimpleErrorResponse. Any code other than 500
                    // or 200 falls through to the final null, as does a body that parses to null.
                    if (result.Status.Code == 500)
                    {
                        return JsonConvert.DeserializeObject<SimpleErrorResponse>(response);
                    }
                    else if (result.Status.Code == 200)
                    {
                        return JsonConvert.DeserializeObject<GlobalResponse<PagedResponse<GetWalletTransactionsResponse>>>(response);
                    }
                }
            }
            catch (TimeoutException e)
            {
                // A timeout always shows the slow-connection toast. The tracked label gets a "->
                // timeout" suffix so these can be told apart from other failures.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(e, typeof(WalletController).Name, $"{nameof(GetWalletTransactionsAsync)} -> timeout");
            }
            catch (Exception e)
            {
                // The toast appears only when the exception text contains these host or socket
                // phrases. Any other exception is tracked without telling the user.
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, typeof(WalletController).Name, nameof(GetWalletTransactionsAsync));
            }

            // Null here covers three cases: a caught exception, a null parse and an unexpected
            // status code.
            return null;
        }

        /// <summary>
        /// Takes no parameters. It reads "{BaseURI}/api/CoinPackOffer", and a 200 status yields the
        /// offers as a list.
        /// </summary>
        public static async Task<Response> GetCoinPackOffersAsync()
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var response = await httpClient.GetStringAsync($"{BaseConfig.BaseURI}/api/CoinPackOffer");

                var result = JsonConvert.DeserializeObject<Response>(response);

                if (result != null)
                {
                    if (result.Status.Code == 500)
                    {
                        return JsonConvert.DeserializeObject<SimpleErrorResponse>(response);
                    }
                    else if (result.Status.Code == 200)
                    {
                        return JsonConvert.DeserializeObject<GlobalResponse<List<GetCoinPackOfferResponse>>>(response);
                    }
                }
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(e, typeof(WalletController).Name, $"{nameof(GetCoinPackOffersAsync)} -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, typeof(WalletController).Name, nameof(GetCoinPackOffersAsync));
            }

            return null;
        }

        /// <summary>
        /// Posts the request model as JSON to "/api/PaymentCoin/Pay". Unlike the GET methods, it
        /// counts a body status of 201 as success.
        /// </summary>
        public static async Task<Response> PayCoinAsync(PayCoinRequest reqModel)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                // StringContent would otherwise default to text/plain, so the JSON media type is
                // set here.
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                var request = await httpClient.PostAsync($"{BaseConfig.BaseURI}/api/PaymentCoin/Pay", content);

                // An HTTP error status returns null at once, without a toast or tracking. The
                // body's 500 branch is therefore reached only when the HTTP status itself is a
                // success.
                if (!request.IsSuccessStatusCode)
                    return null;

                var response = await request.Content.ReadAsStringAsync();

                // The body is parsed once, straight into the typed envelope. On 201 that same
                // object is returned, so no second parse is needed.
                var result = JsonConvert.DeserializeObject<GlobalResponse<PayCoinResponse>>(response);

                if (result != null)
                {
                    if (result.Status.Code == 500)
                    {
                        return JsonConvert.DeserializeObject<SimpleErrorResponse>(response);
                    }
                    else if (result.Status.Code == 201)
                    {
                        return result;
                    }
                }
            }
            catch (TimeoutException e)
            {
                // Unlike the GET methods above, the payment methods show the weak-connection
                // message on timeout as well.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(e, typeof(WalletController).Name, $"{nameof(PayCoinAsync)} -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, typeof(WalletController).Name, nameof(PayCoinAsync));
            }

            return null;
        }

        /// <summary>
        /// Sends a PUT to "/api/PaymentCoin/Init/{PaymentCoinId}". The id travels both in the path
        /// and inside the serialised body. Success is a body status of 200.
        /// </summary>
        public static async Task<Response> InitPaymentCoinAsync(InitPaymentCoinRequest reqModel)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var content = new StringContent(JsonConvert.SerializeObject(reqModel));
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                var request = await httpClient.PutAsync($"{BaseConfig.BaseURI}/api/PaymentCoin/Init/{reqModel.PaymentCoinId}", content);

                // Same early exit as PayCoinAsync: a non-success HTTP status gives null without
                // any user feedback.
                if (!request.IsSuccessStatusCode)
                    return null;

                var response = await request.Content.ReadAsStringAsync();

                var result = JsonConvert.DeserializeObject<GlobalResponse<InitPaymentCoinResponse>>(response);

                if (result != null)
                {
                    if (result.Status.Code == 500)
                    {
                        return JsonConvert.DeserializeObject<SimpleErrorResponse>(response);
                    }
                    else if (result.Status.Code == 200)
                    {
                        return result;
                    }
                }
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(e, typeof(WalletController).Name, $"{nameof(InitPaymentCoinAsync)} -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, typeof(WalletController).Name, nameof(InitPaymentCoinAsync));
            }

            return null;
        }

        /// <summary>
        /// The enum is interpolated into the URL through its ToString. A defined member therefore
        /// appears by name, as in "/api/TransactionType/Type/Member", while an undefined numeric
        /// value appears as digits.
        /// </summary>
        public static async Task<Response> GetByTransactionTypeAsync(TransactionTypeEnum transactionType)
        {
            try
            {
                var httpClient = await Constants.GetHttpAsync();

                var response = await httpClient.GetStringAsync($"{BaseConfig.BaseURI}/api/TransactionType/Type/{transactionType}");

                var result = JsonConvert.DeserializeObject<Response>(response);

                if (result != null)
                {
                    if (result.Status.Code == 500)
                    {
                        return JsonConvert.DeserializeObject<SimpleErrorResponse>(response);
                    }
                    else if (result.Status.Code == 200)
                    {
                        // A 200 status yields a single transaction-type record, not a list.
                        return JsonConvert.DeserializeObject<GlobalResponse<GetTransactionTypeByIdResponse>>(response);
                    }
                }
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(e, typeof(WalletController).Name, $"{nameof(GetByTransactionTypeAsync)} -> timeout");
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(e, typeof(WalletController).Name, nameof(GetByTransactionTypeAsync));
            }

            return null;
        }
    }
}
