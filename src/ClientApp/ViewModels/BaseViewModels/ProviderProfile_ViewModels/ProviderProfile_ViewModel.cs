/*
 * Backs a provider profile screen. Executing the static SetProfileSettingCommandRef with a
 * ProviderProfileResponse stores it as LastProviderRef and copies its values into bindable
 * properties. It also rebuilds the tag and promo stacks that ProviderProfile_Page exposes through
 * static references. The commands then work from that stored response: they call user, provider,
 * promo and share services, and on success update the bound properties and ClientComments in
 * place. Each constructor reassigns the static command, so the most recently constructed instance
 * is the one it drives. Temporary accounts get a sign-up alert instead of favouriting, sharing,
 * adding a rating or reporting.
 */
using FFImageLoading.Forms;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.PromoItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Tags;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views.Rate;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Models;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Enums;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.FavoritePage_ViewModel;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.Shared.Extensions;
using Bridario.MobileApp.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderProfile_ViewModels
{
    /// <summary>
    /// Every bindable property below goes through SetProperty, so assigning it raises the change
    /// notification the page binds to. IsBusy, IsRefreshing, IsRunning and Resources are used here
    /// as inherited members of BaseViewModel rather than declared in this class.
    /// </summary>
    public class ProviderProfile_ViewModel : BaseViewModel
    {
        #region Fileds 

        /// <summary>
        /// Copied from the provider's Id by SetProfileSetting and handed to the chat service as the
        /// room's target.
        /// </summary>
        private Guid profileId;

        public Guid ProfileId
        {
            get => profileId;
            set => SetProperty(ref profileId, value);
        }


        /// <summary>
        /// Holds the URI of the provider's first picture typed ProfilePicture, read again when a
        /// chat is opened.
        /// </summary>
        private string profileImage;

        public string ProfileImage
        {
            get => profileImage;
            set => SetProperty(ref profileImage, value);
        }

        /// <summary>
        /// Holds the provider name after FilterCurseWords has run on it, so the header and the chat
        /// service receive the filtered text.
        /// </summary>
        private string name;

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }


        /// <summary>
        /// Drives the description block's visibility: false when SkillsDescription is null, empty
        /// or only whitespace.
        /// </summary>
        private bool isDescriptionAvailable;

        public bool IsDescriptionAvailable
        {
            get => isDescriptionAvailable;
            set => SetProperty(ref isDescriptionAvailable, value);
        }


        private string description;

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }


        /// <summary>
        /// Holds the certification text after curse-word filtering; its availability flag is
        /// derived from this filtered value, not from the raw one.
        /// </summary>
        private string certaficate;

        public string Certaficate
        {
            get => certaficate;
            set => SetProperty(ref certaficate, value);
        }


        private bool isCertaficateAvailable;

        public bool IsCertaficateAvailable
        {
            get => isCertaficateAvailable;
            set => SetProperty(ref isCertaficateAvailable, value);
        }

        private string experience;

        public string Experience
        {
            get => experience;
            set => SetProperty(ref experience, value);
        }


        /// <summary>
        /// The headline rating, rounded to a whole number with ties going up. For example, 3.5
        /// becomes 4 and 4.49 becomes 4.
        /// </summary>
        private double rate;

        public double Rate
        {
            get => rate;
            set => SetProperty(ref rate, value);
        }


        /// <summary>
        /// Number of ratings reported by the server, not the number of comments currently in
        /// ClientComments, which can change locally after adding or deleting a rating.
        /// </summary>
        private int totalNotes;

        public int TotalNotes
        {
            get => totalNotes;
            set => SetProperty(ref totalNotes, value);
        }


        private string fullAddress;

        public string FullAddress
        {
            get => fullAddress;
            set => SetProperty(ref fullAddress, value);
        }


        private bool isIdentityVerified;

        public bool IsIdentityVerified
        {
            get => isIdentityVerified;
            set => SetProperty(ref isIdentityVerified, value);
        }


        /// <summary>
        /// This flag and IsMyProfile are always set as a pair with opposite values, once the
        /// current user has been fetched in SetProfileSetting.
        /// </summary>
        private bool isNotMyProfile;

        public bool IsNotMyProfile
        {
            get => isNotMyProfile;
            set => SetProperty(ref isNotMyProfile, value);
        }


        private bool isMyProfile;

        public bool IsMyProfile
        {
            get => isMyProfile;
            set => SetProperty(ref isMyProfile, value);
        }


        /// <summary>
        /// StartAndExpand when viewing someone else's profile and EndAndExpand on one's own, so the
        /// share icon moves when the contact buttons are dimmed.
        /// </summary>
        private LayoutOptions shareIconLayoutOption;

        public LayoutOptions ShareIconLayoutOption
        {
            get => shareIconLayoutOption;
            set => SetProperty(ref shareIconLayoutOption, value);
        }


        private int totalMsgs;

        public int TotalMsgs
        {
            get => totalMsgs;
            set => SetProperty(ref totalMsgs, value);
        }


        private int totalProfileVues;

        public int TotalProfileVues
        {
            get => totalProfileVues;
            set => SetProperty(ref totalProfileVues, value);
        }


        private int totalCalls;

        public int TotalCalls
        {
            get => totalCalls;
            set => SetProperty(ref totalCalls, value);
        }



        /// <summary>
        /// True only when the provider has at least one skills tag; the tags container is rebuilt
        /// only in that case.
        /// </summary>
        private bool isSkillsTagsAvailable;

        public bool IsSkillsTagsAvailable
        {
            get => isSkillsTagsAvailable;
            set => SetProperty(ref isSkillsTagsAvailable, value);
        }


        private IEnumerable<string> skillsTags;

        public IEnumerable<string> SkillsTags
        {
            get => skillsTags;
            set => SetProperty(ref skillsTags, value);
        }


        /// <summary>
        /// True when the provider has more than one picture of any type. For example, a profile
        /// picture plus one gallery picture gives two pictures, so the flag is true even though the
        /// gallery list holds a single item.
        /// </summary>
        private bool isPicturesAvailable;

        public bool IsPicturesAvailable
        {
            get => isPicturesAvailable;
            set => SetProperty(ref isPicturesAvailable, value);
        }


        /// <summary>
        /// Gallery pictures only, one per Order value, each wrapped as an ImageItem with its order
        /// and URI.
        /// </summary>
        private List<ImageItem> providerPictures;

        public List<ImageItem> ProviderPictures
        {
            get => providerPictures;
            set => SetProperty(ref providerPictures, value);
        }


        private bool isRatesAvailable;

        public bool IsRatesAvailable
        {
            get => isRatesAvailable;
            set => SetProperty(ref isRatesAvailable, value);
        }


        private bool isOtherServicesAvailable;


        public bool IsOtherServicesAvailable
        {
            get => isOtherServicesAvailable;
            set => SetProperty(ref isOtherServicesAvailable, value);
        }


        /// <summary>
        /// Formatted text of the provider's creation date; it is left unchanged when the date is
        /// DateTime.MinValue, and the visibility flag hides it then.
        /// </summary>
        private string createdDate;
        public string CreatedDate
        {
            get => createdDate;
            set => SetProperty(ref createdDate, value);
        }


        private bool isCreatedDateVisible;

        public bool IsCreatedDateVisible
        {
            get => isCreatedDateVisible;
            set => SetProperty(ref isCreatedDateVisible, value);
        }


        /// <summary>
        /// Categories shown as tappable tags; each tag navigates to its category.
        /// </summary>
        private IEnumerable<ServiceCategory> otherServices;

        public IEnumerable<ServiceCategory> OtherServices
        {
            get => otherServices;
            set => SetProperty(ref otherServices, value);
        }


        /// <summary>
        /// The four criterion rates below come either from the provider's own criterion values or,
        /// when all four are zero, from FinalRate for each.
        /// </summary>
        private double qualityServiceRate;

        public double QualityServiceRate
        {
            get => qualityServiceRate;
            set => SetProperty(ref qualityServiceRate, value);
        }


        /// <summary>
        /// The four PerPercent values are the matching rate divided by 5, a fill fraction for a
        /// progress bar; a rate of 5 fills the whole bar.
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
        /// Observable so that the Add and Remove calls in the rating callbacks update the visible
        /// list without reassigning the property.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<GetRateItemResponse> clientComments;

        public System.Collections.ObjectModel.ObservableCollection<GetRateItemResponse> ClientComments
        {
            get => clientComments;
            set => SetProperty(ref clientComments, value);
        }


        /// <summary>
        /// Switches between the filled and outlined favourite images; set from IsFavourised on load
        /// and flipped after each successful favourite or unfavourite call.
        /// </summary>
        private string favouriteIcon;

        public string FavouriteIcon
        {
            get => favouriteIcon;
            set => SetProperty(ref favouriteIcon, value);
        }


        /// <summary>
        /// Visible only when the server allows rating and the user has not rated yet; forced off on
        /// the user's own profile and after a successful new rating.
        /// </summary>
        private bool isRateButtonVisible;

        public bool IsRateButtonVisible
        {
            get => isRateButtonVisible;
            set => SetProperty(ref isRateButtonVisible, value);
        }

        /// <summary>
        /// Set true together with ContactButtonOpacity 0.6 on the user's own profile, and false
        /// with full opacity otherwise.
        /// </summary>
        private bool isContactButtonTransportInput;

        public bool IsContactButtonTransportInput
        {
            get => isContactButtonTransportInput;
            set => SetProperty(ref isContactButtonTransportInput, value);
        }


        /// <summary>
        /// 0.6 on one's own profile and 1.0 otherwise.
        /// </summary>
        private double contactButtonOpacity;

        public double ContactButtonOpacity
        {
            get => contactButtonOpacity;
            set => SetProperty(ref contactButtonOpacity, value);
        }


        /// <summary>
        /// True only when at least one visible promo was added to the promo stack; false on a null
        /// result, an empty visible set or any exception.
        /// </summary>
        private bool isPromoAvailable;

        public bool IsPromoAvailable
        {
            get => isPromoAvailable;
            set => SetProperty(ref isPromoAvailable, value);
        }


        /// <summary>
        /// Static, and reassigned by every constructor, so executing it always targets the latest
        /// ProviderProfile_ViewModel instance. The command parameter must be a
        /// ProviderProfileResponse.
        /// </summary>
        public static Command SetProfileSettingCommandRef { get; set; }
        /// <summary>
        /// The provider this instance shows. Every command below reads it, so it must be set by
        /// SetProfileSetting before any command runs.
        /// </summary>
        private ProviderProfileResponse LastProviderRef { get; set; }
        /// <summary>
        /// Set from outside this class; the call follow-up flow runs only when it is non-null.
        /// </summary>
        public ServiceCategory CategoryRef { get; set; }
        private List<string> ProviderImages { get; set; }
        private List<ImageSource> ProviderImageSources { get; set; }
        /// <summary>
        /// Seeded from IsUserRatedBefore and set true after a successful new rating. While true,
        /// AddRateCommand does nothing. It is also passed into the recent-call record.
        /// </summary>
        private bool IsAlreadyRated { get; set; }
        public static bool IsNotMyProfileRef { get; set; }

        #endregion


        #region Commands 

        /// <summary>
        /// Every command is created once in the constructor; the property setters below only matter
        /// if another object replaces a command.
        /// </summary>
        private Command refreshCommand;

        public Command RefreshCommand
        {
            get => refreshCommand;
            set => SetProperty(ref refreshCommand, value);
        }

        private Command editProfileCommand;

        public Command EditProfileCommand
        {
            get => editProfileCommand;
            set => SetProperty(ref editProfileCommand, value);
        }

        private Command favouriteCommand;

        public Command FavouriteCommand
        {
            get => favouriteCommand;
            set => SetProperty(ref favouriteCommand, value);
        }


        private Command shareProfileCommand;

        public Command ShareProfileCommand
        {
            get => shareProfileCommand;
            set => SetProperty(ref shareProfileCommand, value);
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


        private Command addRateCommand;

        public Command AddRateCommand
        {
            get => addRateCommand;
            set => SetProperty(ref addRateCommand, value);
        }


        private Command modifyRateCommand;

        public Command ModifyRateCommand
        {
            get => modifyRateCommand;
            set => SetProperty(ref modifyRateCommand, value);
        }


        private Command reportAbuseCommand;

        public Command ReportAbuseCommand
        {
            get => reportAbuseCommand;
            set => SetProperty(ref reportAbuseCommand, value);
        }


        private Command showRateDetailsCommand;

        public Command ShowRateDetailsCommand
        {
            get => showRateDetailsCommand;
            set => SetProperty(ref showRateDetailsCommand, value);
        }


        private Command openImageCommand;

        public Command OpenImageCommand
        {
            get => openImageCommand;
            set => SetProperty(ref openImageCommand, value);
        }

        #endregion

        #region Cnstructers And Initializors


        /// <summary>
        /// Initialize the properties and commands
        /// </summary>
        public ProviderProfile_ViewModel()
        {
            // Each new instance overwrites the shared static reference here. The caller must
            // execute it before any other command, because they all read LastProviderRef.
            SetProfileSettingCommandRef = new Command<ProviderProfileResponse>(SetProfileSetting);

            RefreshCommand = new Command(HandleRefreshingCommand);
            FavouriteCommand = new Command(HandleFavouruiteCommand);
            ShareProfileCommand = new Command(HandleShareProfileCommand);
            OpenChatCommand = new Command(HandleOpenChatCommand);
            CallCommand = new Command(HandleCallCommand);

            // AddRate and ReportAbuse take the bottom sheet as their command parameter, whereas
            // ModifyRate and ShowRateDetails open the static ProviderProfile_Page.Sheet instead.
            AddRateCommand = new Command<BottomSheet>(HandleAddRateCommand);
            ModifyRateCommand = new Command<GetRateItemResponse>(HandleModifyRateCommand);
            ReportAbuseCommand = new Command<BottomSheet>(HandleReportAbuseCommand);

            // Opens a default-size sheet with the rating's details; failures are tracked but no
            // toast is shown.
            ShowRateDetailsCommand = new Command<GetRateItemResponse>(async (GetRateItemResponse rate) =>
            {
                try
                {
                    await ProviderProfile_Page.Sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new GetRateViewDetails(rate), true);
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(ShowRateDetailsCommand));
                }
            });


            // Guarded by IsBusy so that repeated taps while busy are ignored.
            EditProfileCommand = new Command(() =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        // PushAsync is not awaited, so IsBusy is cleared as soon as the push has
                        // started, not when the navigation completes.
                        Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage(nameof(MenuName.EditeProfile)));

                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(EditProfileCommand));
                }
            });
        }


        #endregion


        #region Methods Impl

        /// <summary>
        /// async void, so callers cannot await it. Everything up to the GetUserAsync call runs
        /// synchronously in the caller. An exception in any step, for example a null provider or a
        /// null Pictures sequence, skips all later assignments and is only tracked.
        /// </summary>
        private async void SetProfileSetting(ProviderProfileResponse provider)
        {
            try
            {
                // Stored first so that InitProviderPromos and every command see the same response
                // this method is rendering.
                LastProviderRef = provider;

                ProfileId = provider.Id;
                // Left null when the provider has no picture of type ProfilePicture.
                ProfileImage = provider.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture)?.URI;
                // Name, description and certification are passed through FilterCurseWords before
                // display.
                Name = GlobalServices.FilterCurseWords(provider.Name);
                // MidpointRounding.AwayFromZero makes exact halves round up for positive rates:
                // 2.5 gives 3, whereas the default banker's rounding would give 2.
                Rate = Math.Round(provider.FinalRate, MidpointRounding.AwayFromZero);
                FullAddress = provider.FullAddress;
                // The null check is also covered by IsNullOrWhiteSpace; either way, null, empty
                // and whitespace-only descriptions hide the block.
                IsDescriptionAvailable = (provider.SkillsDescription != null && !string.IsNullOrWhiteSpace(provider.SkillsDescription));
                Description = GlobalServices.FilterCurseWords(provider.SkillsDescription);
                // Only the Confirmed identity status shows the verified badge; every other status
                // leaves it false.
                IsIdentityVerified = provider.IdentityStatus == IdentityStatus.Confirmed;
                // Maps the experience enum to a localised label, or to an empty string for values
                // outside the four known ranges.
                Experience = GetYearExperience(provider.YearExperience);
                Certaficate = GlobalServices.FilterCurseWords(provider.Certafication);
                // Because of the ||, any non-empty filtered text, whitespace-only included, counts
                // as available; only null or empty gives false.
                IsCertaficateAvailable = !string.IsNullOrEmpty(Certaficate) || !string.IsNullOrWhiteSpace(Certaficate);
                TotalNotes = provider.TotalRates;
                TotalMsgs = provider.TotalMessages;
                TotalProfileVues = provider.TotalVisitProfile;
                TotalCalls = provider.TotalCalls;
                IsAlreadyRated = provider.IsUserRatedBefore;
                // Needs both server flags. On the user's own profile this is overridden to false
                // after the user lookup.
                IsRateButtonVisible = provider.IsAbleToRate && !provider.IsUserRatedBefore;
                // DateTime.MinValue stands for an absent creation date; in that case the label is
                // hidden and CreatedDate keeps its previous value.
                IsCreatedDateVisible = provider.CreatedDate != DateTime.MinValue;
                if (IsCreatedDateVisible)
                {
                    // The "dd MMMM yyyy" pattern writes the month name in full, using the current
                    // culture's names.
                    CreatedDate = provider.CreatedDate.ToString("dd MMMM yyyy");
                }
                // Derived from IsFavourised, which HandleFavouruiteCommand later updates locally
                // so the icon and the next toggle stay in step.
                FavouriteIcon = provider.IsFavourised ? Images.Favourite_Filled : Images.Favourite_Outlined;
                //Start Init Rates
                if (provider.QualityServiceRate == 0 && provider.ServiceCostRate == 0 && provider.PonctualityRate == 0 && provider.PolitenessRate == 0)
                {
                    QualityServiceRate = provider.FinalRate;
                    ServiceCostRate = provider.FinalRate;
                    PonctualityRate = provider.FinalRate;
                    PolitenessRate = provider.FinalRate;
                }

                else
                {
                    // If even one criterion is non-zero, all four are copied as they are,
                    // including any zeros.
                    QualityServiceRate = provider.QualityServiceRate;
                    ServiceCostRate = provider.ServiceCostRate;
                    PonctualityRate = provider.PonctualityRate;
                    PolitenessRate = provider.PolitenessRate;
                }

                // Each bar is its criterion out of 5. For example, 4.0 / 5 fills 0.8 of the bar.
                QualityServiceRatePerPercent = QualityServiceRate / 5;
                ServiceCostRatePerPercent = ServiceCostRate / 5;
                PonctualityRatePerPercent = PonctualityRate / 5;
                PolitenessRatePerPercent = PolitenessRate / 5;
                // InitOtherServicesContainer reads this property, so it must be assigned before
                // that call.
                OtherServices = provider.OtherServices;
                IsOtherServicesAvailable = OtherServices != null && OtherServices.Count() > 0;
                // async void: it may yield while the language is first being initialised, so the
                // tags can appear after this method has moved on.
                InitOtherServicesContainer();
                IsSkillsTagsAvailable = provider.SkillsTags != null && provider.SkillsTags.Count() > 0;
                // SkillsTags must be assigned before InitSkillsTagsContainer, which iterates the
                // property rather than the provider's list.
                if (IsSkillsTagsAvailable && provider.SkillsTags.Count() > 0)
                {
                    SkillsTags = provider.SkillsTags;
                    InitSkillsTagsContainer();
                }
                // Replaced with a fresh collection on every load or refresh, so local additions
                // from earlier ratings are discarded in favour of the server's Rates.
                ClientComments = new System.Collections.ObjectModel.ObservableCollection<GetRateItemResponse>(provider.Rates);
                IsRatesAvailable = ClientComments.Count > 0;
                IsPicturesAvailable = provider.Pictures.Count() > 1;
                // DistinctBy keeps the first picture for each Order value. For example, two
                // gallery pictures both with Order 2 leave only the first in the list.
                var galleryPictures = provider.Pictures.Where(p => p.Type == PictureType.Gallery).DistinctBy(p => p.Order);
                ProviderPictures = galleryPictures
                   .ToCastedList((p) => new ImageItem(p.Order, p.URI));

                // First await in this method. Callers such as HandleRefreshingCommand regain
                // control here, before the ownership check and promo loading run.
                var currentUser = await UserServices.GetUserAsync();
                // Ownership is decided by comparing the provider's Id with the current user's Id.
                if (provider.Id == currentUser.Id)
                {
                    IsMyProfile = true;
                    IsNotMyProfile = false;
                    ContactButtonOpacity = 0.6;
                    IsContactButtonTransportInput = true;
                    // Users cannot rate their own profile, whatever IsAbleToRate said.
                    IsRateButtonVisible = false;
                    ShareIconLayoutOption = LayoutOptions.EndAndExpand;
                }
                else
                {
                    IsMyProfile = false;
                    IsNotMyProfile = true;
                    // The float literal is widened to double for the property.
                    ContactButtonOpacity = 1.0f;
                    IsContactButtonTransportInput = false;
                    ShareIconLayoutOption = LayoutOptions.StartAndExpand;
                }
                // Runs last and reads LastProviderRef.Id; it is async void, so promo loading
                // continues after this method returns.
                InitProviderPromos();
            }
            catch (Exception ex)
            {
                // Failures are logged under the static command's name, since that is the entry
                // point that reaches this method.
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(SetProfileSettingCommandRef));
            }
        }

        /// <summary>
        /// Clears the page's static skills container and adds one SimpleTag per entry in
        /// SkillsTags. There is no await inside the try, so the whole rebuild completes
        /// synchronously within the calling method. A failure shows a generic error toast and is
        /// tracked.
        /// </summary>
        private async void InitSkillsTagsContainer()
        {
            try
            {
                ProviderProfile_Page.SkillsTagsContainerRef.Children.Clear();

                foreach (var tag in SkillsTags)
                {
                    ProviderProfile_Page.SkillsTagsContainerRef.Children.Add(new SimpleTag
                    {
                        Text = tag,
                        CornerRadius = 5
                    });
                }

            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(InitSkillsTagsContainer));
            }
        }

        /// <summary>
        /// Clears the page's static container and adds one tappable SimpleTag per category in
        /// OtherServices, labelled in the current language. The container is cleared before the
        /// first await, so it stays empty until the loop adds tags.
        /// </summary>
        private async void InitOtherServicesContainer()
        {
            try
            {
                ProviderProfile_Page.OtherServContainerRef.Children.Clear();

                foreach (var item in OtherServices)
                {
                    string serviceName = string.Empty;
                    // The ?? means InitCurrentThreadLanguageAsync runs only while
                    // CurrentThreadLangage is null; the culture is looked up again for each
                    // category.
                    var culture = LanguageServices.Instance.CurrentThreadLangage ?? await LanguageServices.Instance.InitCurrentThreadLanguageAsync();
                    // The checks run in order with case-sensitive substring matching: "tn" selects
                    // Name_AR, then "fr" selects Name_FR, and anything else uses Name. For
                    // example, a culture named "fr-FR" gets Name_FR.
                    if (culture.Name.Contains("tn"))
                    {
                        serviceName = item.Name_AR;
                    }
                    else if (culture.Name.Contains("fr"))
                    {
                        serviceName = item.Name_FR;
                    }
                    else
                    {
                        serviceName = item.Name;
                    }
                    // Each tag's command captures its own category item, so tapping it navigates
                    // by that category's Id.
                    ProviderProfile_Page.OtherServContainerRef.Children.Add(new SimpleTag
                    {
                        Text = serviceName,
                        Icon = item.IconURI,
                        CornerRadius = 5,
                        Command = new Command(async () => await AppToolKit.Services.DataServices.ServiceCategoryServices.NavigateByCategoryAsync(item.Id))
                    });
                }

            }
            catch (Exception ex)
            {
                // Failures here are tracked under the skills-tags method name.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(InitSkillsTagsContainer));
            }
        }

        /// <summary>
        /// Looks up a localised label from Resources for each of the four experience ranges. Any
        /// other enum value returns an empty string, so the experience text is blank rather than
        /// failing.
        /// </summary>
        private string GetYearExperience(UserYearExperience yearExperience)
        {
            switch (yearExperience)
            {
                case UserYearExperience.OneToThreeYear:
                    return Resources["FromOneToThreeYears"];
                case UserYearExperience.ThreeToFiveYear:
                    return Resources["FromThreeToFiveYears"];
                case UserYearExperience.PlusFiveYear:
                    return Resources["PlusFiveYears"];
                case UserYearExperience.PlustTenYear:
                    return Resources["PlusTenYears"];
                default:
                    return "";
            }
        }

        /// <summary>
        /// Clears the page's static promo stack, then fetches the provider's promos by
        /// LastProviderRef.Id and adds one PromoItem per promo whose IsVisible is true. Because the
        /// clear happens before the await, the stack is empty while the request is pending. A
        /// refresh therefore rebuilds the stack rather than appending duplicates.
        /// </summary>
        private async void InitProviderPromos()
        {
            try
            {
                ProviderProfile_Page.PromoStackRef.Children.Clear();
                var promos = await ClientApp.Services.ClientServices.PromoServices.GetPromosByCreatorIdProfileAsync(LastProviderRef.Id, 1, 5);
                if (promos != null)
                {
                    // A non-null result with no visible promos is handled like a null result: the
                    // section is hidden.
                    if (promos.Data.Where(p => p.IsVisible).Count() > 0)
                    {
                        foreach (var item in promos.Data.Where(p => p.IsVisible))
                        {
                            // Modifying visibility is disabled on these items, since they are
                            // shown on a profile page.
                            ProviderProfile_Page.PromoStackRef.Children.Add(new PromoItem
                            {
                                Promo = item,
                                IsModifyVisibilityEnable = false,
                                ClickedCommand = new Command<PromoItem>(async (PromoItem promoItem) =>
                                {
                                    // IsRunning is raised while the click is reported. An
                                    // exception from PromoClickedAsync would leave it set, because
                                    // this lambda has no catch.
                                    IsRunning = true;

                                    await AppToolKit.Services.DataServices.PromoServices.PromoClickedAsync(promoItem);

                                    IsRunning = false;
                                })
                            });
                        }

                        IsPromoAvailable = true;
                    }
                    else
                    {
                        IsPromoAvailable = false;
                    }
                }
                else
                {
                    IsPromoAvailable = false;
                }
            }
            catch (Exception ex)
            {
                IsPromoAvailable = false;
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(InitProviderPromos));
            }
        }

        #endregion

        #region Command Impl

        /// <summary>
        /// Re-applies the stored LastProviderRef rather than fetching fresh data, so only the
        /// current-user check and the promos are actually reloaded from services. The catch only
        /// sees exceptions thrown synchronously, because SetProfileSetting handles its own.
        /// </summary>
        private async void HandleRefreshingCommand()
        {
            try
            {
                IsBusy = true;
                IsRefreshing = true;
                // SetProfileSetting returns as soon as it reaches its first await. The flags below
                // are therefore cleared before the own-profile check and promo loading finish.
                SetProfileSetting(LastProviderRef);
                IsRefreshing = false;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, "IndependentProviderViewModel", nameof(this.RefreshCommand));
                IsRefreshing = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Toggles the favourite state based on LastProviderRef.IsFavourised: unfavourite when it
        /// is true, favourite otherwise. Temporary accounts get the sign-up alert. IsBusy blocks
        /// overlapping taps and is reset both on normal completion and in the catch.
        /// </summary>
        private async void HandleFavouruiteCommand()
        {
            try
            {
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        if (LastProviderRef.IsFavourised)
                        {
                            var user = await UserServices.GetUserAsync();
                            // A null result from the delete call is treated as failure; the icon
                            // and local flag change only on a non-null result.
                            var fav = await UserServices.DeleteFavouriteProviderAsync(user.Id, LastProviderRef.Id);
                            if (fav != null)
                            {
                                FavouriteIcon = Images.Favourite_Outlined;
                                // Updating the stored response keeps the next tap consistent: the
                                // next toggle goes the other way without reloading the profile.
                                LastProviderRef.IsFavourised = false;
                                // The favourites page's static refresh command is invoked only if
                                // that page has set it, so its list reflects the change.
                                if (FavoritePage_ViewModel.FavoritePage_ViewModel.StartRefreshingNotifCommandRef != null)
                                {
                                    FavoritePage_ViewModel.FavoritePage_ViewModel.StartRefreshingNotifCommandRef.Execute(false);
                                }
                                await ToastServices.DisplayToastAsync(Resources["provider_unfavourised_successfully"], InfoType.Sucess);
                            }
                            else
                            {
                                await ToastServices.DisplayToastAsync(Resources["problem_unfavourising_provider"], InfoType.Error);
                            }


                        }
                        else
                        {
                            var user = await UserServices.GetUserAsync();
                            var favourite = await UserServices.PostFavouriteProviderAsync(user.Id, LastProviderRef.Id);
                            if (favourite != null)
                            {
                                FavouriteIcon = Images.Favourite_Filled;
                                LastProviderRef.IsFavourised = true;
                                if (FavoritePage_ViewModel.FavoritePage_ViewModel.StartRefreshingNotifCommandRef != null)
                                {
                                    FavoritePage_ViewModel.FavoritePage_ViewModel.StartRefreshingNotifCommandRef.Execute(false);
                                }
                                await ToastServices.DisplayToastAsync(Resources["provider_favourised_successfully"], InfoType.Sucess);
                            }
                            else
                            {
                                await ToastServices.DisplayToastAsync(Resources["problem_favourising_provider"], InfoType.Error);
                            }
                        }
                        // Not reached when an exception is thrown; the catch resets IsBusy in that
                        // case.
                        IsBusy = false;
                    }
                }
                else
                {
                    await GlobalServices.GetSignupAlertAsync();
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.FavouriteCommand));
            }
        }

        /// <summary>
        /// Opens the system share sheet with a French message containing the provider's name and
        /// phone number plus an app link. It then records the share against the current user and
        /// provider. The share record is posted after the share sheet returns.
        /// </summary>
        private async void HandleShareProfileCommand()
        {
            try
            {
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        ShareTextRequest request = new ShareTextRequest();

                        request.Text = "le numéro du prestataire " + LastProviderRef.Name + " est " + LastProviderRef.PhoneNumber + "\nN'oubliez pas de télécharger BRIDARIO à partir du lien ci dessous:";
                        request.Uri = "https://share.example/app";

                        // Share.RequestAsync is the Xamarin.Essentials cross-platform share sheet.
                        await Share.RequestAsync(request);

                        var user = await UserServices.GetUserAsync();
                        // The share timestamp is taken in UTC on the device.
                        await UserServices.PostShareProfileAsync(new PostSharedProfileRequest
                        {
                            ShareDate = DateTime.UtcNow,
                            TheSharedProviderId = LastProviderRef.Id,
                            TheSharerUserId = user.Id
                        });

                        IsBusy = false;
                    }
                }
                else
                {
                    await GlobalServices.GetSignupAlertAsync();
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.FavouriteCommand));
            }
        }

        /// <summary>
        /// Passes the current IsRunning value, the profile id, name and picture, and the stored
        /// phone number to the chat service.
        /// </summary>
        private async void HandleOpenChatCommand()
        {
            await ProviderServices.OpenChatRoomAsync(IsRunning, ProfileId, Name, ProfileImage, LastProviderRef.PhoneNumber);
        }

        /// <summary>
        /// Places a traced call to the provider's phone number. Temporary accounts can call, but
        /// only signed-up users with a known CategoryRef and a non-null call result get the
        /// recent-call record and the follow-up page.
        /// </summary>
        private async void HandleCallCommand()
        {
            try
            {
                // The call service needs a picture URI; the fixed default image is passed when the
                // provider has no profile picture.
                var providerImage = LastProviderRef.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture);

                var providerPhoneCall = await ProviderServices.CallTracedAsync(LastProviderRef.PhoneNumber, LastProviderRef.Id,
                    providerImage != null ? providerImage.URI : "https://storage.example/userpictures/default-profile.jpg");

                if (!AppConfigCurrentUser.IsTempAccount && CategoryRef != null && providerPhoneCall != null)
                {
                    // The recent-call entry records IsAlreadyRated so that the follow-up flow
                    // knows whether a rating already exists.
                    await UserServices.StoreCalledProvidersAsync(new ProviderRecentCalledItem(LastProviderRef, CategoryRef, providerPhoneCall.Id, IsAlreadyRated));
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(
                        new CallFollowUpPage(LastProviderRef, CategoryRef, providerPhoneCall.Id));
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(callCommand));
            }
        }

        /// <summary>
        /// For signed-up users who have not rated yet, opens a large AddRateView sheet for this
        /// provider. An already-rated user gets no feedback at all, while temporary accounts get
        /// the sign-up alert. The save callback fills in the provider and user ids before posting.
        /// </summary>
        private async void HandleAddRateCommand(BottomSheet sheet)
        {
            try
            {
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    if (!IsAlreadyRated)
                    {
                        await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_LARGE,
                            new AddRateView(
                                LastProviderRef.Name,
                                LastProviderRef.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture)?.URI,
                                LastProviderRef.OtherServices,
                                async (PostRateRequest rate) =>
                                {
                                    try
                                    {
                                        var user = await UserServices.GetUserAsync();
                                        rate.RatedForId = LastProviderRef.Id;
                                        rate.RatedById = user.Id;
                                        // On success, a local item is appended so the rating shows
                                        // without reloading. Quality counts double, punctuality
                                        // and politeness count 1.5 each, and price counts once,
                                        // divided by 6. For example, 5, 4, 4 and 3 give (10 + 6 +
                                        // 6 + 3) / 6, about 4.17.
                                        if (await UserServices.PostRateAsync(rate))
                                        {
                                            await ToastServices.DisplayToastAsync(Resources["rate_added_successfully"], InfoType.Sucess);
                                            ClientComments.Add(new GetRateItemResponse()
                                            {
                                                CreatedDate = DateTime.UtcNow,
                                                Description = rate.Description,
                                                FinalRate = (rate.ServiceQualityRate * 2 + rate.PunctualityRate * 1.5f + rate.PolitnessRate * 1.5f + rate.PriceQualityRate) / 6,
                                                PolitnessRate = rate.PolitnessRate,
                                                PriceQualityRate = rate.PriceQualityRate,
                                                PunctualityRate = rate.PunctualityRate,
                                                ServiceQualityRate = rate.ServiceQualityRate,
                                                RatedImageURI = user.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture)?.URI,
                                                RatedName = user.FirstName
                                            });
                                            IsRatesAvailable = true;
                                            // Marks the user as having rated, which hides the
                                            // button and blocks a second add on this instance.
                                            IsAlreadyRated = true;
                                            IsRateButtonVisible = false;
                                            TrackServices.TrackEvent($"Add rate to Provider {LastProviderRef.Id}", nameof(ProviderProfile_ViewModel), "AddRateCommand --> save action");
                                        }
                                        else
                                        {
                                            await ToastServices.DisplayToastAsync(Resources["something_wrong_saving_rate"], InfoType.Error);
                                        }

                                        // The sheet closes after both success and failure toasts;
                                        // it stays open only when an exception is thrown.
                                        await sheet.CloseSheetAsync(true);
                                    }
                                    catch (Exception ex)
                                    {
                                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                                        TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.AddRateCommand) + " --> save action");
                                    }
                                }
                            ), true).ConfigureAwait(true);
                    }
                }
                else
                {
                    await GlobalServices.GetSignupAlertAsync();
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.AddRateCommand));
            }
        }

        /// <summary>
        /// Opens the static page sheet with an AddRateView built around the existing rating, with
        /// one callback for delete and one for update. There is no temporary-account check here,
        /// and IsBusy is only reset in the catch.
        /// </summary>
        private async void HandleModifyRateCommand(GetRateItemResponse rateItem)
        {
            try
            {
                await ProviderProfile_Page.Sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_LARGE,
                            new AddRateView(
                                LastProviderRef.Name,
                                LastProviderRef.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture)?.URI,
                                rateItem,
                                async (int rateId) =>
                                {
                                    try
                                    {
                                        if (await UserServices.DeleteRateAsync(rateId))
                                        {
                                            await ToastServices.DisplayToastAsync(Resources["rate_deleted_successfully"], InfoType.Sucess);
                                            // Removes the same object that was tapped, relying on
                                            // reference equality within ClientComments.
                                            ClientComments.Remove(rateItem);
                                            // Recomputed from the collection, so deleting the last
                                            // rating hides the ratings section.
                                            IsRatesAvailable = ClientComments.Count > 0;
                                            TrackServices.TrackEvent($"removing rate from Provider {LastProviderRef.Id}; rateId: {rateId}", nameof(ProviderProfile_ViewModel), "AddRateCommand --> remove action");
                                        }
                                        else
                                        {
                                            await ToastServices.DisplayToastAsync(Resources["problem_deleting_rate"], InfoType.Error);
                                        }

                                        await ProviderProfile_Page.Sheet.CloseSheetAsync(true);
                                    }
                                    catch (Exception ex)
                                    {
                                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                                        TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.AddRateCommand) + " --> delete action");
                                    }
                                },
                                async (PutRateRequest rate) =>
                                {
                                    try
                                    {
                                        if (await UserServices.PutRateAsync(rate))
                                        {
                                            await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["rate_updated_successfully"], InfoType.Sucess);
                                            var user = await UserServices.GetUserAsync();
                                            // An update is applied as remove-then-add, so the
                                            // edited rating moves to the end of the list. It keeps
                                            // its Id and RatedId, and the final rate is recomputed
                                            // with the same 2, 1.5, 1.5 and 1 weighting divided by
                                            // 6.
                                            ClientComments.Remove(rateItem);
                                            ClientComments.Add(new GetRateItemResponse()
                                            {
                                                Id = rateItem.Id,
                                                RatedId = rateItem.RatedId,
                                                CreatedDate = DateTime.UtcNow,
                                                Description = rate.Description,
                                                FinalRate = (rate.ServiceQualityRate * 2 + rate.PunctualityRate * 1.5f + rate.PolitnessRate * 1.5f + rate.PriceQualityRate) / 6,
                                                PolitnessRate = rate.PolitnessRate,
                                                PriceQualityRate = rate.PriceQualityRate,
                                                PunctualityRate = rate.PunctualityRate,
                                                ServiceQualityRate = rate.ServiceQualityRate,
                                                RatedImageURI = user.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture)?.URI,
                                                RatedName = user.FirstName
                                            });
                                            TrackServices.TrackEvent($"updating rate from Provider {LastProviderRef.Id}; rateId: {rate.Id}", nameof(ProviderProfile_ViewModel), "AddRateCommand --> save action");

                                        }
                                        else
                                        {
                                            await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_saving_rate"], InfoType.Error);
                                        }

                                        await ProviderProfile_Page.Sheet.CloseSheetAsync(true);
                                    }
                                    catch (Exception ex)
                                    {
                                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                                        TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.AddRateCommand) + " --> modify action");
                                    }
                                }
                            ), true);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.AddRateCommand));
            }
        }

        /// <summary>
        /// Two-step flow on the same sheet: a confirmation view first, then, after it closes, a
        /// full-size ReportAbuseView whose callback posts the report with the current user's and
        /// the provider's ids. The sheet closes only when the post succeeds, so a failed submission
        /// leaves the form open for another attempt.
        /// </summary>
        private async void HandleReportAbuseCommand(BottomSheet sheet)
        {
            try
            {
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    // The card colour is taken from the dynamic ThemeColor resource before the
                    // confirmation opens.
                    sheet.CardColor =  GlobalServices.DynamicColor("ThemeColor");

                    await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_EXTRA_SMALL,
                            new ConfirmView(
                                sheet,
                                LanguageServices.Instance.Resources["Report_abuse"],
                                LanguageServices.Instance.Resources["Are_u_sure_report_provider"],
                                LanguageServices.Instance.Resources["Yes_I_want_report"],
                                async () =>
                                {
                                    try
                                    {
                                        // The confirmation sheet must finish closing before the
                                        // same sheet is reopened with the report form.
                                        await sheet.CloseSheetAsync(true);
                                        await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_FULL_SIZE,
                                            new ReportAbuseView(
                                                async (PostReportRequest report) =>
                                                {
                                                    try
                                                    {
                                                        var user = await UserServices.GetUserAsync();
                                                        report.UserId = user.Id;
                                                        report.ProviderId = LastProviderRef.Id;
                                                        if (await UserServices.PostReportAsync(report))
                                                        {
                                                            await sheet.CloseSheetAsync(true);
                                                            await ToastServices.DisplayToastAsync(this.Resources["report_submited_successfully"], InfoType.Sucess);
                                                            TrackServices.TrackEvent($"reporting provider {LastProviderRef.Id}", nameof(ProviderProfile_ViewModel), "ReportAbuseView --> save action");
                                                        }
                                                        else
                                                        {
                                                            await ToastServices.DisplayToastAsync(this.Resources["problem_submiting_report"], InfoType.Error);
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                                                        TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.AddRateCommand) + " --> save action");
                                                    }
                                                }
                                            ), true);
                                    }
                                    catch (Exception ex)
                                    {
                                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                                        // Exceptions while swapping to the report form are logged
                                        // under these fixed labels.
                                        TrackServices.TrackException(ex, "ProfilePage_ViewModel", "LogOutCommand --> new ConfirmView Action");
                                    }
                                })
                            , true);
                }
                else
                {
                    await GlobalServices.GetSignupAlertAsync();
                }
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ProviderProfile_ViewModel), nameof(this.ReportAbuseCommand));
            }
        }

        #endregion
    }
}
