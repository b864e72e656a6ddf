namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    /// <summary>
    /// Outcome of a payment sent back to the server.
    /// </summary>
    public enum InitPaymentRequestType
    {
        Done,
        Cancelled
    }
}
