/*
 * Shows the user's recently called providers and lets them rate one or dismiss the list. Init
 * loads the providers from UserServices and fills the page's static Stack with horizontal rows of
 * peek views, each bound to RateProviderCommand. Rating an unrated provider opens a bottom sheet
 * whose save callback posts the rate. An already rated provider, or a completed save, goes to
 * TraceStateAsync, which clears the stored list, marks the call as matched and pops the page.
 * NotNowCommand clears the list and pops without touching the matching status.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views.Rate;
using Bridario.MobileApp.Client.AppToolKit.Extensions;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderProfile_ViewModels
{
    public class PreviewsProviders_ViewModel : BaseViewModel
    {

        Command rateProviderCommand;
        public Command RateProviderCommand
        {
            get => rateProviderCommand;
            set => SetProperty(ref rateProviderCommand, value);
        }
        Command notNowCommand;
        public Command NotNowCommand
        {
            get => notNowCommand;
            set => SetProperty(ref notNowCommand, value);
        }

        /// <summary>
        /// Static, so every construction replaces it and it always runs Init on the most recently
        /// created instance.
        /// </summary>
        public static Command InitCommand { set; get; }
        public PreviewsProviders_ViewModel()
        {
            // Expects a ProviderRecentCalledItem parameter; a null one throws at IsAlreadyRated
            // and is only logged below.
            RateProviderCommand = new Command<ProviderRecentCalledItem>(async (ProviderRecentCalledItem provider) =>
            {
                try
                {
                    if (!provider.IsAlreadyRated)
                    {
                        // Control leaves this command once the sheet opens; the rest of the flow
                        // runs inside the save callback passed to AddRateView.
                        await PreviewsProvidersPage.BottomSheet.
                            OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_LARGE, new AddRateView(provider.Name, provider.Picture, provider.OtherServices,
                            async (PostRateRequest rate) =>
                            {
                                try
                                {
                                    User user = await UserServices.GetUserAsync(false);
                                    // The rate is filled with both ids here, so AddRateView only
                                    // supplies the rating content.
                                    rate.RatedForId = provider.Id;
                                    rate.RatedById = user.Id;
                                    // A false result still closes the sheet and runs
                                    // TraceStateAsync, so the call is marked matched either way;
                                    // only an exception skips both.
                                    if (await UserServices.PostRateAsync(rate))
                                    {
                                        TrackServices.TrackEvent($"Add rate to Provider {provider.Id}", "PreviewsProviders_ViewModel", "AddRateCommand --> save action");
                                        // Not awaited, so the sheet starts closing while the toast
                                        // shows.
                                        ToastServices.DisplayToastAsync(Resources["rate_added_successfully"], InfoType.Sucess);
                                    }
                                    else
                                    {
                                        ToastServices.DisplayToastAsync(Resources["something_wrong_saving_rate"], InfoType.Error);
                                    }
                                    await PreviewsProvidersPage.BottomSheet.CloseSheetAsync(true);
                                    await TraceStateAsync(provider);
                                }
                                catch (Exception ex)
                                {
                                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                                    TrackServices.TrackException(ex, "PreviewsProviders_ViewModel", "AddRateCommand --> save action");
                                }
                            }), dimBackground: true)
                            .ConfigureAwait(true);
                        // Stops the unrated path from tracing immediately; tracing waits for the
                        // save callback.
                        return;
                    }
                    // Reached only for providers already rated, which skip the sheet and go
                    // straight to the matched state.
                    await TraceStateAsync(provider);
                }
                catch (Exception e)
                {
                    TrackServices.TrackException(e, "PreviewsProviders_ViewModel", "RateProviderCommand");
                }

            });

            NotNowCommand = new Command(async () =>
            {
                try
                {
                    // Unlike TraceStateAsync, no matching status is written here.
                    await UserServices.ClearPreviewsCalledProviderAsync();
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                catch (Exception e)
                {
                    TrackServices.TrackException(e, "PreviewsProviders_ViewModel", "NotNowCommand");
                }
            });

            InitCommand = new Command(Init);
        }

        List<ProviderRecentCalledItem> Providers { set; get; }
        async void Init()
        {
            try
            {
                Providers = await UserServices.GetPreviewsCalledProviderAsync();

                // Waits once, for 50 ms, for the page to create its Stack; the check is not
                // repeated.
                if (PreviewsProvidersPage.Stack == null)
                    await Task.Delay(50);

                InitPreviewCalledProviderView();
            }
            catch (Exception e)
            {

                TrackServices.TrackException(e, "PreviewsProviders_ViewModel", "Init");
            }
        }

        async void InitPreviewCalledProviderView()
        {
            var flag = false;
            StackLayout stack = null;
            var count = 0;
            // Column width used only on tablets to work out how many peek views fit in a row.
            double x_phone = 90, x_tablet = 150;
            var x = DeviceInfo.Idiom == DeviceIdiom.Phone ? x_phone : x_tablet;
            // Phones always get 2 per row. On tablets, a Stack 620 wide gives 620 / 150 = 4 per
            // row; a Stack narrower than 150, including the -1 Width Xamarin.Forms reports before
            // layout, gives 0 and falls back to 5.
            var arrangedBy = 2;
            if (DeviceInfo.Idiom != DeviceIdiom.Phone)
            {

                var div = (int)(PreviewsProvidersPage.Stack.Width / x);
                if (div < 1) arrangedBy = 5; else arrangedBy = div;
            }
            // Clears earlier rows so that running Init again does not duplicate them.
            PreviewsProvidersPage.Stack?.Children.Clear();
            foreach (var provider in Providers)
            {


                // Flag is true only when the latest row has just been added. With 5 providers and
                // 2 per row, rows of 2 and 2 are added inside the loop and the leftover row of 1
                // is added after it.
                flag = false;
                // A count of 0 starts a new horizontal row; the variable stack keeps the row being
                // filled.
                if (count == 0)
                {
                    stack = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 30 };
                }
                stack.Children.Add(new UserProfilePeekView()
                {
                    PreviewCalledProvider = provider,
                    Command = RateProviderCommand,
                    WidthRequest = 140
                });
                count++;
                if (count.Equals(arrangedBy))
                {
                    PreviewsProvidersPage.Stack.Children.Add(stack);
                    count = 0;
                    flag = true;
                }
            }
            // Adds a partial last row. With no providers, stack stays null and nothing is added.
            if (!flag && stack != null)
            {
                PreviewsProvidersPage.Stack.Children.Add(stack);
            }
            await Task.Delay(50);
        }

        /// <summary>
        /// The steps run in order, so a failure in one skips the rest. For example, if the status
        /// update throws, the list is already cleared but the page stays open.
        /// </summary>
        public async Task TraceStateAsync(ProviderRecentCalledItem provider)
        {
            try
            {
                await UserServices.ClearPreviewsCalledProviderAsync();
                await UserServices.PutMatchingStatusAsync(provider.CallId, MatchingStatus.Matched);
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception e)
            {

                TrackServices.TrackException(e, "PreviewsProviders_ViewModel", "TraceStateAsync");
            }
        }
    }
}
