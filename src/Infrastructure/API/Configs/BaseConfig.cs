/*
 * Holds the static root address from which the controllers build request URLs.
 */
namespace Bridario.MobileApp.Client.Infrastructure.API.Configs
{
    public static class BaseConfig
    {
        #region Base
        public static string BaseGatewayUrl { get; set; } = "https://api-gateway.example";
        public static string CurrentVersion { get; set; } = "v2";
        /// <summary>
        /// Static initializers run in textual order, so BaseURI is built once from the two values
        /// above; assigning them later leaves BaseURI unchanged.
        /// </summary>
        public static string BaseURI { get; set; } = BaseGatewayUrl + "/" + CurrentVersion;
        #endregion  
    }
}
