namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels
{
    /// <summary>
    /// View model for the invite-a-friend page; it holds no state yet.
    /// </summary>
    public class InviteAFriendViewModel : BaseViewModel
    {
        public InviteAFriendViewModel()
        {
        }
    }
}
