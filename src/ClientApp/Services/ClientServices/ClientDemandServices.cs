/*
 * Creates, lists and updates client demands through ClientDemandController and unwraps each reply
 * into its payload. Every method first checks network access, then requires one status code (201
 * for creation, 200 otherwise) before casting the reply to the expected GlobalResponse type. Any
 * other code, a null reply, no network or an exception yields null or false, with exceptions
 * reported to TrackServices. The listing methods read the current user from UserServices and
 * request pages of 30 items.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Shared.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    /// <summary>
    /// Not a static class, but every member is static, so it is called without an instance.
    /// </summary>
    public class ClientDemandServices
    {
        public static async Task<GetClientDemandDetailedResponse> PostClientDemandAsync(PostClientDemandRequest model)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await ClientDemandController.PostClientDemandAsync(model);
                    // Creation is confirmed by 201 only; a 200 reply would also end in null here.
                    if (response != null && response.Status.Code == 201)
                    {
                        return ((GlobalResponse<GetClientDemandDetailedResponse>)response).Object;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(ClientDemandServices), nameof(PostClientDemandAsync));
            }
            return null;
        }

        /// <summary>
        /// Lists the demands created by the current user, one page of 30 at a time.
        /// </summary>
        public static async Task<PagedResponse<GetClientDemandDetailedResponse>> GetMyDemandsAsync(int pageNumber)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var user = await UserServices.GetUserAsync(false);
                    
                    // An empty Guid gives no user id to filter by, so no request is sent and null
                    // is returned.
                    if(user.Id != Guid.Empty)
                    {
                        var response = await ClientDemandController.GetClientDemandByCreatorIdAsync(user.Id, pageNumber, 30);
                        if (response != null && response.Status.Code == 200)
                        {
                            return ((GlobalResponse<PagedResponse<GetClientDemandDetailedResponse>>)response).Object;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(ClientDemandServices), nameof(GetMyDemandsAsync));
            }
            return null;
        }


        /// <summary>
        /// Shows or hides one demand; the result is true only for a 200 reply and the reply body is
        /// not read.
        /// </summary>
        public static async Task<bool> PutClientDemandVisibilityAsync(int domandId, bool isVisible)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await ClientDemandController.PutClientDemandVisibilityAsync(new PutClientDemandVisibilityRequest(domandId, isVisible));
                    if (response != null && response.Status.Code == 200)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(ClientDemandServices), nameof(PutClientDemandVisibilityAsync));
            }
            return false;
        }


        /// <summary>
        /// Null comes back for a non-200 reply as well as for failures, so callers cannot tell a
        /// missing demand from a network problem.
        /// </summary>
        public static async Task<GetClientDemandDetailedResponse> GetClientDemandByIdAsync(int id)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await ClientDemandController.GetClientDemandByIdAsync(id);
                    if (response != null && response.Status.Code == 200)
                    {
                        return ((GlobalResponse<GetClientDemandDetailedResponse>)response).Object;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(ClientDemandServices), nameof(GetClientDemandByIdAsync));
            }
            return null;
        }

        public static async Task<PagedResponse<GetClientDemandDetailedResponse>> GetHomeDemandsAsync(int pageNumber)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var user = await UserServices.GetUserAsync(false);
                    // The home feed is filtered by the service category ids the user can perform
                    // plus the user id; there is no Guid.Empty check here. If ServiceCanDo is
                    // null, Select throws and the method returns null.
                    var response = await ClientDemandController.GetHomeDemandsAsync(user.ServiceCanDo.Select(x => x.ServiceCategoryId), user.Id, pageNumber, 30);
                    if (response != null && response.Status.Code == 200)
                    {
                        return ((GlobalResponse<PagedResponse<GetClientDemandDetailedResponse>>)response).Object;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(ClientDemandServices), nameof(GetHomeDemandsAsync));
            }
            return null;
        }
    }
}
