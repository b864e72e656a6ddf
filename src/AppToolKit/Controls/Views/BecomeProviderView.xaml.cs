/*
 * Walks the user from choosing a provider or company user type, through picking service
 * categories, to a confirmation step on a profile menu page. Each step is a pushed page whose
 * callback starts the next step. The profile page's callback sends the chosen child category ids
 * and user type to the user service. On success it closes the bottom sheet, cleans up the
 * navigation stack and runs the caller's menu-refresh action. On failure at any stage it shows a
 * localized toast and, where an exception was caught, tracks it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BecomeProviderView : ContentView
    {
        /// <summary>
        /// Bottom sheet closed once the request succeeds; only the two-argument constructor assigns
        /// it.
        /// </summary>
        private BottomSheet Sheet { get; set; }

        /// <summary>
        /// Supplied by the caller and invoked after a successful request so the caller can refresh
        /// its menu button.
        /// </summary>
        private System.Action UpdateMenuButtonAction { get; set; }

        public BecomeProviderView()
        {
            InitializeComponent();
            // The view model has no members of its own, so the bindings resolve only against its
            // base class.
            BindingContext = new BecomeProviderViewModel();
        }

        public BecomeProviderView( BottomSheet sheet , System.Action updateMenuButtonAction)
        {
            InitializeComponent();
            Sheet = sheet;
            UpdateMenuButtonAction = updateMenuButtonAction;
            BindingContext = new BecomeProviderViewModel();
        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Neither button enabled means no user type was chosen, so the user gets a warning
                // and no page is pushed.
                if (!providerButton.IsEnable && !companyButton.IsEnable)
                {
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["You_must_select_user_type"], InfoType.Warrning);
                    return;
                }
                await Application.Current.MainPage.Navigation.PushAsync(new Choose_Service_Categories_Page(async (list) =>
                {
                    try
                    {
                        // Only child category ids are collected, never the parents' ids: parents A
                        // (children 3, 4) and B (child 7) give [3, 4, 7], and a parent with no
                        // children adds nothing.
                        var selectedCat = new List<int>();
                        foreach (var s in list)
                        {
                            foreach (var d in s.ChildCategories)
                            {
                                selectedCat.Add(d.Id);
                            }
                        }

                        // If both buttons are enabled, the provider type wins.
                        var userType = providerButton.IsEnable ? providerButton.UserType: companyButton.UserType;

                        await Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage(true, true, async () =>
                        {
                            // The boolean result of the request picks between the success path and
                            // the error toast.
                            if (await ClientApp.Services.ClientServices._UserServices.UserServices.PutCanDoAsync(new PutCanDoRequest()
                            {
                                UserId = AppConfigCurrentUser.CurrentUser.Id,
                                NewCanDoCatIds = selectedCat,
                                UserType =  userType 
                            }))
                            {
                                // The sheet is closed first, the category page is then dropped
                                // from the stack through its static instance, and the profile page
                                // is popped, so that going back does not return to either page.
                                Sheet.CloseSheetAsync(true);
                                Application.Current.MainPage.Navigation.RemovePage(Choose_Service_Categories_Page.PageInstance);
                                Application.Current.MainPage.Navigation.PopAsync(true);
                                // The menu is refreshed only after the navigation cleanup, once
                                // the new user type is saved.
                                UpdateMenuButtonAction.Invoke();

                                AppServices.TrackServices.TrackEvent($"User turned type as a {userType}", "BecomeProviderView", "new Choose_Service_Categories_Page Action", true);
                                await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["your_request_provider_successfully"], InfoType.Sucess);
                            }
                            else
                            {
                                await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_wrong_updating_services"], InfoType.Error);

                            }
                        })).ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        // Catches failures while building the id list or pushing the profile page
                        // inside the category callback.
                        await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        AppServices.TrackServices.TrackException(ex, "BecomeProviderView", "NextButton_Clicked  --> new Choose_Service_Categories_Page Action");
                    }
                })).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                // Catches failures from the first page push or the warning toast.
                await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(ex, "BecomeProviderView", "NextButton_Clicked");
            }
        }
    }

    /// <summary>
    /// Has no state or commands beyond what the base view model provides.
    /// </summary>
    public class BecomeProviderViewModel : BaseViewModel
    {
        public BecomeProviderViewModel()
        {
        }
    }
}
