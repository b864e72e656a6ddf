/*
 * Backs the invite-a-friend list screen. Friends is a fixed list of ten flags, the first two true
 * and the rest false. GoToAppDocPage opens an app document chosen by a type name passed in from
 * the view.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels
{
    public class InviteAFriendListViewModel : BaseViewModel
    {
        private ObservableCollection<bool> friends;
        private Command goToAppDocPage;

        public InviteAFriendListViewModel()
        {
            Friends = new ObservableCollection<bool>()
        {
            true,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
        };

            GoToAppDocPage = new Command<string>(async (string type) =>
            {
                try
                {
                    // IsBusy drops taps while a document is loading, so one tap opens at most one
                    // page.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        // The string is parsed into DocumentType ignoring case. A name that
                        // matches no member throws, and the catch clears IsBusy, shows an error
                        // toast and logs the exception.
                        var res = await AppDocsServices.GetDocPerTypeAsync((DocumentType)Enum.Parse(typeof(DocumentType), type, true));
                        // A null document opens nothing and just releases IsBusy.
                        if (res != null)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new Views.SharedPages.DocumentPage(res));
                        }
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources[$"something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    TrackServices.TrackException(ex, "Sign_In_ViewModel", "GoToAppDocPage");
                }
            });
        }

        /// <summary>
        /// The setter assigns without SetProperty, so replacing the collection raises no change
        /// notification. Only changes inside the collection reach bindings.
        /// </summary>
        public ObservableCollection<bool> Friends
        {
            get => friends;
            set
            {
                friends = value;
            }
        }
        public Command GoToAppDocPage
        {
            get => goToAppDocPage;
            set => SetProperty(ref goToAppDocPage, value);
        }
    }
}
