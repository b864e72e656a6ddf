/*
 * Gives the invite-a-friend screen one command, GoToAppDocPage, which loads an app document by
 * type name and pushes a page showing it.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels;
using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels
{
    public class InviteAFriendViewModel : BaseViewModel
    {
        private Command goToAppDocPage;

        public InviteAFriendViewModel()
        {
            // Opens the legal document the page names ("Terms"/"Privacy"), as the invite list does.
            GoToAppDocPage = new Command<string>(async (string type) =>
            {
                try
                {
                    // Ignores taps while a previous request is still running.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        // Parsing ignores case. An unknown name throws into the catch below.
                        var res = await AppDocsServices.GetDocPerTypeAsync((DocumentType)Enum.Parse(typeof(DocumentType), type, true));
                        // When the service returns null, no page opens and IsBusy is released.
                        if (res != null)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new Views.SharedPages.DocumentPage(res));
                        }
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    // IsBusy is cleared first so that a failed attempt does not block the next
                    // tap.
                    IsBusy = false;
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, nameof(InviteAFriendViewModel), nameof(GoToAppDocPage));
                }
            });
        }

        public Command GoToAppDocPage
        {
            get => goToAppDocPage;
            set => SetProperty(ref goToAppDocPage, value);
        }
    }
}
