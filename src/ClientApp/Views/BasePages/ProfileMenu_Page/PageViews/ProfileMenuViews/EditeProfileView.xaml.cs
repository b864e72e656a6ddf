/*
 * Provides a profile-editing view that publishes its year-experience command, a save callback and
 * its image controls through static properties, so other code can reach them without holding the
 * view instance. Each constructor sets the view model's static IsBecomeProvider flag, then builds
 * the XAML controls, then calls Init. Init creates the command, copies the named controls into the
 * statics and clears IsCompletingFullProfile. Because every construction overwrites the statics,
 * they always refer to the controls of the most recently created view.
 */
#pragma warning disable CA1822 // Mark members as static

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.ProfileMenuViews
{
    using System;
    using FFImageLoading.Forms;
    using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
    using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.ProfileMenuViewModels;
    using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditeProfileView : ContentView
    {
        /// <summary>
        /// Takes a UserYearExperience and taps the matching check button; any value without a case
        /// does nothing.
        /// </summary>
        public static Command SetYearExperienceCommand { get; set; }

        public static Action SaveBecomeProviderAction { get; set; }

        public static CachedImage ProfilePictureImg { get; set; }

        public static GalleryItem Img0 { get; set; }

        public static GalleryItem Img1 { get; set; }

        public static GalleryItem Img2 { get; set; }

        public static GalleryItem Img3 { get; set; }

        public static GalleryItem Img4 { get; set; }

        public static GalleryItem Img5 { get; set; }

        public static GalleryItem Img6 { get; set; }

        public static GalleryItem Img7 { get; set; }

        public static GalleryItem Img8 { get; set; }

        public EditeProfileView()
        {
            // Resetting the static flag here keeps a value set by an earlier become-provider
            // construction from carrying over.
            EditeProfileViewModel.IsBecomeProvider = false;
            InitializeComponent();
            Init();
        }

        public EditeProfileView(bool isBecomeProvider, Action saveBecomeProviderAction)
        {
            EditeProfileViewModel.IsBecomeProvider = isBecomeProvider;
            // The parameterless constructor does not clear this, so it keeps the last callback
            // passed here.
            SaveBecomeProviderAction = saveBecomeProviderAction;

            InitializeComponent();
            Init();
        }

        private void Init()
        {
            SetYearExperienceCommand = new Command<UserYearExperience>(e =>
            {
                switch (e)
                {
                    case UserYearExperience.OneToThreeYear:
                        fromOneToThreeCheckBtn.InitButtonTapped();

                        break;

                    case UserYearExperience.ThreeToFiveYear:
                        fromThreeToFiveCheckBtn.InitButtonTapped();

                        break;

                    case UserYearExperience.PlusFiveYear:
                        this.plusFiveYearsCheckBtn.InitButtonTapped();

                        break;

                    case UserYearExperience.PlustTenYear:
                        this.plusTenYearsCheckBtn.InitButtonTapped();

                        break;


                }
            });

            {
                // The named controls exist only after InitializeComponent, which is why Init must
                // run after it.
                ProfilePictureImg = profilePicImage;
                Img0 = img_0;
                Img1 = img_1;
                Img2 = img_2;
                Img3 = img_3;
                Img4 = img_4;
                Img5 = img_5;
                Img6 = img_6;
                Img7 = img_7;
                Img8 = img_8;
            }

            EditeProfileViewModel.IsCompletingFullProfile = false;
        }

        private void TextEditing_Completed(object sender, EventArgs e)
        {
            // Runs the view model's static command with a null parameter when a text edit
            // completes.
            EditeProfileViewModel.SetProgressBarValueCommandRef.Execute(null);
        }
    }
}
