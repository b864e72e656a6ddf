/*
 * Opens a page for adding or modifying a client demand: the parameterless constructor starts add
 * mode, and the other passes an existing promo to the view model in modify mode. Both constructors
 * then expose the page's bottom sheet, category stack, picture scroll and the page itself through
 * static properties.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddModifyClientDemand_Page : ContentPage
    {
        public AddModifyClientDemand_Page()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named controls; before that call
            // they would still be null.
            InitStacks();
            AddModifyClientDemand_ViewModel.IsModify = false;
            PageInstance = this;
        }

        public AddModifyClientDemand_Page(GetPromoDetailedByIdResponse promo)
        {
            InitializeComponent();
            InitStacks();
            // Set before the promo command runs, so modify mode is already on when it executes.
            AddModifyClientDemand_ViewModel.IsModify = true;
            AddModifyClientDemand_ViewModel.InitPromoCoomandRef.Execute(promo);
            PageInstance = this;
        }

        #region Methods

        private void InitStacks()
        {
            BottomSheetRef = bottomSheet;
            CatStack = catStack;
            PicScroll = picScroll;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so each new page instance overwrites the values left by the previous one.
        /// </summary>
        public static BottomSheet BottomSheetRef { get; set; }

        public static StackLayout CatStack { get; set; }

        public static Xamarin.Forms.ScrollView PicScroll { get; set; }

        public static Xamarin.Forms.ContentPage PageInstance { get; set; }
        #endregion
    }
}
