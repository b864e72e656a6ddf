/*
 * Pairs a payment coin id with an InitPaymentRequestType action value.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    public class InitPaymentCoinRequest
    {
        public int PaymentCoinId { get; set; }
        public InitPaymentRequestType Action { get; set; }
    }
}
