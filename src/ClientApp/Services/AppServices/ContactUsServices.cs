/*
 * Posts a contact-us request and reports success as a bool. Only a 201 status returns true. No
 * network, a null response, a 500, any other status or a tracked exception all give false.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.ContactUsDTOs;

namespace Bridario.MobileApp.Client.ClientApp.Services.AppServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public class ContactUsServices
    {
        public static async Task<bool> PostContactUsAsync(PostContactUsRequest reqModel)
        {
            try
            {
                var isnetworkUp = await GlobalServices.IsNetworkAccessOpen();
                if (isnetworkUp)
                {
                    var response = await ContactUsController.PostContactUsAsync(reqModel);
                    // Status is read without a null check; if it is null, the exception is caught
                    // and the method returns false.
                    if (response == null || response.Status.Code == 500)
                        return false;

                    // A status such as 200 falls through to false, so the server must answer 201
                    // for the call to count as successful.
                    if (response.Status.Code == 201)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                e.TrackException(nameof(ContactUsServices), nameof(PostContactUsAsync));
            }
            return false;
        }
    }
}
