using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Plugins.AppleClient.Models;

namespace Bridario.MobileApp.Client.AppToolKit.Plugins.AppleClient
{
    /// <summary>
    /// Sign in with Apple, implemented by the platform project and reached through DependencyService.
    /// </summary>
    public interface IAppleSignInService
    {
        /// <summary>Returns the signed-in account, or null when the user cancels.</summary>
        Task<AppleAccount> SignInAsync();
    }
}
