/*
 * Shows one client demand's details by adding a single ClientDemandItem view, built from the
 * detailed response and a contact-button flag, to the page's stack.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.AnnonceItem;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientDemandDetails_Page : ContentPage
    {
        #region    constructor

        public ClientDemandDetails_Page(GetClientDemandDetailedResponse demand, bool isContactBtnsEnabled = false)
        {
            InitializeComponent();
            // Contact buttons stay disabled unless the caller passes true, and the item is added
            // after InitializeComponent has created the stack.
            stack.Children.Add(new ClientDemandItem()
            {
                ClientDemand = demand,
                IsContactBtnsEnabled = isContactBtnsEnabled
            });



        }
        #endregion

    }
}
