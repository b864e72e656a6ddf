namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels
{
    /// <summary>
    /// Binding context of the client demand details page, which shows the demand through a
    /// ClientDemandItem and binds nothing of its own.
    /// </summary>
    public class ClientDemandDetails_ViewModel : BaseViewModel
    {
    }
}
