/*
 * Adds nothing of its own to BaseViewModel; its constructor is empty.
 */
namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels
{
    public class ParticularTransactionViewModel : BaseViewModel
    {
        public ParticularTransactionViewModel()
        {
        }
    }
}
