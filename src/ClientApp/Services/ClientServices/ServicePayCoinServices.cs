/*
 * Sends an unlock request for a client demand to ServicePayCoinController, pairing the demand id
 * with the current user's id as ProviderId.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.ServicePayCoinDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class ServicePayCoinServices
    {
        /// <summary>
        /// Returns true only for status 200. Offline, any other code, a null user (User.Id throws)
        /// or any exception all give false, with the exception tracked first.
        /// </summary>
        public static async Task<bool> UnlockClientDemandAsync(int clientDemandId)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    // The user is loaded only after the network check passes, so offline calls
                    // never reach UserServices.
                    var User = await UserServices.GetUserAsync();
                    var response = await ServicePayCoinController.UnlockClientDemandAsync(new UnlockClientDemandRequest
                    {
                        ClientDemandId = clientDemandId,
                        ProviderId = User.Id
                    });
                    if (response != null && response.Status.Code == 200)
                        return true;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(ServicePayCoinServices), nameof(UnlockClientDemandAsync));
            }
            return false;
        }
    }
}
