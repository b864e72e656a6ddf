/*
 * Sends the search box text to both search tabs: first to the category search, then to the
 * provider search. Neither Execute waits for its search to finish.
 */
using System;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Search_ViewModels
{
    public class SearchViewModel : BaseViewModel
    {
        #region Parameters

        private string searchKeywords;
        public string SearchKeywords
        {
            get { return searchKeywords; }
            set { SetProperty(ref searchKeywords, value); }
        }


        private Command searchCommand;
        public Command SearchCommand
        {
            get { return searchCommand; }
            set { SetProperty(ref searchCommand, value); }
        }
        #endregion

        #region Constructor
        public SearchViewModel()
        {
            SearchCommand = new Command(() =>
            {
                try
                {
                    // Both commands are static on the other view models, so those must have been
                    // built before this runs; otherwise the null reference lands in the catch and
                    // is only tracked.
                    SearchServiceCategory_ViewModel.SearchCategoryCommandRef.Execute(SearchKeywords);
                    SearchProvider_ViewModel.FindProvidersCommandRef.Execute(SearchKeywords);
                }
                catch (Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, "SearchViewModel", "SearchCommand");
                }
            });
        }
        #endregion
    }
}
