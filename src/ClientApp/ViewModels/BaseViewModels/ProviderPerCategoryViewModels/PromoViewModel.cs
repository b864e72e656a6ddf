/*
 * Backs the promo tab of a category. GetPromoCommandRef stores the category in static CategoryRef,
 * fetches that category's promos and rebuilds the static PromoStack imported from Promo_Page.
 * RefreshCommand runs that same command again for the stored category. Both static members are
 * overwritten by every new instance.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Xamarin.Forms;
using static Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page.TabbedPages.Promo_Page;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderPerCategoryViewModels
{
    public class PromoViewModel: BaseViewModel
    {
        #region ============================================ PROPERTIES ============================================

        #region ---------- Static ----------
        public static ServiceCategory CategoryRef { get; set; }
        public static Command GetPromoCommandRef { get; set; }
        #endregion
        #region ---------- Binding ----------

        bool isProviderMoreRunning;
        bool isEmpty;
        Command refreshCommand;

        public bool IsProviderMoreRunning
        {
            get => isProviderMoreRunning;
            set => SetProperty(ref isProviderMoreRunning, value); 
        }
        public bool IsEmpty
        {
            get => isEmpty;
            set => SetProperty(ref isEmpty, value);
        }
        public Command RefreshCommand
        {
            get => refreshCommand;
            set => SetProperty(ref refreshCommand, value);
        }
        #endregion
        #endregion

        public PromoViewModel()
        {
            IsProviderMoreRunning = true;
            // GetPromoAsync catches its own errors, so the loading flag is normally cleared on the
            // line after it returns.
            GetPromoCommandRef = new Command<ServiceCategory>(async(cat) => 
            {
                try
                {
                    CategoryRef = cat;
                    IsProviderMoreRunning = true;
                    await GetPromoAsync();
                    IsProviderMoreRunning = false;
                }
                catch (Exception ex)
                {
                    IsEmpty = true;
                    IsProviderMoreRunning = false;
                    TrackServices.TrackException(ex, "GetPromoCommandRef", "GetPromoCommandRef");
                }
            });
            // Execute does not wait for the async command, so IsRunning is cleared again at once,
            // before the promos finish loading.
            RefreshCommand = new Command(() => 
            {
                    IsRunning = true;
                    GetPromoCommandRef.Execute(CategoryRef);
                    IsRunning = false;
            });
        }
        private async Task GetPromoAsync()
        {
            try
            {
                // CategoryRef must already be set by GetPromoCommandRef; if it is null, the error
                // is caught below and the tab shows as empty.
                var promoList = await PromoServices.GetPromosByCategoryAsync(CategoryRef.Id);
                if (promoList != null)
                {
                    // The old promos are cleared only when a list comes back. An empty list clears
                    // the stack and sets IsEmpty, while a null result leaves the old promos in
                    // place and sets IsEmpty.
                    PromoStack.Children.Clear();
                    IsEmpty = promoList.Count <= 0;
                    // IsRunning is passed as its current bool value, so later changes to the
                    // property do not reach this call.
                    await AppToolKit.Services.DataServices.PromoServices.InitPromoStackAsync(promoList, PromoStack, IsRunning);
                }
                else
                    IsEmpty = true;
            }
            catch (Exception ex)
            {
                IsEmpty = true;
                IsProviderMoreRunning = false;
                TrackServices.TrackException(ex, "GetPromoCommandRef", "GetPromoCommandRef");
            }
        }
    }
}
