/*
 * Bundles the two parts of the general configuration fetched by
 * GeneralSettingsController.GetSettingsAsync: the banners state and the app update status.
 */
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppUpdateDTOs;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs;

namespace Bridario.MobileApp.Client.Core.DTOs
{
    public class GetGeneraleConfigResponse
    {
        public GetBannersStateResponse BannersState { get; set; }
        public GetAppUpdateByIdResponse AppUpdateStatus { get; set; }
    }
}
