namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    /// <summary>
    /// What a transaction type relates to; no member is named by the client.
    /// </summary>
    public enum AppTransactionRelatedType
    {
    }
}
