namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    /// <summary>
    /// State of a payment.
    /// </summary>
    public enum PaymentStatus
    {
        Success,
        Pending,
        Cancelled
    }
}
