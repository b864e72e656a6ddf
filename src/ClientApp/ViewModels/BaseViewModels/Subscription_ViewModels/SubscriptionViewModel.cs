/*
 * Drives the subscription offer screen: Init loads the offers from SubscriptionServices, sorted by
 * ascending TotalPrice, into Subscriptions and keeps the first as LowestPrice. The user picks an
 * offer with a checkbox or a carousel swipe, and both commands switch off the previously chosen
 * offer and record the new one in LastSelectedResponse. The checkout command opens
 * SubsCheckOutPage as a modal with that offer, the cheapest offer and a payment command. The
 * payment command requests a payment for the selected offer and pushes PaymentSubsPage with the
 * response. A separate command, guarded by IsBusy, opens the sales agent contact list in a bottom
 * sheet.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Frames;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.Shared.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Subscription_ViewModels
{
    public class SubscriptionViewModel : BaseViewModel
    {
        #region Public Members
        /// <summary>
        /// Declared with new, so it hides any inherited Benefits member; the localized strings are
        /// looked up once when the view model is built, so a later language switch does not change
        /// this list.
        /// </summary>
        public new List<string> Benefits { get; set; } = new List<string>
        {
            // Pro Badge , Unlimited Call , Unlimited Chat , Unlimited Promo Access , Unlimited Souq Access
            // Unlimited Client publications , Unlimited Client notifications for published ads 
            // 20km exposure instead of 5km , 2 boost promos per month , 2 boost profile per month

            LanguageServices.Instance.Resources["Badge_pro"],
            LanguageServices.Instance.Resources["Unlimited_calls"],
            LanguageServices.Instance.Resources["Unlimited_customer_chat"],
            LanguageServices.Instance.Resources["Unlimited_promo_access"],
            LanguageServices.Instance.Resources["Unlimited_Bridario_Souq_access"],
            LanguageServices.Instance.Resources["Unlimited_client_publishing_access"],
            LanguageServices.Instance.Resources["Unlimited_customer_publication_notification"],
            LanguageServices.Instance.Resources["Customer_exposure_20km_instead_5km"],
            LanguageServices.Instance.Resources["Two_boost_promo_Per_month"],
            LanguageServices.Instance.Resources["two_boost_profile_per_month"]
        };

        ObservableCollection<GetSubscriptionOfferItem> subscriptions;
        public ObservableCollection<GetSubscriptionOfferItem> Subscriptions
        {
            get => subscriptions;
            set
            {
                SetProperty(ref subscriptions, value);
            }
        }

        /// <summary>
        /// Cheapest offer by TotalPrice, or null when no offers came back; passed to
        /// SubsCheckOutPage alongside the selected offer.
        /// </summary>
        GetSubscriptionOfferItem lowestPrice;
        public GetSubscriptionOfferItem LowestPrice
        {
            get => lowestPrice;
            set
            {
                SetProperty(ref lowestPrice, value);
            }
        }

        /// <summary>
        /// Index within Subscriptions of the offer last picked with a checkbox; -1 if that offer is
        /// not in the collection.
        /// </summary>
        int position;
        public int Position
        {
            get => position;
            set
            {
                SetProperty(ref position, value);
            }
        }

        private Command selectPackCommand;
        public Command SelectPackCommand
        {
            get => selectPackCommand;
            set
            {
                SetProperty(ref selectPackCommand, value);
            }
        }

        private Command getAgentsContactsCommand;
        public Command GetAgentsContactsCommand
        {
            get => getAgentsContactsCommand;
            set
            {
                SetProperty(ref getAgentsContactsCommand, value);
            }
        }

        private Command getCheckOutPageCommand;
        public Command GetCheckOutPageCommand
        {
            get => getCheckOutPageCommand;
            set
            {
                SetProperty(ref getCheckOutPageCommand, value);
            }
        }

        private Command carouselItemChangedCommand;
        public Command CarouselItemChangedCommand
        {
            get => carouselItemChangedCommand;
            set
            {
                SetProperty(ref carouselItemChangedCommand, value);
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Offer the user picked last, shared by the selection, carousel and checkout commands; it
        /// counts as a valid choice for checkout only while its IsEnable is true.
        /// </summary>
        GetSubscriptionOfferItem LastSelectedResponse { get; set; }
        #endregion

        #region Constructor
        public SubscriptionViewModel()
        {
            Init();

            SelectPackCommand = new Command<SubsCheckBox>((pack) =>
            {
                try
                {
                    // Switches the previous offer off before the new one is recorded; picking the
                    // same offer again leaves its IsEnable as it is.
                    if (LastSelectedResponse != null && pack.SubsOffer != LastSelectedResponse)
                    {
                        LastSelectedResponse.IsEnable = false;
                    }

                    LastSelectedResponse = pack.SubsOffer;
                    Position = Subscriptions.IndexOf(pack.SubsOffer);
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "SubscriptionViewModel", "SelectPackCommand");
                }
            });

            GetCheckOutPageCommand = new Command(async () =>
            {
                try
                {
                    // Without an enabled selection the user gets a warning toast and no page
                    // opens.
                    if (LastSelectedResponse != null && LastSelectedResponse.IsEnable)
                    {
                        TrackServices.TrackEvent($"Selected Subscription offer is \"{LastSelectedResponse.PackName} \" ", "SubscriptionViewModel", "GetCheckOutPageCommand");
                        TrackServices.TrackEvent($"Selected Subscription offer costs \"{LastSelectedResponse.TotalPrice} \" ", "SubscriptionViewModel", "GetCheckOutPageCommand");
                        // The payment command passed here reads LastSelectedResponse when it runs,
                        // not when the page is created, so it uses whatever offer is selected at
                        // confirm time.
                        await App.Current.MainPage.Navigation.PushModalAsync(new SubsCheckOutPage(LastSelectedResponse, new Command(async () =>
                        {
                            try
                            {
                                IsRunning = true;
                                var payReq = await SubscriptionServices.PaySubsAsync(LastSelectedResponse.Id);
                                // A null response pushes nothing, and IsRunning is still cleared.
                                if (payReq != null)
                                {
                                    await App.Current.MainPage.Navigation.PushAsync(new PaymentSubsPage(payReq));
                                }
                                IsRunning = false;
                            }
                            catch (Exception ex)
                            {
                                IsRunning = false;
                                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                                TrackServices.TrackException(ex, "SubscriptionViewModel", "SelectPackCommand");
                            }
                        }), LowestPrice)).ConfigureAwait(true);
                    }
                    else
                    {
                        await ToastServices.DisplayToastAsync(Resources["You_must_choose_pack"], InfoType.Warrning);
                    }
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "SubscriptionViewModel", "GetCheckOutPageCommand");
                }
            });

            CarouselItemChangedCommand = new Command<GetSubscriptionOfferItem>((pack) =>
            {
                try
                {
                    // Same switch-off step as SelectPackCommand, but this path also enables the
                    // new offer, so after a swipe the shown offer is valid for checkout straight
                    // away; a null pack throws on the next line and is only logged.
                    if (LastSelectedResponse != null && pack != LastSelectedResponse)
                    {
                        LastSelectedResponse.IsEnable = false;
                    }
                    pack.IsEnable = true;
                    LastSelectedResponse = pack;
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "SubscriptionViewModel", "GetSubscriptionOfferResponse");
                }
            });

            GetAgentsContactsCommand = new Command<BottomSheet>(async (sheet) =>
            {
                try
                {
                    // IsBusy stops a second tap from opening the contact list again while the
                    // first call is still pending.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        IsRunning = true;
                        await AppSupportServices.OpenSalesAgentContactListAsync(sheet);
                        IsRunning = false;
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    // Both flags are cleared before the toast so the command can be used again
                    // after a failure.
                    IsBusy = false;
                    IsRunning = false;
                    TrackServices.TrackException(ex, "SubscriptionViewModel", "GetAgentsContactsCommand");
                    await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                }
            });

        }
        #endregion

        #region Public Methods
        public async void Init()
        {
            try
            {
                IsRunning = true;

                // A fresh empty collection is assigned before the await, so bindings show an empty
                // list while the offers load.
                Subscriptions = new ObservableCollection<GetSubscriptionOfferItem>();
                // Sorting by ascending TotalPrice puts the cheapest offer first, e.g. totals 30,
                // 10, 20 become 10, 20, 30, and LowestPrice is the offer priced 10.
                var subscriptionsResponse = (await SubscriptionServices.GetSubsOffersAsync()).OrderBy(s => s.TotalPrice).ToCastedList(s => new GetSubscriptionOfferItem(s));
                LowestPrice = subscriptionsResponse.FirstOrDefault();
                // Items are added one by one to the collection already assigned, so each Add
                // raises its own change notification.
                foreach (var item in subscriptionsResponse)
                {
                    Subscriptions.Add(item);
                }
                IsRunning = false;
            }
            catch (Exception ex)
            {
                // On failure the list stays empty or partly filled, and the error is only logged.
                IsRunning = false;
                TrackServices.TrackException(ex, "SubscriptionViewModel", "Init");
            }
        }
        #endregion
    }
}
