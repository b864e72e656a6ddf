/*
 * Builds the page for adding or modifying a promo and shares its named XAML controls and the page
 * itself through static properties. Each constructor also sets the view model's static modify
 * flag, and the editing constructor passes the loaded promo to a view model command.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.AppToolKit.Controls;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddModifyPromo_Page : ContentPage
    {
        /// <summary>
        /// These statics hold the controls of the most recently constructed page, so a new instance
        /// replaces the earlier references.
        /// </summary>
        public static BottomSheet BottomSheetRef { get; set; }
        public static StackLayout CatStack { get; set; }
        public static ScrollView PicScroll { get; set; }

        public static ContentPage PageInstance { get; set; }

        public AddModifyPromo_Page()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which is where the named XAML fields get their
            // values.
            InitStacks();

            AddPromo_ViewModel.IsModify = false;

            PageInstance = this;
        }

        public AddModifyPromo_Page(GetPromoDetailedByIdResponse promo)
        {
            InitializeComponent();
            InitStacks();

            AddPromo_ViewModel.IsModify = true;
            // Runs after IsModify is set to true, so the command sees modify mode when it receives
            // the promo.
            AddPromo_ViewModel.InitPromoCoomandRef.Execute(promo);

            PageInstance = this;
        }

        private void InitStacks()
        {
            BottomSheetRef = bottomSheet;
            CatStack = catStack;
            PicScroll = picScroll;
        }
    }
}
