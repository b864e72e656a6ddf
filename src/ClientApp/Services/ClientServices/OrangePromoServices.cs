/*
 * Checks a promo code for the current user and, when the server reports it valid, marks the user
 * as an Orange user in memory and in the User cache table. The reply is returned whether the code
 * is valid or not; null means no network, a non-200 reply or an exception.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.OrangePromoDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using System;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    public static class OrangePromoServices
    {
        public static async Task<VerifyOrangePromoCodeResponse> VerifyOrangePromoCodeAsync(string code)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    // The user is read first because the request carries the user's id.
                    var user = await UserServices.GetUserAsync(false);
                    var response = await OrangePromoController.VerifyOrangePromoCodeAsync(new VerifyOrangePromoCodeRequest()
                    {
                        Code = code,
                        UserId=user.Id,
                    });
                    if (response != null && response.Status.Code == 200)
                    {
                        var respon = ((GlobalResponse<VerifyOrangePromoCodeResponse>)response).Object;
                        if (respon.IsValid)
                        {
                            // The flag is set on the in-memory current user and on the fetched
                            // user, and the fetched user is what gets written to the cache.
                            AppConfigCurrentUser.CurrentUser.IsOrangeUser = true;
                            user.IsOrangeUser = true;
                            await CacheServices<dynamic>.PostDataAsync(user, DataTableName.User);
                        }
                        // An invalid code is returned too, with IsValid false and no flags
                        // changed, so a rejected code differs from a failed call, which gives
                        // null.
                        return respon;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(ClientDemandServices), nameof(ClientDemandServices.PostClientDemandAsync));
            }
            return null;
        }
    }
}
