/*
 * Loads the providers for a chosen service category into static state shared with
 * IndependentProviderViewModel. Building an instance replaces the static GetProvidersCommandRef,
 * so the newest instance handles category selections. For each category it records it and reads
 * the user's address, then clears the old list. It then queries providers by category id and the
 * address coordinates, setting the normal list, the boosted list and the banners. When there is no
 * response it sets empty lists instead, and promotions are requested either way. With no address
 * it pops the page and asks the user to set one.
 */
using System;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.Services;
using ClientServices = Bridario.MobileApp.Client.ClientApp.Services.ClientServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderPerCategoryViewModels
{
    public class ProviderPerCategoryViewModel : BaseViewModel
    {
        /// <summary>
        /// The command is static so other code can start a load without holding this instance, and
        /// each new instance overwrites it.
        /// </summary>
        public static Command GetProvidersCommandRef { get; set; }
        public static Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate.ServiceCategory LastSelectedCategory { get; set; }
        private Core.DTOs.ClientDTO.UserDTOs.Provider.GerProvidersResponse GerProviders { get; set; }
        public ProviderPerCategoryViewModel()
        {
            //Getting Providers command
            GetProvidersCommandRef = new Command<Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate.ServiceCategory>((Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate.ServiceCategory cat) =>
            {
                GetProviders(cat);
            });
        }

        //Getting Providers 
        private async void GetProviders(Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate.ServiceCategory cat)
        {
            // Because GetProviders is async void, exceptions can't reach the caller, so they are
            // caught here.
            try
            {
                // The category is stored before the address lookup, so it stays set even when
                // loading fails or no address exists.
                LastSelectedCategory = cat;
                Core.AggregateModels.ClientAggregateModels.UserAggregate.Address address = await ClientServices._UserServices.UserServices.GetUserAddressAsync();
                if (address != null)
                {
                    //Init the per category 
                    IndependentProviderViewModel.CategoryRef = cat;
                    //Clear and get new Providers
                    IndependentProviderViewModel.ClearProviderListCommandRef.Execute(null);

                    //Getting the new Providers
                    GerProviders = await ClientServices.ProviderFindServices.FindProvidersPerCategoryAsync(cat.Id,  address.Longitude, address.Latitude);
                    // A null response sets empty normal and boosted lists so no stale providers
                    // remain, and banners are not requested in that case.
                    if (GerProviders != null)
                    {
                        //Set the new Providers
                        IndependentProviderViewModel.SetProviderListCommandRef.Execute(GerProviders.Providers);
                        //Set boost
                        IndependentProviderViewModel.SetBoostProviderListCommandRef.Execute(GerProviders.BoostProviders);
                        //Getting Banners
                        IndependentProviderViewModel.InitBannersCommandRef.Execute(cat.Id);
                    }
                    else
                    {
                        IndependentProviderViewModel.SetProviderListCommandRef.Execute(new System.Collections.Generic.List<Core.DTOs.ClientDTO.UserDTOs.Provider.ProviderItemResponse>());
                        IndependentProviderViewModel.SetBoostProviderListCommandRef.Execute(new System.Collections.Generic.List<Core.DTOs.ClientDTO.UserDTOs.Provider.BoostProviderItemResponse>());
                    }
                    //Promotion
                    PromoViewModel.GetPromoCommandRef.Execute(cat);
                }
                else
                {
                    // The page is popped before the toast, so the warning appears on the previous
                    // page.
                    await Application.Current.MainPage.Navigation.PopAsync(true);
                    await AppToolKit.Services.AppServices.ToastServices.DisplayToastAsync(Resources["problem_in_ur_add_please_set_ur_add"], AppToolKit.Enums.InfoType.Warrning);
                }
                // This event is logged on both the found and the missing-address paths, but not
                // after an exception.
                AppToolKit.Services.AppServices.TrackServices.TrackEvent($"Gettting Providers per Category {cat.Name} with Id: {cat.Id}", "ProviderPerCategoryViewModel", "GetProviders", true);
            }
            catch (Exception ex)
            {
                // Exceptions are only tracked, and the user sees no message.
                AppToolKit.Services.AppServices.TrackServices.TrackException(ex, "IndependentProviderViewModel", "GetProviders");
            }
        }
    }
}
