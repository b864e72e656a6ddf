namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    /// <summary>
    /// Kind of a wallet transaction. Goes into the route by name.
    /// </summary>
    public enum TransactionTypeEnum
    {
        ClientDemand
    }
}
