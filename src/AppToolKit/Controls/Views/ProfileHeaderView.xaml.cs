/*
 * Shows the signed-in user's name, address and profile picture in a Xamarin.Forms frame, and for
 * users whose Type is not User it also shows a profile-completion gauge. The constructor builds
 * the XAML tree and then starts Init, which loads the user and writes straight into the named
 * controls. The bindable properties can later write to the same controls through
 * OnPropertyChanged. Two tap handlers navigate away and toggle the optional Loader through
 * SetLoaderRunning. Exceptions in Init, the tap handlers and OnPropertyChanged are reported to
 * TrackServices instead of being rethrown.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Tags;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using System.Linq;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using FFImageLoading.Work;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    public partial class ProfileHeaderView : Frame
    {
        #region Constructor
        /// <summary>
        /// Set and cleared only by CompleteGR_Tapped, so that repeated taps on the completion area
        /// are ignored while a page push is in progress.
        /// </summary>
        private bool IsBusy { get; set; }

        public ProfileHeaderView()
        {
            InitializeComponent();

            // Init is async void, so the constructor returns before the user is loaded. Values
            // that bindings set earlier can be overwritten when Init finishes.
            Init();
        }

        #endregion

        #region PropertyBindingable

        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(propertyName: "ImageSource", returnType: typeof(string), declaringType: typeof(ProfileHeaderView));
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public static readonly BindableProperty LoaderProperty = BindableProperty.Create(propertyName: "Loader", returnType: typeof(ScreenLoader), declaringType: typeof(ProfileHeaderView));
        public ScreenLoader Loader
        {
            get { return (ScreenLoader)GetValue(LoaderProperty); }
            set { SetValue(LoaderProperty, value); }
        }

        public static readonly BindableProperty NameProperty = BindableProperty.Create(propertyName: "Name", returnType: typeof(string), declaringType: typeof(ProfileHeaderView));
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly BindableProperty AddressProperty = BindableProperty.Create(propertyName: "Address", returnType: typeof(string), declaringType: typeof(ProfileHeaderView));
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>
        /// The property is registered under the name "CompleteProfilePerPercent", and that
        /// registered name is what OnPropertyChanged compares against.
        /// </summary>
        public static readonly BindableProperty AddressCompleteProfilePerPercentProperty = BindableProperty.Create(propertyName: "CompleteProfilePerPercent", returnType: typeof(double), declaringType: typeof(ProfileHeaderView), defaultValue: 0.0);
        public double CompleteProfilePerPercent
        {
            get { return (double)GetValue(AddressCompleteProfilePerPercentProperty); }
            set { SetValue(AddressCompleteProfilePerPercentProperty, value); }
        }

        #endregion

        #region Methodes
        /// <summary>
        /// Loads the user through GetUserAsync(false) and fills the controls. A null user leaves
        /// every control as it is, and a failure is tracked rather than surfaced to the caller.
        /// </summary>
        public async void Init()
        {
            try
            {
                var user = await UserServices.GetUserAsync(false);
                if (user != null)
                {
                    nameLabel.Text = user.FirstName + " " + user.LastName;
                    // Prefers the address marked Current and falls back to the first address. If
                    // the list is empty, the label text becomes null.
                    var currentAddress = user.Addresses.Where(a => a.Status == Core.AggregateModels.ClientAggregateModels.UserAggregate.AddressStatus.Current).FirstOrDefault();
                    addressLabel.Text = currentAddress == null ? user.Addresses.FirstOrDefault()?.FullAddress : currentAddress.FullAddress;
                    // The image source is null when no picture has the ProfilePicture type.
                    profilImage.Source = user.Pictures.Where(p => p.Type == PictureType.ProfilePicture).FirstOrDefault()?.URI;

                    profileStatusTag.ProfileConfStatus = user.ProfileConfStatus;

                    // The gauge is shown only when the user is not a plain User and has
                    // statistics. Otherwise the else branch hides every completion-related
                    // control.
                    if (user.Type != UserType.User && user.Statistics != null)
                    {
                        // The statistic is a 0..1 fraction. For example, 0.6834 becomes 68.34,
                        // which is below 70 and gets the Error color, while 0.7 becomes 70 and
                        // gets Sucess.
                        var cpp = Math.Round(user.Statistics.ProfileCompletedPerPercent * 100, 2);
                        var color = cpp >= 70 ? Colors.Sucess : Colors.Error;

                        badge.BackgroundColor = color;
                        fillProfileProgressBar.OnColor = color;
                        progressLabel.TextColor = color;

                        badge.IsVisible = cpp != 0;

                        // The int cast truncates, so 68.34 is shown as "68". The progress bar
                        // below takes the unrounded fraction.
                        var value = ((int)cpp).ToString();
                        fillProfileFrameLabel.Text = value;
                        fillProfileLabel.Text = value;
                        fillProfileProgressBar.Progress = user.Statistics.ProfileCompletedPerPercent;

                        profileStatusTag.IsVisible = true;

                        completeProfileProgressContainer.IsVisible = true;
                        badge.IsVisible = true;
                        navigateIcon.IsVisible = true;
                        profileStatusTag.IsVisible = true;

                        // Uses the same 70% threshold as the color, but checks it against the raw
                        // fraction. The "complete your profile" label appears only below that
                        // threshold.
                        if (user.Statistics.ProfileCompletedPerPercent >= .7)
                        {
                            completeProfileLabel.IsVisible = false;
                        }
                        else
                        {
                            completeProfileLabel.IsVisible = true;

                        }
                    }
                    else
                    {
                        // Reached by plain users and by users without statistics.
                        profileStatusTag.IsVisible = false;
                        completeProfileProgressContainer.IsVisible = false;
                        completeProfileLabel.IsVisible = false;
                        badge.IsVisible = false;
                        navigateIcon.IsVisible = false;
                        profileStatusTag.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "ProfileHeaderView", "Init");
            }
        }

        /// <summary>
        /// Pushes the profile menu with "EditeProfile" onto the main page's navigation stack. The
        /// IsBusy check and flag keep a second tap from pushing the page again.
        /// </summary>
        async void CompleteGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!IsBusy)
                {
                    SetLoaderRunning(true);
                    IsBusy = true;
                    await Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage("EditeProfile"));
                    // Keeps the guard raised for a short moment after the push completes, so taps
                    // that arrive right after it are still ignored.
                    await Task.Delay(100);
                    IsBusy = false;
                    SetLoaderRunning(false);

                }
            }
            catch (Exception ex)
            {
                // Stops the loader and shows the localized "something_goes_wrong" toast before
                // tracking the exception.
                SetLoaderRunning(false);
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, "ProfileHeaderView", "CompleteGR_Tapped");


            }
        }

        /// <summary>
        /// Fetches the user again at tap time. Only users whose Type is not User are sent to their
        /// provider profile by Id. For other users the tap does nothing.
        /// </summary>
        async void Header_Tapped(object sender, EventArgs e)
        {
            try
            {
                var user = await UserServices.GetUserAsync(false);
                if (user.Type != UserType.User)
                {
                    SetLoaderRunning(true);
                    await ProviderServices.GoToProviderProfileAsync(user.Id, null);
                    SetLoaderRunning(false);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "ProfileHeaderView", "Header_Tapped");
                SetLoaderRunning(false);
            }

        }

        /// <summary>
        /// Loader is optional. When it is not bound, every loader toggle in this class does
        /// nothing.
        /// </summary>
        private void SetLoaderRunning(bool value)
        {
            if (Loader != null)
            {
                Loader.IsRunning = value;

            }
        }

        /// <summary>
        /// Copies changes from the bindable properties onto the named controls after the base
        /// notification: ImageSource goes to the image, Name to the name label and Address to the
        /// address label. Other property names, including Loader, pass through without updating any
        /// control.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);
                // Matching on the registered PropertyName strings ties each branch to the name
                // given in its BindableProperty.Create call.
                if (propertyName == ImageSourceProperty.PropertyName)
                {
                    profilImage.Source = ImageSource;
                }
                else if (propertyName == NameProperty.PropertyName)
                {
                    nameLabel.Text = Name;
                }
                else if (propertyName == AddressProperty.PropertyName)
                {
                    addressLabel.Text = Address;
                }
                else if (propertyName == AddressCompleteProfilePerPercentProperty.PropertyName)
                {
                    // Like Init, the value is a 0..1 fraction: the labels show it as a percentage
                    // and the progress bar takes the fraction directly.
                    var percentText = ((int)Math.Round(CompleteProfilePerPercent * 100, 2)).ToString();
                    fillProfileFrameLabel.Text = percentText;
                    fillProfileLabel.Text = percentText;
                    // Unlike Init, this branch does not recolor the controls or change their
                    // visibility, so the colors and visible state from the last Init run stay as
                    // they are.
                    fillProfileProgressBar.Progress = CompleteProfilePerPercent;
                }


            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "ProfileHeaderView", "OnPropertyChanged");
            }
        }

        #endregion
    }
}
