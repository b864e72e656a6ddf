/*
 * Handles promo UI actions: building rows of tappable promo cards, opening a promo's detail page,
 * and starting promo creation once the user's profile and identity allow it. Card taps go through
 * PromoClickedAsync, which loads the full promo by id and pushes PromoDetails_Page. The shared
 * static IsBusy flag drops a tap while another tap from any card built here is still being
 * handled. AddPromoAsync either opens AddModifyPromo_Page directly or shows a confirmation popup
 * whose confirm button sends the user to the step still missing. Failures are tracked through
 * TrackServices.
 */
using FFImageLoading.Forms;
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.PromoItem;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;

namespace Bridario.MobileApp.Client.AppToolKit.Services.DataServices
{
    public static class PromoServices
    {
        #region PROPERTIES
        /// <summary>
        /// This flag is shared by every card that InitPromoStackAsync builds, across all its calls.
        /// It stays set for the length of one PromoClickedAsync call.
        /// </summary>
        public static bool IsBusy { get; set; }
        #endregion

        #region COMMANDS

        /// <summary>
        /// Fetches the detailed promo by the card's id rather than reusing the card's data. A null
        /// result gives an error toast instead of navigation.
        /// </summary>
        public static async Task PromoClickedAsync(PromoItem promoItem)
        {
            try
            {
                // promoItem.Promo must not be null. If it is, the exception ends in the catch
                // below and the user sees the error toast.
                var getPromo = await Client.ClientApp.Services.ClientServices.PromoServices.GetDetailedByIdAsync(promoItem.Promo.Id).ConfigureAwait(true);

                if (getPromo != null)
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new PromoDetails_Page(getPromo)).ConfigureAwait(true);
                }
                else
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                          infoType: Enums.InfoType.Error).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                // The exception is tracked under the MyPromo_ViewModel name and the
                // IsPromoEnableCommand label, not under this class.
                TrackServices.TrackException(ex, nameof(Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels.MyPromo_ViewModel), "IsPromoEnableCommand");

                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                      infoType: Enums.InfoType.Error).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Lays promos out two per horizontal row, below the rows the stack already holds; for
        /// example 5 promos give rows of 2, 2 and 1.
        /// </summary>
        public static async Task InitPromoStackAsync(List<GetPromoResponse> promos, StackLayout stack, bool IsRunning)
        {
            try
            {
                // Records whether the last promo closed a full row. After the loop it is false
                // only when the row in progress has not been attached yet.
                bool isAdded = false;

                // The row currently being filled. It is replaced each time comptStack returns to
                // 0.
                StackLayout refStack = null;

                // Counts the cards in the current row; it runs from 0 to 2.
                int comptStack = 0;

                foreach (var item in promos)
                {
                    isAdded = false;

                    if (comptStack == 0)
                    {
                        refStack = new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 10
                        };
                    }

                    // Each card gets its own command, but all of the commands share
                    // PromoServices.IsBusy.
                    refStack.Children.Add(new PromoItem()
                    {
                        Promo = item,
                        IsModifyVisibilityEnable = false,
                        ClickedCommand = new Command<PromoItem>(async (PromoItem promoItem) =>
                        {
                            // A tap that arrives while IsBusy is set is dropped, not queued.
                            if (!IsBusy)
                            {
                                IsBusy = true;
                                IsRunning = true;

                                await PromoClickedAsync(promoItem).ConfigureAwait(true);

                                IsRunning = false;
                                IsBusy = false;
                            }
                        })
                    });

                    comptStack += 1;

                    // With 3 promos, the second one closes the first row, which is attached, and
                    // comptStack resets. The third starts a new row that is attached after the
                    // loop.
                    if (comptStack == 2)
                    {
                        stack.Children.Add(refStack);
                        comptStack = 0;
                        isAdded = true;

                        // The method awaits 50 ms after each full row is attached, so rows appear
                        // one after another. A trailing half row is added without a pause.
                        await Task.Delay(50);
                    }

                }

                // An empty list leaves refStack null, so nothing is added.
                if (!isAdded && refStack != null)
                {
                    stack.Children.Add(refStack);
                }
            }
            catch (Exception ex)
            {
                // The exception is tracked under the MyPromo_ViewModel name, not under this class.
                TrackServices.TrackException(ex, nameof(Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels.MyPromo_ViewModel), "InitPromoStackAsync");
            }
        }

        /// <summary>
        /// Reads the current user with false passed to GetUserAsync. It then checks profile
        /// completion and identity status before choosing between the creation page and the popup.
        /// </summary>
        public async static Task AddPromoAsync(bool isRunning)
        {
            try
            {

                var user = await UserServices.GetUserAsync(false).ConfigureAwait(true);

                // The value is compared as a fraction: 0.69 is blocked and 0.7 passes. A null user
                // or Statistics throws here, and the outer catch only tracks it.
                var isProfileNotComplete = user.Statistics.ProfileCompletedPerPercent < 0.7;

                var isIdentityNotConfirmed = user.IdentityStatus == IdentityStatus.NotConfirmed;

                // Both checks must pass. If either fails, the completion popup is shown instead.
                if (!isProfileNotComplete && !isIdentityNotConfirmed)
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AddModifyPromo_Page()).ConfigureAwait(true); ;
                }
                else
                {
                    // The popup is pushed with animation. Each of its buttons pops it before doing
                    // anything else.
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushPopupAsync(new PopupView(new ConfirmView(
                                                                                                title: LanguageServices.Instance.Resources["Profile_Completion"],
                                                                                                description: LanguageServices.Instance.Resources["Before_creating_promo"],
                                                                                                confirmTextButton: LanguageServices.Instance.Resources["Complete"],
                                                                                                cancelAction: new Action(async () =>
                                                                                                {
                                                                                                    // These async lambdas run as fire-and-forget
                                                                                                    // Actions, so the outer catch never sees their
                                                                                                    // exceptions. Each one therefore catches its own.
                                                                                                    try
                                                                                                    {
                                                                                                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopPopupAsync(true).ConfigureAwait(true);
                                                                                                    }
                                                                                                    catch (Exception ex)
                                                                                                    {
                                                                                                        Client.AppToolKit.Services.AppServices.TrackServices.TrackException(ex, nameof(PromoServices), "AddPromoAsync --> Cancel Action");
                                                                                                    }
                                                                                                }),
                                                                                                confirmMethod: new Action(async () =>
                                                                                                {
                                                                                                    try
                                                                                                    {
                                                                                                        isRunning = true;

                                                                                                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopPopupAsync(true).ConfigureAwait(true);

                                                                                                        // Profile completion is checked first, so a user who
                                                                                                        // fails both checks is sent to ProfileMenuPage, not
                                                                                                        // to VerifyIdentityPage.
                                                                                                        if (isProfileNotComplete)
                                                                                                        {
                                                                                                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage(true)).ConfigureAwait(true);
                                                                                                        }
                                                                                                        else if (isIdentityNotConfirmed)
                                                                                                        {
                                                                                                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new VerifyIdentityPage()).ConfigureAwait(true);
                                                                                                        }

                                                                                                        isRunning = false;

                                                                                                    }
                                                                                                    catch (Exception ex)
                                                                                                    {
                                                                                                        isRunning = false;

                                                                                                        Client.AppToolKit.Services.AppServices.TrackServices.TrackException(ex, nameof(PromoServices), "AddPromoAsync --> Complete Action");
                                                                                                    }
                                                                                                }))), true).ConfigureAwait(true);
                }

            }
            catch (Exception ex)
            {
                // This outer catch only tracks the exception; the user sees no toast.
                TrackServices.TrackException(ex, nameof(PromoServices), "AddPromoAsync");
            }
        }

        #endregion
    }
}
