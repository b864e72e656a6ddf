using System;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.ProfileCompletions
{
    /// <summary>
    /// Checklist of what a provider still has to do to complete the profile: a profile picture,
    /// an address and the identity check. Each step shows a check mark once done; a step still to
    /// do opens the page that does it, with Loader running meanwhile. Hidden for plain users and
    /// once every step is done; the user is read when the view is put on a page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileCompeletionStepsView : ContentView
    {
        public static readonly BindableProperty LoaderProperty =
            BindableProperty.Create(nameof(Loader), typeof(ScreenLoader), typeof(ProfileCompeletionStepsView), null);

        private bool isBusy;
        private bool hasPicture;
        private bool hasAddress;
        private IdentityStatus identityStatus;

        public ProfileCompeletionStepsView()
        {
            InitializeComponent();

            titleLabel.Text = LanguageServices.Instance.Resources["Profile_Completion"];
            pictureLabel.Text = LanguageServices.Instance.Resources["add_profile_pic"];
            addressLabel.Text = LanguageServices.Instance.Resources["add_ur_add"];
            identityLabel.Text = LanguageServices.Instance.Resources["Verify_my_Identity"];
        }

        public ScreenLoader Loader
        {
            get => (ScreenLoader)GetValue(LoaderProperty);
            set => SetValue(LoaderProperty, value);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (Parent != null)
                Init();
        }

        /// <summary>
        /// Async void: nothing awaits it, so every error is caught here.
        /// </summary>
        private async void Init()
        {
            try
            {
                var user = await UserServices.GetUserAsync(false);

                if (user == null || user.Type == UserType.User)
                {
                    IsVisible = false;
                    return;
                }

                hasPicture = user.Pictures != null && user.Pictures.Any(p => p.Type == PictureType.ProfilePicture);
                hasAddress = user.Addresses != null && user.Addresses.Any();
                identityStatus = user.IdentityStatus;

                SetStep(pictureDone, pictureTodo, hasPicture);
                SetStep(addressDone, addressTodo, hasAddress);
                SetStep(identityDone, identityTodo, identityStatus == IdentityStatus.Confirmed);
                // An identity check in process is waiting for the team, so there is nothing to tap.
                identityTodo.IsVisible = identityStatus == IdentityStatus.NotConfirmed;

                IsVisible = !(hasPicture && hasAddress && identityStatus == IdentityStatus.Confirmed);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ProfileCompeletionStepsView), nameof(Init));
            }
        }

        private static void SetStep(View done, View todo, bool isDone)
        {
            done.IsVisible = isDone;
            todo.IsVisible = !isDone;
        }

        private async Task OpenAsync(Func<Page> createPage)
        {
            try
            {
                if (!isBusy)
                {
                    isBusy = true;
                    if (Loader != null) Loader.IsRunning = true;

                    await Application.Current.MainPage.Navigation.PushAsync(createPage());

                    if (Loader != null) Loader.IsRunning = false;
                    isBusy = false;
                }
            }
            catch (Exception ex)
            {
                isBusy = false;
                if (Loader != null) Loader.IsRunning = false;
                TrackServices.TrackException(ex, nameof(ProfileCompeletionStepsView), nameof(OpenAsync));
            }
        }

        private async void PictureStep_Tapped(object sender, EventArgs e)
        {
            if (!hasPicture)
                await OpenAsync(() => new ProfileMenuPage("EditeProfile"));
        }

        private async void AddressStep_Tapped(object sender, EventArgs e)
        {
            if (!hasAddress)
                await OpenAsync(() => new ProfileMenuPage("EditeAddress"));
        }

        private async void IdentityStep_Tapped(object sender, EventArgs e)
        {
            if (identityStatus == IdentityStatus.NotConfirmed)
                await OpenAsync(() => new VerifyIdentityPage());
        }
    }
}
