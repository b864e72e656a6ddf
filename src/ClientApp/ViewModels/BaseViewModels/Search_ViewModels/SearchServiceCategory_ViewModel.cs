/*
 * Searches service categories by keyword and lays out the matches on the category search page. The
 * static SearchCategoryCommandRef runs on the main thread. It loads the category list once, then
 * keeps only child categories whose English, Arabic or French name contains the keyword, ignoring
 * case. Matches are built into the page's static container. With no match, the container is
 * cleared and IsEmpty is set so the page can show an empty state. Any failure shows an error toast
 * and clears both running flags.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using DataServices = Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Search_Page.TabbedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Search_ViewModels
{
    public class SearchServiceCategory_ViewModel : BaseViewModel
    {
        #region Params

        public static Command SearchCategoryCommandRef { get; set; }
        private List<ServiceCategory> Categories { get; set; }

        private bool isEmpty;
        public bool IsEmpty
        {
            get { return isEmpty; }
            set { SetProperty(ref isEmpty, value); }
        }

        private bool isProviderMoreRunning;
        /// <summary>
        /// True while a search runs (the page's activity indicator).
        /// </summary>
        public bool IsProviderMoreRunning
        {
            get { return isProviderMoreRunning; }
            set { SetProperty(ref isProviderMoreRunning, value); }
        }
        #endregion

        #region Constructor
        public SearchServiceCategory_ViewModel()
        {
            SearchCategoryCommandRef = new Command<string>(async (keyword) =>
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        IsRunning = true;
                        IsProviderMoreRunning = true;

                        // Loaded on the first search and kept for the instance's lifetime; later
                        // searches filter this cached list. If loading throws, it stays null and
                        // the next search tries again.
                        if (Categories == null)
                        {
                            Categories = await ServiceCategoryServices.GetServiceCategoriesAsync(false);
                        }

                        // Only entries with a ParentId are searched, so top-level categories never
                        // appear. Names and keyword are upper-cased before Contains, so "pl"
                        // matches "Plumbing". If any child category exists, a null keyword throws
                        // here and ends in the catch below.
                        var items = Categories.Where(c => c.ParentId != null && (c.Name.ToUpper().Contains(keyword.ToUpper()) || c.Name_AR.ToUpper().Contains(keyword.ToUpper()) || c.Name_FR.ToUpper().Contains(keyword.ToUpper()))).ToList();
                        if (items.Count > 0)
                        {
                            IsEmpty = false;
                            await DataServices.ServiceCategoryServices.VerticalBuildAsync(SearchServiceCategory_Page.CatContainerRef, items);
                        }
                        else
                        {
                            // The previous results are removed by hand, because the container is
                            // only rebuilt when there are matches.
                            SearchServiceCategory_Page.CatContainerRef.Children.Clear();
                            IsEmpty = true;
                        }
                        IsRunning = false;
                        IsProviderMoreRunning = false;
                    }
                    catch (Exception ex)
                    {
                        await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["sorry_something_wrong_refresh"], InfoType.Error);
                        AppServices.TrackServices.TrackException(ex, "ChildCategoriesPage", "InitChildCatContainer");
                        IsRunning = false;
                        IsProviderMoreRunning = false;
                    }
                });
            });
        }
        #endregion
    }
}
