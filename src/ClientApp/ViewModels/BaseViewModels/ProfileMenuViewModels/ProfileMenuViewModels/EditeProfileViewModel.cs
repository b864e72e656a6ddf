/*
 * Backs a profile-editing screen: it loads the current user, lets the person change names, skills,
 * certification, years of experience, a profile picture and nine gallery slots, and saves
 * everything in one request. Loading fills the bindable properties and then pushes state into
 * static controls on the page and view. Each edit calls the static progress command, which scores
 * completeness from both the properties and the image sources currently shown in the view, then
 * animates the page's bar and percentage label. Picked images are held as bytes in
 * SubmitProfilePicture and SubmitGalleryPics until saving. Saving sends these alongside the
 * remaining server pictures in Gallery.
 */
using FFImageLoading.Transformations;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Picture;
using Bridario.MobileApp.Client.Shared.Configs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageFlyout;
using static Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages.ProfilePage;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.ProfileMenuViews;
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.ProfileMenuViewModels
{
    public class EditeProfileViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Filled from the loaded user and sent back as the request Id when saving.
        /// </summary>
        private Guid id;
        public Guid Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        private string firstName;
        public string FirstName
        {
            get => firstName;
            set => SetProperty(ref firstName, value);
        }

        private string lastName;
        public string LastName
        {
            get => lastName;
            set => SetProperty(ref lastName, value);
        }

        /// <summary>
        /// Starts true for any user type other than UserType.User; the static IsBecomeProvider flag
        /// can also force it true. It controls progress-bar visibility and the 70% completeness
        /// rule when saving.
        /// </summary>
        private bool isProvider;
        public bool IsProvider
        {
            get => isProvider;
            set => SetProperty(ref isProvider, value);
        }

        /// <summary>
        /// URI of the user's first ProfilePicture-type picture, or null; it feeds the
        /// profile-picture test in GetCompleteProfilePerPercent.
        /// </summary>
        private string profilePic;
        public string ProfilePic
        {
            get => profilePic;
            set => SetProperty(ref profilePic, value);
        }

        /// <summary>
        /// Bytes of a newly picked profile picture; null means no new picture, and then the save
        /// request carries no NewProfilePicture.
        /// </summary>
        private byte[] submitProfilePicture;
        public byte[] SubmitProfilePicture
        {
            get => submitProfilePicture;
            set => SetProperty(ref submitProfilePicture, value);
        }

        private string skillsDescription;
        public string SkillsDescription
        {
            get => skillsDescription;
            set => SetProperty(ref skillsDescription, value);
        }

        private ObservableCollection<SkillsKeyWord> skillsKeyWords;
        public ObservableCollection<SkillsKeyWord> SkillsKeyWords
        {
            get => skillsKeyWords;
            set => SetProperty(ref skillsKeyWords, value);
        }

        private string certafication;
        public string Certafication
        {
            get => certafication;
            set => SetProperty(ref certafication, value);
        }

        private UserYearExperience yearExperience;
        public UserYearExperience YearExperience
        {
            get => yearExperience;
            set => SetProperty(ref yearExperience, value);
        }

        /// <summary>
        /// Every non-profile picture the server returned. It is sent as OldPictures when saving,
        /// and RemoveGalleryPicBehaviour deletes entries by URI when a server image is cleared.
        /// </summary>
        private List<Picture> gallery;
        public List<Picture> Gallery
        {
            get => gallery;
            set => SetProperty(ref gallery, value);
        }

        /// <summary>
        /// GalleryPic0 to GalleryPic8 hold the URIs of the Gallery-type pictures whose Order is 0
        /// to 8; an empty slot is null.
        /// </summary>
        private string galleryPic0;
        public string GalleryPic0
        {
            get => galleryPic0;
            set => SetProperty(ref galleryPic0, value);
        }

        private string galleryPic1;
        public string GalleryPic1
        {
            get => galleryPic1;
            set => SetProperty(ref galleryPic1, value);
        }

        private string galleryPic2;
        public string GalleryPic2
        {
            get => galleryPic2;
            set => SetProperty(ref galleryPic2, value);
        }

        private string galleryPic3;
        public string GalleryPic3
        {
            get => galleryPic3;
            set => SetProperty(ref galleryPic3, value);
        }

        private string galleryPic4;
        public string GalleryPic4
        {
            get => galleryPic4;
            set => SetProperty(ref galleryPic4, value);
        }

        private string galleryPic5;
        public string GalleryPic5
        {
            get => galleryPic5;
            set => SetProperty(ref galleryPic5, value);
        }

        private string galleryPic6;
        public string GalleryPic6
        {
            get => galleryPic6;
            set => SetProperty(ref galleryPic6, value);
        }

        private string galleryPic7;
        public string GalleryPic7
        {
            get => galleryPic7;
            set => SetProperty(ref galleryPic7, value);
        }

        private string galleryPic8;
        public string GalleryPic8
        {
            get => galleryPic8;
            set => SetProperty(ref galleryPic8, value);
        }

        /// <summary>
        /// New gallery images waiting to be uploaded, keyed by Order. The list is created on the
        /// first pick, so it stays null when nothing new was picked.
        /// </summary>
        private List<PutPicturesItemRequest> submitGalleryPics;
        public List<PutPicturesItemRequest> SubmitGalleryPics
        {
            get => submitGalleryPics;
            set => SetProperty(ref submitGalleryPics, value);
        }

        private Command changeProfileCommand;
        public Command ChangeProfileCommand
        {
            get => changeProfileCommand;
            set => SetProperty(ref changeProfileCommand, value);
        }

        private Command changeGalleryPicCommand;
        public Command ChangeGalleryPicCommand
        {
            get => changeGalleryPicCommand;
            set => SetProperty(ref changeGalleryPicCommand, value);
        }

        private Command removeGalleryPicCommand;
        public Command RemoveGalleryPicCommand
        {
            get => removeGalleryPicCommand;
            set => SetProperty(ref removeGalleryPicCommand, value);
        }

        private Command setYearsExperienceCommand;
        public Command SetYearsExperienceCommand
        {
            get => setYearsExperienceCommand;
            set => SetProperty(ref setYearsExperienceCommand, value);
        }

        private Command validateCommand;
        public Command ValidateCommand
        {
            get => validateCommand;
            set => SetProperty(ref validateCommand, value);
        }

        /// <summary>
        /// Static, so each newly constructed instance replaces it with its own command. Every edit
        /// handler executes it with null to rescore the profile; passing a ProgressBar first
        /// registers that bar on the page.
        /// </summary>
        public static Command SetProgressBarValueCommandRef { get; set; }

        /// <summary>
        /// Static flags shared across instances. IsBecomeProvider makes the loaded user count as a
        /// provider and makes a successful save run the view's become-provider action instead of
        /// navigating back.
        /// </summary>
        public static bool IsCompletingFullProfile { get; set; } = false;
        public static bool IsBecomeProvider { get; set; } = false;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Loading starts first. InitUserInfo runs synchronously only until its first await, so the
        /// commands below are assigned while the user is still being fetched.
        /// </summary>
        public EditeProfileViewModel()
        {
            InitUserInfo();
            ChangeProfileCommand = new Command<FFImageLoading.Forms.CachedImage>((image) =>
            {
                _ = PickPictureBehaviour(image);
            });

            ChangeGalleryPicCommand = new Command<GalleryItem>((image) =>
            {
                _ = PickPictureBehaviour(image);
            });

            RemoveGalleryPicCommand = new Command<GalleryItem>((image) =>
            {
                RemoveGalleryPicBehaviour(image);
            });

            SetYearsExperienceCommand = new Command<string>((timeIndex) =>
            {
                SetYearExperienceBehaviour(timeIndex);
            });

            ValidateCommand = new Command(() =>
            {
                _ = SaveUserInfoBehaviour();
            });

            // Captured per instance. The first rescore writes the percentage straight into the
            // label; later ones count up or down to it.
            bool isFirstTime = true;
            SetProgressBarValueCommandRef = new Command(async (p) => {
                try
                {
                    // Registers a different ProgressBar passed as the parameter; null or the bar
                    // already registered leaves it unchanged.
                    if (p != null && ProfileMenuPage.ProfileProgressBar != p && p is ProgressBar q)
                        ProfileMenuPage.ProfileProgressBar = q;

                    if (ProfileMenuPage.ProfileProgressBar != null)
                    {
                        double finalValue = GetCompleteProfilePerPercent();

                        // Animates the bar to the 0–1 score over 800 ms.
                        ProfileMenuPage.ProfileProgressBar.ProgressTo(finalValue, 800, Easing.Linear);

                        // Truncates to a whole percent. For example, 0.7999 becomes 79.
                        int progressFinalProfileValue = (int)(finalValue * 100);
                        int labelProfileCompleteValue = 0;

                        // The label's current text is the starting point for the count. Empty text
                        // starts it at 0.
                        if (!string.IsNullOrWhiteSpace(ProfileMenuPage.ProfileCompleteSpan.Text))
                            labelProfileCompleteValue = Convert.ToInt16(ProfileMenuPage.ProfileCompleteSpan.Text);

                        if (isFirstTime)
                        {
                            ProfileMenuPage.ProfileCompleteSpan.Text = progressFinalProfileValue.ToString();
                            isFirstTime = false;
                        }
                        else
                        {
                            // Steps the label by one each 100 ms until it reaches the target, so
                            // going from 45 to 52 takes seven steps, about 700 ms. A call that
                            // arrives mid-count runs its own loop on the same label.
                            while (labelProfileCompleteValue != progressFinalProfileValue)
                            {
                                if (progressFinalProfileValue > labelProfileCompleteValue)
                                    labelProfileCompleteValue++;
                                else
                                    labelProfileCompleteValue--;

                                ProfileMenuPage.ProfileCompleteSpan.Text = labelProfileCompleteValue.ToString();

                                await Task.Delay(100);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), nameof(SetProgressBarValueCommandRef));
                }
            });
        }

        /// <summary>
        /// Async void, because it is started from the constructor. Failures are caught here and
        /// reported as a toast plus a tracked exception, never thrown to the caller.
        /// </summary>
        private async void InitUserInfo()
        {
            try
            {
                User user = await UserServices.GetUserAsync(false);

                if (user != null)
                {
                    Id = user.Id;
                    FirstName = user.FirstName;
                    LastName = user.LastName;
                    IsProvider = user.Type == UserType.User ? false : true;

                    if (IsBecomeProvider)
                    {
                        IsProvider = IsBecomeProvider;
                    }

                    // Stays null if the user has no profile picture.
                    ProfilePic = user.Pictures.FirstOrDefault(u => u.Type == PictureType.ProfilePicture)?.URI;

                    SkillsDescription = user.SkillsDescription;
                    YearExperience = user.YearExperience;
                    Certafication = user.Certafication;
                    // Copies into a new list so later RemoveAll calls change this list, not
                    // user.Pictures.
                    Gallery = new List<Picture>(user.Pictures.Where(p => p.Type != PictureType.ProfilePicture));
                    // Slots are filled by Order and Gallery type only. A picture with an order
                    // outside 0–8 stays in Gallery but fills no slot.
                    GalleryPic0 = GetPictureURIByOrder(user.Pictures, 0);
                    GalleryPic1 = GetPictureURIByOrder(user.Pictures, 1);
                    GalleryPic2 = GetPictureURIByOrder(user.Pictures, 2);
                    GalleryPic3 = GetPictureURIByOrder(user.Pictures, 3);
                    GalleryPic4 = GetPictureURIByOrder(user.Pictures, 4);
                    GalleryPic5 = GetPictureURIByOrder(user.Pictures, 5);
                    GalleryPic6 = GetPictureURIByOrder(user.Pictures, 6);
                    GalleryPic7 = GetPictureURIByOrder(user.Pictures, 7);
                    GalleryPic8 = GetPictureURIByOrder(user.Pictures, 8);

                    // Always yields a collection, so bindings never see null keywords.
                    if (user.SkillsKeyWords == null)
                    {
                        SkillsKeyWords = new ObservableCollection<SkillsKeyWord>();
                    }
                    else
                    {
                        SkillsKeyWords = new ObservableCollection<SkillsKeyWord>(user.SkillsKeyWords);
                    }

                    // Waits briefly before pushing the loaded experience value into the view's
                    // static command.
                    await Task.Delay(100);

                    if (EditeProfileView.SetYearExperienceCommand != null)
                        EditeProfileView.SetYearExperienceCommand.Execute(YearExperience);

                    // Only providers see the completeness bar and label.
                    if (ProfileMenuPage.ProfileProgressBar != null)
                    {
                        ProfileMenuPage.ProfileProgressBar.IsVisible = IsProvider;
                        ProfileMenuPage.PofileCompleteLabel.IsVisible = IsProvider;
                    }
                }
                else
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_something_wrong_refresh"], InfoType.Error);
                }
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_something_wrong_refresh"], InfoType.Error);
                AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), nameof(InitUserInfo));
            }
        }

        /// <summary>
        /// Returns the URI of the first Gallery-type picture with the given Order, or null when
        /// none matches.
        /// </summary>
        private string GetPictureURIByOrder(ICollection<Picture> pictures, int order)
        {
            var pic = pictures.FirstOrDefault(p => p.Order == order && p.Type == PictureType.Gallery);

            if (pic != null)
            {
                return pic.URI;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Scores completeness from 0 to 1. The flat 0.15 is always added. Then the profile picture
        /// adds 0.2, each name 0.05, description 0.15, certification 0.05 and known experience
        /// 0.05. Gallery images add up to 0.3, for a maximum of 1.0. It reads the view's static
        /// image controls, so those must exist before it is called.
        /// </summary>
        public double GetCompleteProfilePerPercent()
        {
            double finalValue = 0.0;

            finalValue += 0.1;
            finalValue += 0.05;

            // Counts as set when the view shows a profile image, or when ProfilePic matches none
            // of the Constants.ProfilePictures values.
            if (EditeProfileView.ProfilePictureImg.Source != null || !Constants.ProfilePictures.Any(p => p == ProfilePic))
                finalValue += 0.2;

            if (!string.IsNullOrEmpty(FirstName))
                finalValue += 0.05;

            if (!string.IsNullOrEmpty(LastName))
                finalValue += 0.05;

            if (!string.IsNullOrEmpty(SkillsDescription))
                finalValue += 0.15;

            if (!string.IsNullOrEmpty(Certafication))
                finalValue += 0.05;

            if (YearExperience != UserYearExperience.Unknown)
                finalValue += 0.05;

            // Uses what the view currently displays, not the URI properties. This way picked and
            // cleared images both count right away.
            bool isImg0Null = EditeProfileView.Img0.Source == null;
            bool isImg1Null = EditeProfileView.Img1.Source == null;
            bool isImg2Null = EditeProfileView.Img2.Source == null;
            bool isImg3Null = EditeProfileView.Img3.Source == null;
            bool isImg4Null = EditeProfileView.Img4.Source == null;
            bool isImg5Null = EditeProfileView.Img5.Source == null;
            bool isImg6Null = EditeProfileView.Img6.Source == null;
            bool isImg7Null = EditeProfileView.Img7.Source == null;
            bool isImg8Null = EditeProfileView.Img8.Source == null;

            // A full gallery adds exactly 0.3. A partial one adds 0.0333 per filled slot, so eight
            // images give 0.2664. For example, names, picture, description, certification,
            // experience and three images score 0.15+0.1+0.2+0.15+0.05+0.05+0.0999 = 0.7999.
            if (!isImg0Null && !isImg1Null && !isImg2Null && !isImg3Null && !isImg4Null && !isImg5Null && !isImg6Null && !isImg7Null && !isImg8Null)
            {
                finalValue += 0.3;
            }
            else
            {
                if (!isImg0Null)
                    finalValue += 0.0333;

                if (!isImg1Null)
                    finalValue += 0.0333;

                if (!isImg2Null)
                    finalValue += 0.0333;

                if (!isImg3Null)
                    finalValue += 0.0333;

                if (!isImg4Null)
                    finalValue += 0.0333;

                if (!isImg5Null)
                    finalValue += 0.0333;

                if (!isImg6Null)
                    finalValue += 0.0333;

                if (!isImg7Null)
                    finalValue += 0.0333;

                if (!isImg8Null)
                    finalValue += 0.0333;
            }

            return finalValue;
        }

        /// <summary>
        /// Re-initialises the flyout's profile header and the profile page's ProfileHeader after a
        /// successful save, so they show the updated data. The finalValue argument is not read
        /// here.
        /// </summary>
        private void RefreshCompleteProfilePerPercent(double finalValue)
        {
            try
            {
                HomePageFlyout.ProfileHeader.Init();

                ProfileHeader.Init();
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), nameof(RefreshCompleteProfilePerPercent));
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Opens the themed bottom sheet with an image picker. When a result arrives, it shows the
        /// image in the given control, closes the sheet, stores its bytes for upload and rescores.
        /// A null result does nothing.
        /// </summary>
        private async Task PickPictureBehaviour(FFImageLoading.Forms.CachedImage image)
        {
            try
            {
                ProfileMenuPage.BottomSheetRef.CardColor = AppServices.GlobalServices.DynamicColor("ThemeColor");
                await ProfileMenuPage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_OVER_SMALL, new PickImageView(async (res) =>
                {
                    try
                    {
                        if (res != null)
                        {
                            // FromStream takes a factory, so the stream is requested when the
                            // control loads the image. A separate GetStream call below supplies
                            // the bytes.
                            image.Source = ImageSource.FromStream(() => res.GetStream());
                            await ProfileMenuPage.BottomSheetRef.CloseSheetAsync(true);

                            var memoryStream = new MemoryStream();
                            res.GetStream().CopyTo(memoryStream);
                            SubmitProfilePicture = memoryStream.ToArray();

                            SetProgressBarValueCommandRef.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_storing_img"], InfoType.Error);
                        AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), $"{nameof(ChangeProfileCommand)} --> new PickImageView Action");
                    }
                }), true);
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), nameof(ChangeProfileCommand));
            }
        }

        /// <summary>
        /// Same pick flow as the profile overload, but the bytes go into SubmitGalleryPics under
        /// the slot's order.
        /// </summary>
        private async Task PickPictureBehaviour(GalleryItem image)
        {
            try
            {
                await ProfileMenuPage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_OVER_SMALL, new PickImageView(async (res) =>
                {
                    try
                    {
                        if (res != null)
                        {
                            image.Source = ImageSource.FromStream(() => res.GetStream());
                            await ProfileMenuPage.BottomSheetRef.CloseSheetAsync(true);

                            var memoryStream = new MemoryStream();
                            res.GetStream().CopyTo(memoryStream);
                            if (SubmitGalleryPics == null)
                            {
                                SubmitGalleryPics = new List<PutPicturesItemRequest>();
                            }

                            // The slot order is the second underscore-separated part of the
                            // control's StyleId, so a StyleId of "img_4" gives order 4. A StyleId
                            // with no underscore throws, and the catch below turns that into an
                            // error toast.
                            int order = Convert.ToInt32(image.StyleId.Split('_')[1]);
                            var submitGalleryPic = SubmitGalleryPics.FirstOrDefault(p => p.Order == order);

                            // Picking twice for one slot overwrites the pending bytes instead of
                            // adding a second entry for that order.
                            if (submitGalleryPic != null)
                            {
                                submitGalleryPic.Image = memoryStream.ToArray();
                            }
                            else
                            {
                                SubmitGalleryPics.Add(new PutPicturesItemRequest
                                {
                                    Image = memoryStream.ToArray(),
                                    Order = order,
                                    Type = PictureType.Gallery
                                });
                            }

                            SetProgressBarValueCommandRef.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_storing_img"], InfoType.Error);
                        AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), $"{nameof(ChangeGalleryPicCommand)} --> new PickImageView Action");
                    }
                }), true);
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), nameof(ChangeGalleryPicCommand));
            }
        }

        /// <summary>
        /// Clears one gallery slot. An image shown from a URI is treated as a server picture and
        /// dropped from Gallery by matching URI. Any other source is treated as a pending pick and
        /// removed from SubmitGalleryPics by order.
        /// </summary>
        private async void RemoveGalleryPicBehaviour(GalleryItem image)
        {
            try
            {
                int order = Convert.ToInt32(image.StyleId.Split('_')[1]);
                if (image.Source is UriImageSource)
                {
                    string imageURI = ((UriImageSource)image.Source).Uri.ToString();

                    if (Gallery.Any(g => g.URI == imageURI))
                    {
                        Gallery.RemoveAll(g => g.URI == imageURI);
                    }
                }
                else
                {
                    if (SubmitGalleryPics != null)
                    {
                        var item = SubmitGalleryPics.FirstOrDefault(p => p.Order == order);
                        if (item != null)
                            SubmitGalleryPics.Remove(item);
                    }
                }

                // Clearing the source is what makes GetCompleteProfilePerPercent stop counting
                // this slot on the rescore below.
                image.Source = null;

                SetProgressBarValueCommandRef.Execute(null);
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), nameof(RemoveGalleryPicCommand));
            }
        }

        /// <summary>
        /// Maps the view's range strings to UserYearExperience values. An unrecognised string
        /// leaves the value unchanged, but the score is still refreshed.
        /// </summary>
        private void SetYearExperienceBehaviour(string timeIndex)
        {
            switch (timeIndex)
            {
                case "1-3":
                    YearExperience = UserYearExperience.OneToThreeYear;
                    break;
                case "3-5":
                    YearExperience = UserYearExperience.ThreeToFiveYear;
                    break;
                case "+5":
                    YearExperience = UserYearExperience.PlusFiveYear;
                    break;
                case "+10":
                    YearExperience = UserYearExperience.PlustTenYear;
                    break;
                default:
                    break;
            }

            SetProgressBarValueCommandRef.Execute(null);
        }

        /// <summary>
        /// Rejects blank names first. Providers below 0.70 completeness are also rejected, each
        /// with a warning toast and no request sent. Otherwise it shows the loader, sends one
        /// update, and hides the loader on both the success and the exception path.
        /// </summary>
        private async Task SaveUserInfoBehaviour()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(FirstName) || string.IsNullOrWhiteSpace(LastName))
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["You_Must_Enter_First_Last_Name"], InfoType.Warrning);
                    return;
                }

                if (IsProvider && GetCompleteProfilePerPercent() < 0.70)
                {
                    await ToastServices.DisplayToastAsync(Resources["you_must_complete_profile_at_least"], InfoType.Warrning);
                    return;
                }

                ProfileMenuPage.SetScreenLoaderRunning.Execute(true);

                // Computed once, so the value sent and the value passed to the refresh step are
                // the same.
                double finalCompleteProfileValue = GetCompleteProfilePerPercent();

                // Uses the backing field id, which holds the same value as Id.
                PutUserInfoRequest userInfoRequest = new PutUserInfoRequest
                {
                    Id = id,
                    FirstName = FirstName,
                    LastName = LastName,
                    SkillsDescription = SkillsDescription,
                    Certafication = Certafication,
                    YearExperience = YearExperience,
                    OldPictures = Gallery,
                    NewProfilePicture = SubmitProfilePicture != null ? new PutPicturesItemRequest { Image = SubmitProfilePicture, Type = PictureType.ProfilePicture } : null,
                    NewGalleryPictures = SubmitGalleryPics,
                    ProfileCompletedPerPercent = finalCompleteProfileValue
                };

                // A false result means the server call did not succeed. The user stays on the page
                // and sees an error toast.
                bool isSucceed = await UserServices.PutUserInfoAsync(userInfoRequest);

                ProfileMenuPage.SetScreenLoaderRunning.Execute(false);

                if (isSucceed)
                {
                    RefreshCompleteProfilePerPercent(finalCompleteProfileValue);

                    // In become-provider mode, the view decides what happens after saving.
                    // Otherwise the page is popped and a success toast follows.
                    if (IsBecomeProvider)
                    {
                        EditeProfileView.SaveBecomeProviderAction();
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["Update_saved_successfully"], InfoType.Sucess);
                    }

                }
                else
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_update_user_info"], InfoType.Error);
                }            
            }
            catch (Exception ex)
            {
                // Hides the loader in case the exception was thrown after it was shown.
                ProfileMenuPage.SetScreenLoaderRunning.Execute(false);

                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_update_user_info"], InfoType.Error);
                AppServices.TrackServices.TrackException(ex, nameof(EditeProfileViewModel), nameof(ValidateCommand));
            }
        }

        #endregion
    }
}
