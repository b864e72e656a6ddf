/*
 * Shows a parent category's icon and name above a vertically built list of its child categories,
 * and filters that list as the user types in the search bar. The constructor copies the children
 * into ChildCategories, renders them once, then wires a search command that re-renders from that
 * copy on the main thread. OnAppearing and OnDisappearing change the status bar color while the
 * page is shown.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ChildCategoriesViewModels;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChildCategories_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildCategoriesPage : ContentPage
    {
        public IEnumerable<ServiceCategory> ChildCategories { get; set; }

        public ChildCategoriesPage(ServiceCategory fatherCat, IEnumerable<ServiceCategory> childCategories)
        {
            InitializeComponent();

            fatherCatImage.Source = fatherCat.IconURI;
            fatherCatNameLabel.Text = fatherCat.Name;
            // The copy is what every later search filters, so results always come from the full
            // set passed in here.
            ChildCategories = new List<ServiceCategory>(childCategories);
            InitChildCatContainer(childCategories);

            BindingContext = new ChildCategories_ViewModel();

            searchBarBehavior.Command = new Command(() =>
            {
                MainThread.InvokeOnMainThreadAsync(new Action(() =>
                {
                    try
                    {
                        // Matching ignores case and checks the English, Arabic and French names; a
                        // null name or null search text throws and is handled by the catch below.
                        var matches = ChildCategories.Where(c => c.Name.ToUpper().Contains(searchBar.Text.ToUpper()) ||
                                                              c.Name_AR.ToUpper().Contains(searchBar.Text.ToUpper()) ||
                                                              c.Name_FR.ToUpper().Contains(searchBar.Text.ToUpper())).ToList();

                        // Empty text restores the full list, e.g. deleting the last letter of "ab"
                        // shows every child again.
                        if(searchBar.Text.Length == 0)
                        {
                            InitChildCatContainer(ChildCategories);
                        }
                        else if (matches.Count > 0)
                        {
                            InitChildCatContainer(matches);
                        }
                        else
                        {
                            // No match leaves the container empty instead of keeping the previous
                            // results.
                            childCatContainer.Children.Clear();
                        }

                    }
                    catch (Exception ex)
                    {
                        TrackServices.TrackException(ex, "ChildCategoriesPage", "searchBarBehavior"); ;
                    }
                }));
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Pairs with OnAppearing so the theme-colored status bar lasts only while this page is
            // visible.
            GlobalServices.ReturnLastStatusBarColor();
        }

        /// <summary>
        /// Being async void, callers cannot await it, so build failures are handled here with a
        /// toast and tracking.
        /// </summary>
        private async void InitChildCatContainer(IEnumerable<ServiceCategory> categoriesList)
        {
            try
            {
                await ServiceCategoryServices.VerticalBuildAsync(childCatContainer, categoriesList);
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_something_wrong_refresh"], InfoType.Error);
                TrackServices.TrackException(ex, "ChildCategoriesPage", "InitChildCatContainer");
            }
        }
    }
}
