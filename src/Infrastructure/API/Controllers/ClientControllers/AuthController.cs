/*
 * Wraps the server's authentication endpoints under /api/Auth, covering one-time codes for sign-in
 * and phone-number change, sign-in, log-out and token renewal. Each method gets an HttpClient from
 * Constants.GetHttpAsync, and every method except LogOutAsync adds an endpoint-specific header
 * value from HeaderConfig before sending a GET or a JSON POST. The body is first parsed as the
 * base Response to read Status.Code, then parsed again as SimpleErrorResponse or as a typed
 * GlobalResponse. Any exception is caught, shown as a localized toast when it looks like a
 * connectivity problem, and reported to TrackServices, so callers get null instead of an exception
 * and must check for it.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignIn;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth.SignIn;
using Bridario.MobileApp.Client.Core.Models;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers
{
    public class AuthController
    {
        /// <summary>
        /// Path prefix placed between BaseConfig.BaseURI and each action name; for example
        /// RequestOTPAsync builds {BaseURI}/api/Auth/RequestOTP?PhoneNumber=....
        /// </summary>
        private static string BaseEndpoint { get; set; } = "/api/Auth";

        /// <summary>
        /// Returns a SimpleErrorResponse when the body's status code is 400, a
        /// GlobalResponse&lt;bool&gt; otherwise, and null after any exception.
        /// </summary>
        public static async Task<Response> RequestOTPAsync(string phoneNumber)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                client.DefaultRequestHeaders.Add("RequestOTPSerect", HeaderConfig.RequestOTPSecretHeader);

                // EscapeDataString keeps characters such as "+" from being read as a space in the
                // query, so "+15550100" is sent as "%2B15550100". GetStringAsync throws on a
                // non-success HTTP status, so such replies end in the general catch below and
                // yield null; the 400 check that follows only sees status codes carried inside a
                // successful body.
                var content = await client.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/RequestOTP?PhoneNumber={Uri.EscapeDataString(phoneNumber)}");

                // This first parse only reads Status.Code to choose the final type.
                // DeserializeObject gives null for an empty body, which is why the null check
                // comes first, and that case falls through to the GlobalResponse<bool> parse.
                var response = JsonConvert.DeserializeObject<Response>(content);

                if (response != null && response.Status.Code == 400)
                    return JsonConvert.DeserializeObject<SimpleErrorResponse>(content);

                // The body is parsed a second time so the caller receives the typed payload; the
                // declared return type is Response, so callers must cast to reach Data-specific
                // members.
                return JsonConvert.DeserializeObject<GlobalResponse<bool>>(content);
            }
            catch (TimeoutException ex)
            {
                // Timeouts always show the toast, unlike the general catch, which shows it only
                // for recognised network messages.
                await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, nameof(AuthController), $"RequestOTPAsync -> timeout");
            }
            catch (Exception ex)
            {
                // Connectivity failures are recognised by substrings of the exception message, so
                // only DNS-resolution and closed-socket errors reach the user; every other
                // exception is recorded silently.
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(ex, nameof(AuthController), $"RequestOTPAsync");
            }

            // Reached only after one of the catch blocks ran, so null here always means the
            // request or the parsing threw.
            return null;
        }

        /// <summary>
        /// Posts the confirmation model as JSON and returns a SimpleErrorResponse on status 400,
        /// otherwise a base Response or a GlobalResponse&lt;SignInResponse&gt; depending on
        /// AppConfigAuth.IsUserExist.
        /// </summary>
        public static async Task<Response> ConfirmOTPAsync(ConfirmOTPRequest confirmOTP)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                client.DefaultRequestHeaders.Add("ConfirmOTPSerect", HeaderConfig.ConfirmOTPSecretHeader);

                StringContent content = new StringContent(JsonConvert.SerializeObject(confirmOTP));
                // StringContent defaults to a text/plain content type, so the JSON type is set
                // explicitly for the server to bind the body.
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                // PostAsync does not throw on a non-success HTTP status, so error bodies from the
                // POST endpoints are read and parsed below rather than ending up in the catch.
                var response = await client.PostAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/ConfirmOTP", content);

                var result = await response.Content.ReadAsStringAsync();

                var preponse = JsonConvert.DeserializeObject<Response>(result);

                if (preponse != null && preponse.Status.Code == 400)
                    return JsonConvert.DeserializeObject<SimpleErrorResponse>(result);

                // The choice between the plain Response and the sign-in payload comes from
                // app-wide state read here, not from this reply, so that flag must be set before
                // this call for the SignInResponse data to be parsed.
                if (!AppConfigAuth.IsUserExist.Value)
                    return preponse;

                return JsonConvert.DeserializeObject<GlobalResponse<SignInResponse>>(result);
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, nameof(AuthController), $"ConfirmOTPAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(ex, nameof(AuthController), $"ConfirmOTPAsync");
            }

            return null;
        }

        /// <summary>
        /// Same flow as RequestOTPAsync, with its own header and the RequestChangePhoneNumberOTP
        /// action.
        /// </summary>
        public static async Task<Response> RequestChangePhoneNumberOTPAsync(string phoneNumber)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                client.DefaultRequestHeaders.Add("RequestChangePhoneNumberOTPSecret", HeaderConfig.RequestChangePhoneNumberOTPSecret);

                var content = await client.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/RequestChangePhoneNumberOTP?PhoneNumber={Uri.EscapeDataString(phoneNumber)}");

                var response = JsonConvert.DeserializeObject<Response>(content);

                if (response != null && response.Status.Code == 400)
                    return JsonConvert.DeserializeObject<SimpleErrorResponse>(content);

                return JsonConvert.DeserializeObject<GlobalResponse<bool>>(content);
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, nameof(AuthController), $"RequestChangePhoneNumberOTPAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(ex, nameof(AuthController), $"RequestChangePhoneNumberOTPAsync");
            }

            return null;
        }

        /// <summary>
        /// Same flow as ConfirmOTPAsync without the IsUserExist branch; a non-400 reply is always
        /// parsed as GlobalResponse&lt;User&gt;.
        /// </summary>
        public static async Task<Response> ConfirmChangePhoneNumberOTPAsync(ConfirmChangePhoneNumebrOTPRequest confirmOTP)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                client.DefaultRequestHeaders.Add("ConfirmChangePhoneNumberOTPSecret", HeaderConfig.ConfirmChangePhoneNumberOTPSecret);

                StringContent content = new StringContent(JsonConvert.SerializeObject(confirmOTP));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = await client.PostAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/ConfirmChangePhoneNumberOTP", content);

                var result = await response.Content.ReadAsStringAsync();

                var preponse = JsonConvert.DeserializeObject<Response>(result);

                if (preponse != null && preponse.Status.Code == 400)
                    return JsonConvert.DeserializeObject<SimpleErrorResponse>(result);

                return JsonConvert.DeserializeObject<GlobalResponse<User>>(result);
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, nameof(AuthController), $"ConfirmChangePhoneNumberOTPAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(ex, nameof(AuthController), $"ConfirmChangePhoneNumberOTPAsync");
            }

            return null;
        }

        /// <summary>
        /// Signs in with the given attribute model; unlike the other methods, a body status of 404
        /// is also treated as an error and returned as SimpleErrorResponse.
        /// </summary>
        public static async Task<Response> SignInPerAttributeAsync(AuthPerAttributeRequest model)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                client.DefaultRequestHeaders.Add("AuthPerAttributeSecret", HeaderConfig.AuthPerAttributeSecretHeader);

                StringContent content = new StringContent(JsonConvert.SerializeObject(model));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = await client.PostAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/SignInPerAttribute", content);

                var result = await response.Content.ReadAsStringAsync();

                var preponse = JsonConvert.DeserializeObject<Response>(result);

                // Example: a body with Status.Code 404 returns SimpleErrorResponse, while 200
                // returns GlobalResponse<SignInResponse>.
                if (preponse != null && (preponse.Status.Code == 400 || preponse.Status.Code == 404))
                    return JsonConvert.DeserializeObject<SimpleErrorResponse>(result);

                return JsonConvert.DeserializeObject<GlobalResponse<SignInResponse>>(result);
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, nameof(AuthController), $"SignInPerAttributeAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(ex, nameof(AuthController), $"SignInPerAttributeAsync");
            }

            return null;
        }

        public static async Task<Response> SignInByPreviousModelAsync(SignInByPreviousUserModelRequest previousModelReq)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                // The header name and value are specific to this endpoint, as in the other
                // methods; the request model is sent as the JSON body below.
                client.DefaultRequestHeaders.Add("PreviousModelSecret", HeaderConfig.PreviousModelSecret);

                StringContent content = new StringContent(JsonConvert.SerializeObject(previousModelReq));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = await client.PostAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/SignInByPreviousModel", content);

                var result = await response.Content.ReadAsStringAsync();

                var preponse = JsonConvert.DeserializeObject<Response>(result);

                // When the body parses to null, neither branch runs and control falls through to
                // the final return null, the same result as a caught exception.
                if (preponse != null)
                {
                    if (preponse.Status.Code == 400)
                        return JsonConvert.DeserializeObject<SimpleErrorResponse>(result);

                    else
                        return JsonConvert.DeserializeObject<GlobalResponse<SignInResponse>>(result);
                }
            }
            catch (TimeoutException ex)
            {
                // This timeout toast uses the poor_internet_connection_check_speed text, not the
                // weak-connection text used everywhere else.
                await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);

                TrackServices.TrackException(ex, nameof(AuthController), $"SignInByPreviousModelAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(ex, nameof(AuthController), $"SignInByPreviousModelAsync");
            }

            return null;
        }

        /// <summary>
        /// Sends the phone number to the LogOut action without an extra header and ignores the
        /// reply body; the method returns nothing, so a failed log-out is visible only through the
        /// toast or the tracked exception.
        /// </summary>
        public static async Task LogOutAsync(string phoneNumber)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                // As with the other GET calls, a non-success HTTP status throws here and is
                // handled by the catches below.
                await client.GetStringAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/LogOut?PhoneNumber={Uri.EscapeDataString(phoneNumber)}");
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(ex, nameof(AuthController), $"LogOutAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(ex, nameof(AuthController), $"LogOutAsync");
            }
        }

        /// <summary>
        /// Posts the renewal model and returns GlobalResponse&lt;TokenProperties&gt; for status 200
        /// or 201, SimpleErrorResponse for 400 or 405, and null for an empty body, any other status
        /// or an exception.
        /// </summary>
        public static async Task<Response> RenewTokenAsync(RenewUserTokenRequest modelReq)
        {
            try
            {
                var client = await Constants.GetHttpAsync();

                client.DefaultRequestHeaders.Add("RenewTokenSecret", HeaderConfig.RenewTokenSecret);

                StringContent content = new StringContent(JsonConvert.SerializeObject(modelReq));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = await client.PostAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/RenewToken", content);

                var result = await response.Content.ReadAsStringAsync();

                var preponse = JsonConvert.DeserializeObject<Response>(result);

                // The explicit null return is needed here because the next checks read
                // preponse.Status directly.
                if (preponse == null)
                    return null;

                if (preponse.Status.Code == 400 || preponse.Status.Code == 405)
                    return JsonConvert.DeserializeObject<SimpleErrorResponse>(result);

                // A status outside 200, 201, 400 and 405, for example 401, matches none of these
                // checks and reaches the final return null, so callers cannot tell it apart from a
                // network failure.
                if (preponse.Status.Code == 201 || preponse.Status.Code == 200)
                    return JsonConvert.DeserializeObject<GlobalResponse<TokenProperties>>(result);
            }
            catch (TimeoutException ex)
            {
                await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                // Tracked under the ConfirmOTPAsync labels, so entries from this method appear
                // with the same labels as ConfirmOTPAsync in the tracking output.
                TrackServices.TrackException(ex, nameof(AuthController), $"ConfirmOTPAsync -> timeout");
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Unable to resolve host") || ex.Message.Contains("Socket closed"))
                {
                    await ToastServices.DisplayToastAsync(
                    LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                }

                TrackServices.TrackException(ex, nameof(AuthController), $"ConfirmOTPAsync");
            }

            // Also reached when the status code matched none of the cases above.
            return null;
        }
    }
}
