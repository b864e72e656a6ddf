/*
 * Sets the IsVisible flag of one promo; the constructor needs both values, and the type has no
 * parameterless constructor.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.PromoDTOs
{
    public class PutPromoVisibilityRequest
    {
        public PutPromoVisibilityRequest(int promoId, bool isVisible)
        {
            PromoId = promoId;
            IsVisible = isVisible;
        }

        public int PromoId { get; set; }
        public bool IsVisible { get; set; }
    }
}
