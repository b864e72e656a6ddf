using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.Utils
{
    public static class Constants
    {
        /// <summary>
        /// Name of the header that carries HeaderConfig.BaseHeader on every request.
        /// </summary>
        public const string BaseHeaderName = "BaseHeader";

        // One handler for every client: callers never dispose their client, so the clients must
        // not own (and close) the connections.
        static readonly HttpMessageHandler handler = new HttpClientHandler();

        /// <summary>
        /// A new client on every call, because callers set Timeout and add per-call secret headers
        /// to DefaultRequestHeaders. It carries the base header and, when a user is signed in,
        /// the bearer token.
        /// </summary>
        public static Task<HttpClient> GetHttpAsync()
        {
            var client = new HttpClient(handler, disposeHandler: false);

            client.DefaultRequestHeaders.Add(BaseHeaderName, HeaderConfig.BaseHeader);

            var token = AppConfigCurrentUser.AccessToken?.Token;
            if (!string.IsNullOrEmpty(token))
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

            return Task.FromResult(client);
        }
    }
}
