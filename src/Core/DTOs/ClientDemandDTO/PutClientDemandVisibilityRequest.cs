/*
 * Sets one demand's visibility; both values come through the constructor, and declaring it removes
 * the implicit parameterless constructor.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO
{
    public class PutClientDemandVisibilityRequest
    {
        public PutClientDemandVisibilityRequest(int clientDemandId, bool isVisible)
        {
            ClientDemandId = clientDemandId;
            IsVisible = isVisible;
        }

        public int ClientDemandId { get; set; }
        public bool IsVisible { get; set; }
    }
}
