namespace Bridario.MobileApp.Client.Core.DTOs.PromoDTOs
{
    /// <summary>
    /// Moderation state of a promo.
    /// </summary>
    public enum PromoStatus
    {
        None,
        Pending,
        Accepted,
        Refused,
        Banned
    }
}
