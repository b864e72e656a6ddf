namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO
{
    /// <summary>
    /// State of a user's subscription.
    /// </summary>
    public enum SubscriptionStatus
    {
        Trial,
        Active,
        Expired
    }
}
