/*
 * Loads offers page by page from the promo client service and renders them into the page's
 * PromoStack. It offers pull-to-refresh, a load-more command and an optional category filter.
 * Every reload goes through Init, where page 1 resets the list and later pages extend it.
 * CategoryId, HasNextPage and PageIndex are shared between Init and the commands. Picking a
 * category shows a removable tag in SelectedCatStack and reloads, and removing the tag sets
 * CategoryId back to 0 and reloads.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Shared.Helpers;
using Bridario.MobileApp.Client.Shared.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Bridario.MobileApp.Client.AppToolKit.Services.AppServices.LanguageServices;
using static Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages.SouqBridarioPage;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels
{
    /// <summary>
    /// View model for the paged offer list; PromoStack and SelectedCatStack come from the static
    /// import of SouqBridarioPage, so the page must have created them before any command runs.
    /// </summary>
    public class SouqBridario_ViewModel : BaseViewModel
    {
        /// <summary>
        /// True while Init runs. The load-more command checks it, so a next page is not requested
        /// while a load is still in progress.
        /// </summary>
        private bool isProviderMoreRunning;
        private bool isEmpty;
        private Command refreshCommand;
        /// <summary>
        /// Static, so each new instance replaces it and callers reach the last one built.
        /// </summary>
        public static Command ProviderMoreCommandRef { get; set; }
        private Command addPromoCommand;
        /// <summary>
        /// Last page requested. It starts at 1 and goes back to 1 whenever page 1 loads with a
        /// non-null response.
        /// </summary>
        private int PageIndex { get; set; } = 1;
        private bool HasNextPage { get; set; }
        private GridLength rowDefHeightSelectedCat;
        private bool isProvider;
        /// <summary>
        /// 0 until a category is picked and again after it is removed. It is passed to every
        /// GetPromosAsync call.
        /// </summary>
        private int CategoryId { get; set; }
        private Command removeCatCommand;
        private Command chooseCategoryIdCommand;

        public bool IsProviderMoreRunning { get => isProviderMoreRunning; set => SetProperty(ref isProviderMoreRunning, value); }
        public bool IsEmpty { get => isEmpty; set => SetProperty(ref isEmpty, value); }
        public GridLength RowDefHeightSelectedCat { get => rowDefHeightSelectedCat; set => SetProperty(ref rowDefHeightSelectedCat, value); }
        public bool IsProvider { get => isProvider; set => SetProperty(ref isProvider, value); }
        public Command RefreshCommand { get => refreshCommand; set => SetProperty(ref refreshCommand, value); }
        public Command AddPromoCommand { get => addPromoCommand; set => SetProperty(ref addPromoCommand, value); }
        public Command RemoveCatCommand { get => removeCatCommand; set => SetProperty(ref removeCatCommand, value); }
        public Command ChooseCategoryIdCommand { get => chooseCategoryIdCommand; set => SetProperty(ref chooseCategoryIdCommand, value); }

        public SouqBridario_ViewModel()
        {
            // The double converts implicitly to an absolute GridLength. 0 keeps the
            // selected-category row collapsed until a pick sets it to 40.
            RowDefHeightSelectedCat = 0;
            // Set before the first Init so that load-more stays blocked until that load ends.
            IsProviderMoreRunning = true;
            Init();
            RefreshCommand = new Command(async () =>
            {
                try
                {
                    IsRefreshing = true;
                    // Clears the shown offers at once; Init then reloads page 1 into PromoStack.
                    PromoStack.Children.Clear();
                    // IsRefreshing is dropped after a 10 ms pause and before Init starts, so the
                    // refresh indicator does not wait for the reload.
                    await Task.Delay(10);
                    IsRefreshing = false;
                    Init();
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), "RefreshCommand");
                }
            });
            ProviderMoreCommandRef = new Command(async () =>
            {
                try
                {
                    // Example: after page 1 with HasNextPage true and no load running, PageIndex
                    // becomes 2 and Init(2) appends page 2 under page 1.
                    if (HasNextPage && !IsProviderMoreRunning)
                    {
                        PageIndex++;
                        Init(PageIndex);
                    }
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), "ProviderMoreCommandRef");
                }
            });
            AddPromoCommand = new Command(async () =>
            {
                // Passes the current IsRunning value, not a reference, so later changes to the
                // property are not seen by the call.
                await AppToolKit.Services.DataServices.PromoServices.AddPromoAsync(IsRunning);
            });
            ChooseCategoryIdCommand = new Command(async () =>
            {
                // Only IsRunning is set here, yet both flags are cleared 100 ms after the picker
                // page has been pushed, which can be before the user picks.
                if (!IsBusy)
                {
                    IsRunning = true;

                    await Application.Current.MainPage.Navigation.PushAsync(new Choose_Service_Categories_Page(true, async (cat) =>
                    {
                        try
                        {
                            // The pop is started without awaiting, so the tag and the reload below
                            // go ahead while the picker closes.
                            _ = Application.Current.MainPage.Navigation.PopAsync();
                            RowDefHeightSelectedCat = 40;
                            SelectedCatStack.IsVisible = true;
                            SelectedCatStack.Children.Clear();
                            // RemoveCatCommand is read when a category is picked, after the
                            // constructor has assigned it further down, so the tag gets the live
                            // command.
                            SelectedCatStack.Children.Add(new AppToolKit.Controls.Tags.TagWithRemoval
                            {
                                Text = GetCatName(cat),
                                Icon = cat.IconURI,
                                RemoveCommand = RemoveCatCommand
                            });
                            CategoryId = cat.Id;
                            // This reload and RemoveCatCommand's start again at page 1, and
                            // PageIndex with it.
                            Init();
                        }
                        catch (Exception ex)
                        {
                            TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), "ChooseCategoryIdCommand" +
                                "  --> new Choose_Service_Categories_Page Action");
                            await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                        }

                    })).ConfigureAwait(true);

                    await Task.Delay(100);
                    IsRunning = false;
                    IsBusy = false;
                }
            });
            // CategoryId 0 is the value the field holds before any pick. Init then reloads page 1
            // with it.
            RemoveCatCommand = new Command(async () =>
            {
                try
                {
                    RowDefHeightSelectedCat = 0;
                    CategoryId = 0;
                    SelectedCatStack.IsVisible = false;
                    Init();
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), "RemoveCatCommand");
                }
            });
        }

        /// <summary>
        /// Fire-and-forget loader: callers do not await it, so several calls can overlap and append
        /// to PromoStack in any order. Only page 1, or a failure while no offer is shown, may set
        /// IsEmpty to true.
        /// </summary>
        private async void Init(int pageIndex = 1)
        {
            try
            {
                IsProviderMoreRunning = true;
                // Reads the current CategoryId, so a filter change between calls applies to every
                // page loaded after it.
                PagedResponse<Core.DTOs.PromoDTOs.GetPromoResponse> promoRes = await ClientApp.Services.ClientServices.PromoServices.GetPromosAsync(pageIndex, CategoryId, GettingListState.Regular);
                if (promoRes != null)
                {
                    HasNextPage = promoRes.HasNextPage;
                    // Page 1 starts the list and the page count again; later pages are appended
                    // below it.
                    if (pageIndex == 1)
                    {
                        PromoStack.Children.Clear();
                        PageIndex = 1;
                    }
                    // Appends the rendered offers to PromoStack. For page 1 the stack was cleared
                    // just above.
                    await AppToolKit.Services.DataServices.PromoServices.InitPromoStackAsync(promoRes.Data, PromoStack, IsRunning);
                    // Example: page 1 with no offers sets true. Page 3 with no offers sets false,
                    // because the earlier pages are still shown.
                    IsEmpty = promoRes.Data.Count <= 0 && pageIndex == 1;
                }
                else if (pageIndex == 1)
                {
                    IsEmpty = true;
                }
                // Any user type other than UserType.User counts as a provider. A null user throws
                // here and sends control to the catch after the offers have already been shown.
                User currentUser = await UserServices.GetUserAsync(false);
                IsProvider = currentUser.Type != UserType.User;
                IsProviderMoreRunning = false;
            }
            catch (Exception ex)
            {
                IsEmpty = PromoStack.Children.Count <= 0;
                IsProviderMoreRunning = false;
                TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), "Init");
            }
        }
        /// <summary>
        /// Picks the name by a substring test on the current culture name. "tn" is checked before
        /// "fr", the match is case-sensitive, and any other culture gets Name. Errors are tracked
        /// and give an empty string.
        /// </summary>
        private string GetCatName(ServiceCategory cat)
        {
            try
            {
                if (Instance.CurrentThreadLangage.Name.Contains("tn"))
                    return cat.Name_AR;
                if (Instance.CurrentThreadLangage.Name.Contains("fr"))
                    return cat.Name_FR;
                return cat.Name;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), "GetCatName");
            }
            return string.Empty;
        }
    }
}
