/*
 * Provides a service-category picker page whose four constructors each set up one mode: plain
 * multi-select, browse-only visiting, single-category pick, and multi-select with a save callback.
 * Each constructor writes its mode flags, its container reference and its save commands into
 * static properties, so whichever page was built last defines the shared state. Callbacks reach
 * the caller only through the static Command wrappers. Appearing and disappearing change the
 * status bar colour and then restore it.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem.ServiceCategoriesCheckItem;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.ViewModels.SharedViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.SharedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Choose_Service_Categories_Page : ContentPage
    {
        /// <summary>
        /// Static, so each new page overwrites this and the other static members; only the most
        /// recently built page is reachable through them.
        /// </summary>
        public static Choose_Service_Categories_Page PageInstance { get; set; }
        public static StackLayout ChildCatContainerRef { get; set; }
        public static bool IsOnlyVisitRef { get; set; }
        public static bool IsChooseOneCatRef { get; set; }
        /// <summary>
        /// Unlike the rest, this flag is per instance: true in the default and callback modes,
        /// false in the visit-only and single-category modes.
        /// </summary>
        public bool ShowChildTotalCount { get; set; }

        public static Command SaveCatCommandRef
        {
            get;
            set;
        }

        public static Command SaveOneCatCommandRef
        {
            get;
            set;
        }

        /// <summary>
        /// Default mode has no save callback, so both commands are nulled to drop any left by an
        /// earlier page.
        /// </summary>
        public Choose_Service_Categories_Page()
        {
            PageInstance = this;
            IsChooseOneCatRef = false;
            IsOnlyVisitRef = false;
            ShowChildTotalCount = true;
            InitializeComponent();

            // Assigned only after InitializeComponent, because the XAML-named childCatContainer
            // field is filled in there.
            ChildCatContainerRef = childCatContainer;
            SaveCatCommandRef = null;
            SaveOneCatCommandRef = null;

        }

        public Choose_Service_Categories_Page(bool isOnlyVisit)
        {
            PageInstance = this;
            IsChooseOneCatRef = false;
            IsOnlyVisitRef = isOnlyVisit;
            ShowChildTotalCount = !isOnlyVisit;

            InitializeComponent();
            ChildCatContainerRef = childCatContainer;

            // Browse-only: the help block and validate button are hidden and a spacer is shown
            // instead.
            if (isOnlyVisit)
            {
                // The title is looked up in the localized resources under the key "Services".
                pageTitle.Text = LanguageServices.Instance.Resources["Services"];
                chooseHelpContainer.IsVisible = false;
                validateButton.IsVisible = false;
                spaceBoxView.IsVisible = true;
            }

            SaveCatCommandRef = null;
            SaveOneCatCommandRef = null;
        }

        public Choose_Service_Categories_Page(bool isChooseOne,
            Action<ServiceCategory> SaveCatAction)
        {
            PageInstance = this;
            // Sets the view model's static total to 1 for single-category mode.
            Choose_Service_Categories_ViewModels.TotalProvidingService = 1;
            IsChooseOneCatRef = isChooseOne;
            IsOnlyVisitRef = false;
            ShowChildTotalCount = false;

            InitializeComponent();
            ChildCatContainerRef = childCatContainer;

            // Wraps the caller's action so that executing the command with a ServiceCategory
            // forwards it to SaveCatAction.
            SaveOneCatCommandRef = new Command<ServiceCategory>((l) =>
            {

               SaveCatAction(l);
            });

            pageTitle.Text = LanguageServices.Instance.Resources["Services"];
            chooseHelpContainer.IsVisible = false;
            spaceBoxView.IsVisible = true;
            SaveCatCommandRef = null;
        }

        public Choose_Service_Categories_Page(Action<List<SelectedCategory>> SaveCatAction)
        {
            PageInstance = this;
            IsChooseOneCatRef = false;
            ShowChildTotalCount = true;
            IsOnlyVisitRef = false;

            InitializeComponent();
            ChildCatContainerRef = childCatContainer;
            // Executing this command with a List<SelectedCategory> hands that list straight to the
            // caller's SaveCatAction.
            SaveCatCommandRef = new Command<List<SelectedCategory>>((l) =>
             {
                 SaveCatAction(l);
             });
            SaveOneCatCommandRef = null;
        }

        protected override void OnAppearing()
        {
            // Applies the theme colour while the page shows; OnDisappearing restores the previous
            // colour, so the two overrides must stay paired.
            GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            GlobalServices.ReturnLastStatusBarColor();
            base.OnDisappearing();
        }
    }
}
