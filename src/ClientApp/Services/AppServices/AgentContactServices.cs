/*
 * Fetches every sales agent contact straight from the API controller, with no caching. A missing
 * response, a null payload or an exception all come back as null, and the exception is tracked
 * first, so callers must treat null as failure.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.SalesAgentDTOs;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers;

namespace Bridario.MobileApp.Client.ClientApp.Services.AppServices
{
    public static class AgentContactServices
    {
        public static async Task<IEnumerable<GetSalesAgentContactResponse>> GetAllAgentContactsAsync ()
        {
            try
            {
                var result = await AgentContactController.GetAllAgentContactsAsync();
                // Only the payload is checked here, so a response that carries a non-null object
                // is returned whatever its status.
                if(result != null && result.Object != null)
                {
                    return result.Object;
                }
            }
            catch(Exception ex)
            {
                ex.TrackException(nameof(AgentContactServices), nameof(GetAllAgentContactsAsync));
            }
            return null;
        }
    }
}
