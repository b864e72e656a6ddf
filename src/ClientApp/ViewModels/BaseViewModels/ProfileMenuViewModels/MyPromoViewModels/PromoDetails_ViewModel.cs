/*
 * Fills the details screen for one promo. The static InitPromoCommand passes a
 * GetPromoDetailedByIdResponse to Init. Init stores it in Promo and copies its fields into
 * bindable properties. It also works out the price and rating display values, adds the other
 * promos to the page's static OtherPromoStack, and finally checks whether the current user owns
 * the promo. The other commands work on the stored Promo: opening the provider's profile, opening
 * another promo on a new details page, editing this promo, and chatting with or calling the
 * provider. Chat and call show a signup alert for temporary accounts. Promo stays null until Init
 * runs, so every command that reads it depends on InitPromoCommand having been executed first.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.PromoItem;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels
{
    public class PromoDetails_ViewModel : BaseViewModel
    {
        #region Props

        /// <summary>
        /// Static, and each constructor replaces it with a command bound to the new instance, so
        /// executing it fills the most recently created view model.
        /// </summary>
        public static Command InitPromoCommand { get; set; }

        private ObservableCollection<string> pictureList;
        public ObservableCollection<string> PictureList
        {
            get => pictureList;
            set => SetProperty(ref pictureList, value);
        }

        /// <summary>
        /// Set in Init from the number of entries in PictureList.
        /// </summary>
        private int pictureCount;
        public int PictureCount
        {
            get => pictureCount;
            set => SetProperty(ref pictureCount, value);
        }

        private PromoStatus promoStatus;
        public PromoStatus PromoStatus
        {
            get => promoStatus;
            set => SetProperty(ref promoStatus, value);
        }

        private string promoName;
        public string PromoName
        {
            get => promoName;
            set => SetProperty(ref promoName, value);
        }

        private string promoAddress;
        public string PromoAddress
        {
            get => promoAddress;
            set => SetProperty(ref promoAddress, value);
        }

        private double promoPrice;
        public double PromoPrice
        {
            get => promoPrice;
            set => SetProperty(ref promoPrice, value);
        }

        private double regularPrice;
        public double RegularPrice
        {
            get => regularPrice;
            set => SetProperty(ref regularPrice, value);
        }

        /// <summary>
        /// True only when Price and RegularPrice differ; see the pricing step in Init.
        /// </summary>
        private bool isRegularPriceVisible;
        public bool IsRegularPriceVisible
        {
            get => isRegularPriceVisible;
            set => SetProperty(ref isRegularPriceVisible, value);
        }

        private int totalView;
        public int TotalView
        {
            get => totalView;
            set => SetProperty(ref totalView, value);
        }

        private string createdDate;
        public string CreatedDate
        {
            get => createdDate;
            set => SetProperty(ref createdDate, value);
        }

        private ProviderItemResponse provider;
        public ProviderItemResponse Provider
        {
            get => provider;
            set => SetProperty(ref provider, value);
        }

        private string description;
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        private double qualityServiceRate;
        public double QualityServiceRate
        {
            get => qualityServiceRate;
            set => SetProperty(ref qualityServiceRate, value);
        }

        /// <summary>
        /// Init divides the rate by 5.0, so a rate of 4.0 gives 0.8. The other three per-percent
        /// properties are worked out the same way.
        /// </summary>
        private double qualityServiceRatePerPercent;
        public double QualityServiceRatePerPercent
        {
            get => qualityServiceRatePerPercent;
            set => SetProperty(ref qualityServiceRatePerPercent, value);
        }

        private double serviceCostRate;
        public double ServiceCostRate
        {
            get => serviceCostRate;
            set => SetProperty(ref serviceCostRate, value);
        }

        private double serviceCostRatePerPercent;
        public double ServiceCostRatePerPercent
        {
            get => serviceCostRatePerPercent;
            set => SetProperty(ref serviceCostRatePerPercent, value);
        }

        private double ponctualityRate;
        public double PonctualityRate
        {
            get => ponctualityRate;
            set => SetProperty(ref ponctualityRate, value);
        }

        private double ponctualityRatePerPercent;
        public double PonctualityRatePerPercent
        {
            get => ponctualityRatePerPercent;
            set => SetProperty(ref ponctualityRatePerPercent, value);
        }

        private double politenessRate;
        public double PolitenessRate
        {
            get => politenessRate;
            set => SetProperty(ref politenessRate, value);
        }

        private double politenessRatePerPercent;
        public double PolitenessRatePerPercent
        {
            get => politenessRatePerPercent;
            set => SetProperty(ref politenessRatePerPercent, value);
        }

        /// <summary>
        /// Filled from the promo's TotalRates, not from the provider's note count.
        /// </summary>
        private int totalNotes;
        public int TotalNotes
        {
            get => totalNotes;
            set => SetProperty(ref totalNotes, value);
        }

        private double rate;
        public double Rate
        {
            get => rate;
            set => SetProperty(ref rate, value);
        }

        /// <summary>
        /// Set at the end of Init by comparing the current user's Id with the promo's ProviderId.
        /// It stays false if any earlier step in Init throws.
        /// </summary>
        private bool isMyPromo;
        public bool IsMyPromo
        {
            get => isMyPromo;
            set => SetProperty(ref isMyPromo, value);
        }

        private Command getProviderProfileCommand;
        public Command GetProviderProfileCommand
        {
            get => getProviderProfileCommand;
            set => SetProperty(ref getProviderProfileCommand, value);
        }

        private Command promoClickedCommand;
        public Command PromoClickedCommand
        {
            get => promoClickedCommand;
            set => SetProperty(ref promoClickedCommand, value);
        }

        private Command modifyPromoCommand;
        public Command ModifyPromoCommand
        {
            get => modifyPromoCommand;
            set => SetProperty(ref modifyPromoCommand, value);
        }

        private Command openChatCommand;
        public Command OpenChatCommand
        {
            get => openChatCommand;
            set => SetProperty(ref openChatCommand, value);
        }

        private Command callCommand;
        public Command CallCommand
        {
            get => callCommand;
            set => SetProperty(ref callCommand, value);
        }

        /// <summary>
        /// The response last passed to Init, used by the modify, chat, call and profile-logging
        /// paths; it is null before Init runs.
        /// </summary>
        private GetPromoDetailedByIdResponse Promo { get; set; }

        #endregion

        #region Ctor

        public PromoDetails_ViewModel()
        {

            #region Commands

            // Init is async void, so this command returns before the current-user lookup at the
            // end of Init has finished.
            InitPromoCommand = new Command<GetPromoDetailedByIdResponse>((promo) =>
            {

                Init(promo);

            });

            GetProviderProfileCommand = new Command<Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider.ProviderItem>(async (providerItem) =>
            {

                try
                {

                    // IsRunning is set here and cleared after the if block, so it is reset even
                    // when navigation is skipped.
                    IsRunning = true;

                    // IsBusy keeps a second tap from opening another profile while the first is
                    // still opening. A null item only toggles IsRunning.
                    if (providerItem != null && !IsBusy)
                    {

                        IsBusy = true;

                        IsRunning = true;

                        //Go to provider profile
                        await ProviderServices.GoToProviderProfileAsync(providerItem.Id);

                        IsRunning = false;

                        IsBusy = false;

                        // Logged only after navigation has finished. It reads the promoName field
                        // and Promo.Id, so Promo must already have been set by Init.
                        TrackServices.TrackEvent($"Getting provider profile, id: {providerItem.Id}, from promo \"{promoName}\" and id {Promo.Id} ", nameof(PromoDetails_ViewModel), nameof(GetProviderProfileCommand));

                    }

                    IsRunning = false;

                }
                catch (Exception ex)
                {

                    IsRunning = false;

                    IsBusy = false;

                    TrackServices.TrackException(ex, "IndependentProviderViewModel", nameof(GetProviderProfileCommand));

                }

            });

            //Promo clicked commad
            PromoClickedCommand = new Command<PromoItem>(async (promoItem) =>
            {
                try
                {

                    IsRunning = true;

                    // Only the Id is taken from the tapped item's summary; the full detailed
                    // response is fetched and handed to a new PromoDetails_Page.
                    GetPromoDetailedByIdResponse promo = await ClientApp.Services.ClientServices.PromoServices.GetDetailedByIdAsync(promoItem.Promo.Id);

                    if (promo != null)
                    {

                        // ConfigureAwait(true) resumes on the captured context, so IsRunning is
                        // cleared back on the UI context.
                        await Application.Current.MainPage.Navigation.PushAsync(new PromoDetails_Page(promo)).ConfigureAwait(true);

                        IsRunning = false;

                    }
                    else
                    {

                        IsRunning = false;

                        // A null response shows the generic error toast and does not navigate.
                        await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);

                    }

                }
                catch (Exception ex)
                {
                    IsRunning = false;

                    TrackServices.TrackException(ex, "MyPromo_ViewModel", "IsPromoEnableCommand");
                    await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                }
            });

            //Modify Promo
            ModifyPromoCommand = new Command(async () => 
            {
                try
                {

                    // Not awaited. The try covers building AddModifyPromo_Page from the stored
                    // Promo and starting the push, and the command returns without waiting for
                    // navigation to complete.
                    _ = Application.Current.MainPage.Navigation.PushAsync(new AddModifyPromo_Page(Promo));

                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(PromoDetails_ViewModel), nameof(ModifyPromoCommand));
                    await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                }
            });

            //Open provider chatroom
            OpenChatCommand = new Command(async () =>
            {
                if (!AppConfigCurrentUser.IsTempAccount)
                {

                    // IsRunning is passed as a bool value, so the service receives its current
                    // value and cannot change this property.
                    await ProviderServices.OpenChatRoomAsync(IsRunning, Promo.ProviderId, Promo.ProviderName, Promo.ProviderPictureURI, Promo.ProviderPhoneNumber);

                }
                else
                {
                    //Get Signup Alert
                    await GlobalServices.GetSignupAlertAsync();
                }
            });

            //Call provider
            CallCommand = new Command(async () =>
            {
                if (!AppConfigCurrentUser.IsTempAccount)
                {

                    // The number comes from the stored Promo, so the call goes to that promo's
                    // provider.
                    await ProviderServices.CallAsync(Promo.ProviderPhoneNumber);

                }
                else
                {
                    //Get Signup Alert
                    await GlobalServices.GetSignupAlertAsync();
                }
            });

            #endregion
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the steps in order inside one try. An exception at any step stops the steps after
        /// it and is only tracked. For example, a null Pictures list leaves every property after
        /// Promo unset.
        /// </summary>
        private async void Init(GetPromoDetailedByIdResponse promo)
        {
            try
            {

                Promo = promo;

                //Init Pictures
                PictureList = new ObservableCollection<string>(promo.Pictures.OrderBy(p => p.Order).Select(p => p.URI));
                // Reads the backing field that was just filled through PictureList.
                PictureCount = pictureList.Count;

                /* 
                 * Data Binding
                */
                PromoName = GlobalServices.FilterCurseWords(promo.PromoName);
                PromoAddress = promo.FullAddress;
                TotalView = promo.TotalView;
                PromoStatus = promo.Status;
                // Produces a two-digit day, the full month name in the current culture and a
                // four-digit year.
                CreatedDate = promo.CreatedDate.ToString("dd MMMM yyyy");
                Description = GlobalServices.FilterCurseWords(promo.Description);
                TotalNotes = promo.TotalRates;
                // Math.Round rounds to two decimals and sends midpoints to the even digit by
                // default: 4.236 becomes 4.24 and 4.125 becomes 4.12.
                Rate = Math.Round(promo.FinalRate, 2);

                // The provider card shows the provider's own rating and note count.
                Provider = new Core.DTOs.ClientDTO.UserDTOs.Provider.ProviderItemResponse()
                {
                    Id = promo.ProviderId,
                    DistancePerKM = promo.ProviderDistancePerKM,
                    IsCertified = promo.ProviderIsCertified,
                    IsIdentityVerified = promo.ProviderIsIdentityVerified,
                    Name = promo.ProviderName,
                    PictureURI = promo.ProviderPictureURI,
                    Rate = promo.ProviderRate,
                    TotalNotes = promo.ProviderTotalNotes
                };

                /* 
                 * Pricing
                */
                if (promo.Price == promo.RegularPrice)
                {

                    // With equal prices, RegularPrice keeps whatever it held before and is simply
                    // hidden.
                    IsRegularPriceVisible = false;

                    PromoPrice = promo.Price;

                }
                else
                {

                    IsRegularPriceVisible = true;

                    RegularPrice = promo.RegularPrice;
                    PromoPrice = promo.Price;

                }


                /* 
                 * Qualities
                */
                if (promo.QualityServiceRate == 0 && promo.ServiceCostRate == 0 &&
                    promo.PonctualityRate == 0 && promo.PolitenessRate == 0)
                {

                    // When all four sub-ratings are zero, each one shows the unrounded FinalRate
                    // instead. For example, FinalRate 3.5 gives four values of 3.5.
                    QualityServiceRate = promo.FinalRate;
                    ServiceCostRate = promo.FinalRate;
                    PonctualityRate = promo.FinalRate;
                    PolitenessRate = promo.FinalRate;

                }
                else
                {

                    // If any sub-rating is non-zero, all four are used as received, including any
                    // that are zero.
                    QualityServiceRate = promo.QualityServiceRate;
                    ServiceCostRate = promo.ServiceCostRate;
                    PonctualityRate = promo.PonctualityRate;
                    PolitenessRate = promo.PolitenessRate;

                }

                // For example, a rate of 3.5 gives 3.5 / 5.0 = 0.7.
                QualityServiceRatePerPercent = QualityServiceRate / 5.0;
                ServiceCostRatePerPercent = ServiceCostRate / 5.0;
                PonctualityRatePerPercent = PonctualityRate / 5.0;
                PolitenessRatePerPercent = PolitenessRate / 5.0;


                /* 
                 * Other Promos
                */
                foreach (GetPromoResponse promoItem in promo.OtherPromos)
                {

                    // OtherPromoStack is static and is not cleared here, so every Init call adds
                    // to what is already in it. Each item hides the modify option and reuses
                    // PromoClickedCommand, so tapping it opens that promo's own details page.
                    PromoDetails_Page.OtherPromoStack.Children.Add(new PromoItem()
                    {

                        Promo = promoItem,
                        IsModifyVisibilityEnable = false,
                        ClickedCommand = PromoClickedCommand

                    });

                }


                /* 
                 * My Promo
                */
                User user = await UserServices.GetUserAsync(false);

                // If the user is null, this line throws, the exception is tracked, and IsMyPromo
                // keeps its previous value.
                IsMyPromo = user.Id == promo.ProviderId;

            }
            catch (Exception ex)
            {

                TrackServices.TrackException(ex, nameof(PromoDetails_ViewModel), nameof(Init));

            }
        }

        #endregion
    }
}
