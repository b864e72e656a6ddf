/*
 * Wraps the chat endpoints of the backend HTTP API as static async calls. Each call builds a URI
 * from BaseConfig.BaseURI plus the shared chat path and sends the request through the client
 * returned by Constants.GetHttpAsync. It then turns the JSON body into a Response subtype chosen
 * by Status.Code: a typed GlobalResponse or plain Response for 200, a SimpleErrorResponse for 500.
 * Exceptions raised by the request or parsing are caught, sent to TrackServices and possibly shown
 * as a localized toast, and the caller gets null. Callers must therefore null-check the result and
 * check its runtime type before reading a payload.
 */
using Bridario.MobileApp.Client.Core.DTOs.ChatDTOs;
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
using Xamarin.Forms;

using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.Infrastructure.API.Controllers.MessagingControllers
{
    public static class MessagingController
    {
        #region fields
        /// <summary>
        /// Every URI starts with BaseConfig.BaseURI followed by this prefix; for example, a user id
        /// gives {BaseURI}/api/chat/{userId}.
        /// </summary>
        private static string BaseEndpoint { get; set; } = $"/api/chat";

        #endregion

        #region methods
        /// <summary>
        /// Returns GlobalResponse&lt;IEnumerable&lt;GetChatRoomsResponse&gt;&gt; when the body's
        /// status code is 200 and SimpleErrorResponse when it is 500. Any other code, an empty
        /// parse result or a caught exception yields null.
        /// </summary>
        public static async Task<Response> GetAllChatRoomsByUserIdAsync(Guid userId)
        {
            try
            {
                HttpClient client = await Constants.GetHttpAsync();
                string uri = string.Format("{0}{1}/{2}", BaseConfig.BaseURI, BaseEndpoint, userId);

                // GetStringAsync throws HttpRequestException for a non-success HTTP status, so
                // such replies reach the general catch and return null instead of being parsed.
                string result = await client.GetStringAsync(uri);

                // The body is parsed first only as the base type so Status.Code can pick which
                // subtype to build. A body without a status makes the Code access throw, which the
                // general catch turns into null.
                Response response = JsonConvert.DeserializeObject<Response>(result);

                if (response != null)
                {
                    if (response.Status.Code == 500)
                    {
                        SimpleErrorResponse errorResponse = JsonConvert.DeserializeObject<SimpleErrorResponse>(result);
                        return errorResponse;
                    }
                    else
                    {
                        if (response.Status.Code == 200)
                        {
                            // The same string is parsed a second time into the typed wrapper so
                            // that Object gets filled; the first parse only kept Result and
                            // Status.
                            GlobalResponse<IEnumerable<GetChatRoomsResponse>> globalResponse = JsonConvert.DeserializeObject<GlobalResponse<IEnumerable<GetChatRoomsResponse>>>(result);
                            return globalResponse;
                        }
                    }
                }
            }
            catch (TimeoutException e)
            {
                // A timeout always shows the check-speed warning before tracking, unlike the
                // general catch, which only toasts for certain messages.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(e, "ChatController", $"GetAllChatRoomsByUserIdAsync -> timeout");
            }
            catch (Exception e)
            {
                //poor internet connection
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                // Tracking runs for every exception here. The toast above appears only when the
                // message text contains one of the two host or socket phrases.
                TrackServices.TrackException(e, "ChatController", $"GetAllChatRoomsByUserIdAsync");
            }

            return null;
        }

        /// <summary>
        /// Fetches one page of a room's messages, passing pageNumber unchanged as a query value;
        /// for example, page 2 gives {BaseURI}/api/chat/Message/{chatRoomId}?pageNumber=2. Returns
        /// GlobalResponse&lt;PagedResponse&lt;GetMessageResponse&gt;&gt; on 200,
        /// SimpleErrorResponse on 500, otherwise null.
        /// </summary>
        public static async Task<Response> GetMessagesPerChatRoomIdAsync(Guid chatRoomId, int pageNumber)
        {
            try
            {
                HttpClient client = await Constants.GetHttpAsync();
                string uri = string.Format("{0}{1}/Message/{2}?pageNumber={3}"
                    , BaseConfig.BaseURI
                    , BaseEndpoint
                    , chatRoomId
                    , pageNumber
                    );

                string result = await client.GetStringAsync(uri);

                Response response = JsonConvert.DeserializeObject<Response>(result);

                if (response != null)
                {
                    if (response.Status.Code == 500)
                    {
                        SimpleErrorResponse errorResponse = JsonConvert.DeserializeObject<SimpleErrorResponse>(result);
                        return errorResponse;
                    }
                    else
                    {
                        if (response.Status.Code == 200)
                        {
                            GlobalResponse<PagedResponse<GetMessageResponse>> globalResponse = JsonConvert.DeserializeObject<GlobalResponse<PagedResponse<GetMessageResponse>>>(result);
                            return globalResponse;
                        }
                    }
                }
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(e, "ChatController", $"GetMessagesPerChatRoomIdAsync -> timeout");
            }
            catch (Exception e)
            {
                //poor internet connection
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(e, "ChatController", $"GetMessagesPerChatRoomIdAsync");
            }

            return null;
        }

        /// <summary>
        /// Posts reqModel as JSON to the GetByUser route. Unlike the GET calls, it checks the HTTP
        /// status itself, so any non-2xx reply returns null without its body being read.
        /// </summary>
        public static async Task<Response> GetChatRoomByUsersAsync(GetChatRoomByUsersIdRequest reqModel)
        {
            try
            {
                HttpClient client = await Constants.GetHttpAsync();
                StringContent content = new StringContent(JsonConvert.SerializeObject(reqModel));

                // StringContent defaults to text/plain, so the JSON media type is set explicitly
                // on the content before sending.
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var httpResponseMessage = await client.PostAsync($"{BaseConfig.BaseURI}{BaseEndpoint}/GetByUser", content);

                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    return null;
                }

                var result = await httpResponseMessage.Content.ReadAsStringAsync();

                // This call parses straight into the typed wrapper. On 200 it returns this same
                // object, while on 500 it parses the text again to get MsgException.
                GlobalResponse<GetChatRoomByUsersIdResponse> response = JsonConvert.DeserializeObject<GlobalResponse<GetChatRoomByUsersIdResponse>>(result);

                if (response != null)
                {
                    if (response.Status.Code == 500)
                    {
                        SimpleErrorResponse errorResponse = JsonConvert.DeserializeObject<SimpleErrorResponse>(result);
                        return errorResponse;
                    }
                    else
                    {
                        if (response.Status.Code == 200)
                        {
                            return response;
                        }
                    }
                }
            }
            catch (TimeoutException e)
            {
                // This timeout shows the weak-connection message rather than the check-speed
                // message used by the other three methods.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);
                TrackServices.TrackException(e, "ChatController", $"GetChatRoomByUsersAsync -> timeout");
            }
            catch (Exception e)
            {
                //poor internet connection
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(e, "ChatController", $"GetChatRoomByUsersAsync");
            }

            return null;
        }

        /// <summary>
        /// Sends a PUT with no body to mark the room's messages as read for reciverId. On 200 it
        /// returns the reply as a bare Response with no payload, on 500 a SimpleErrorResponse,
        /// otherwise null.
        /// </summary>
        public static async Task<Response> ReadMessageAsync(Guid roomId, Guid reciverId)
        {
            try
            {
                string uri = $"{BaseConfig.BaseURI}{BaseEndpoint}/ReadMessage/{roomId}?reciverId={reciverId}";
                HttpClient client = await Constants.GetHttpAsync();
                var responseMessage = await client.PutAsync(uri, null);
                // The HTTP status is not checked here, so an error reply's body is still parsed
                // and its Status.Code decides the result.
                string result = await responseMessage.Content.ReadAsStringAsync();

                Response response = JsonConvert.DeserializeObject<Response>(result);

                if (response != null)
                {
                    if (response.Status.Code == 500)
                    {
                        SimpleErrorResponse errorResponse = JsonConvert.DeserializeObject<SimpleErrorResponse>(result);
                        return errorResponse;
                    }
                    else
                    {
                        if (response.Status.Code == 200)
                        {
                            return response;
                        }
                    }
                }
            }
            catch (TimeoutException e)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["poor_internet_connection_check_speed"], InfoType.Warrning);
                TrackServices.TrackException(e, "ChatController", $"ReadMessageAsync -> timeout");
            }
            catch (Exception e)
            {
                //poor internet connection
                if (e.Message.Contains("Unable to resolve host") || e.Message.Contains("Socket closed"))
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["weak_internet_connection_try_again"], InfoType.Warrning);

                TrackServices.TrackException(e, "ChatController", $"ReadMessageAsync");
            }

            // Reached after a caught exception, a null parse result, or a status code other than
            // 200 or 500.
            return null;
        }
        #endregion
    }
}
