/*
 * Loads app documents from the API into the cache and looks up one document by type. InitDocs
 * fills the AppDocList table only when the network is up and the response reports success with a
 * payload. GetDocPerTypeAsync reads that table and, when it is empty, falls back to a direct API
 * call without writing the result back. Both methods track exceptions instead of throwing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppDocDTOs;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers;
using Bridario.MobileApp.Client.Shared.Enums;
using Bridario.MobileApp.Client.Shared.Models;


namespace Bridario.MobileApp.Client.ClientApp.Services.AppServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class AppDocsServices
    {
        public static async Task InitDocs()
        {
            try
            {
                var isnetworkUp = await GlobalServices.IsNetworkAccessOpen();
                if (isnetworkUp)
                {
                    var result = await DocController.GetAllDocumentsAsync();
                    if (result != null && result.Result == ResponseResult.Success
                        && result.Object != null)
                    {
                        await CacheServices<object>.PostDataAsync(result.Object, DataTableName.AppDocList);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(AppDocsServices), nameof(InitDocs));
            }
        }

        public static async Task<GetAppDocsResponse> GetDocPerTypeAsync(DocumentType type)
        {
            try
            {
                var doclist = await CacheServices<PagedResponse<GetAppDocsResponse>>.GetDataAsync(DataTableName.AppDocList);
                // On a cache miss the API result is used as is; its status is not checked, unlike
                // in InitDocs.
                if (doclist == null)
                {
                    var response = await DocController.GetAllDocumentsAsync();
                    if (response != null)
                    {
                        doclist = response.Object;
                    }
                }
                // If neither the cache nor the API gave a list, doclist is still null, and the
                // exception from reading Data is caught, so the method returns null.
                // FirstOrDefault also gives null when no document has that type.
                return doclist.Data.FirstOrDefault((d) => d.Type.Equals(type));
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(AppDocsServices), "GetDocPerType");
            }
            return null;
        }
    }
}
