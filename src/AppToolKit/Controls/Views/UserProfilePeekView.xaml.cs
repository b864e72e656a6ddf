/*
 * Shows a compact provider card with a name, a profile picture, a rounded rate and a job title
 * taken from a service category in the current language. OnPropertyChanged reacts to each bindable
 * property as it changes and fills the controls from that value. User and PreviewCalledProvider
 * write to the same name, picture and rate controls, so whichever is set last is shown. Job titles
 * go through InitJobTitle, which may first await language setup. A tap runs the bound Command, and
 * exceptions in both handlers are passed to TrackServices rather than rethrown.
 */
using System;
using System.Linq;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.ClientApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.AppToolKit.Utils;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePeekView : ContentView
    {
        public UserProfilePeekView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Category changes only the job title. PreviewCalledProvider also sets the title
        /// from its ServiceCat, so whichever of the two is set later decides that label.
        /// </summary>
        public static readonly BindableProperty CategoryProperty = BindableProperty.Create(nameof(Category), typeof(ServiceCategory), typeof(UserProfilePeekView));
        public ServiceCategory Category
        {
            get => (ServiceCategory)GetValue(CategoryProperty);
            set => SetValue(CategoryProperty, value);
        }

        public static readonly BindableProperty UserProperty = BindableProperty.Create(nameof(User), typeof(ProviderProfileResponse), typeof(UserProfilePeekView));
        public ProviderProfileResponse User
        {
            get => (ProviderProfileResponse)GetValue(UserProperty);
            set => SetValue(UserProperty, value);
        }

        public static readonly BindableProperty PreviewCalledProviderProperty = BindableProperty.Create(nameof(PreviewCalledProvider), typeof(ProviderRecentCalledItem),
                                                                                                         typeof(UserProfilePeekView));
        public ProviderRecentCalledItem PreviewCalledProvider
        {
            get => (ProviderRecentCalledItem)GetValue(PreviewCalledProviderProperty);
            set => SetValue(PreviewCalledProviderProperty, value);
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(Command), typeof(UserProfilePeekView));
        public Command Command
        {
            get => (Command)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }


        /// <summary>
        /// The method branches on the changed property's name. When the new value is null, no
        /// branch matches, so the controls keep what they showed before.
        /// </summary>
        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            try
            {
                if (propertyName == CategoryProperty.PropertyName && Category != null)
                {
                    InitJobTitle(Category);
                }
                else if (propertyName == UserProperty.PropertyName && User != null)
                {
                    providerNameLabel.Text = User.Name;
                    // When no picture has type ProfilePicture, FirstOrDefault yields null and
                    // the source is cleared, while the rate label is still updated.
                    profilePicture.Source = User.Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture)?.URI;
                    // The rate is rounded half away from zero, so a FinalRate of 3.5 shows as 4
                    // and 2.5 shows as 3, where default banker's rounding would give 2.
                    rateLabel.Text = Math.Round(User.FinalRate, MidpointRounding.AwayFromZero).ToString();

                }
                else if (propertyName == PreviewCalledProviderProperty.PropertyName && PreviewCalledProvider != null)
                {
                    providerNameLabel.Text = PreviewCalledProvider.Name;
                    profilePicture.Source = PreviewCalledProvider.Picture;
                    rateLabel.Text = Math.Round(PreviewCalledProvider.ProviderRate, MidpointRounding.AwayFromZero).ToString();
                    // InitJobTitle is async void and is not awaited, so the title can be written
                    // after this handler has returned.
                    InitJobTitle(PreviewCalledProvider.ServiceCat);

                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(UserProfilePeekView), nameof(OnPropertyChanged));
            }
        }

        /// <summary>
        /// Nothing happens for a null category. Otherwise the method chooses Name_AR, Name_FR or
        /// Name by matching text in the current language's name.
        /// </summary>
        async void InitJobTitle(ServiceCategory service)
        {
            try
            {
                if (service != null)
                {

                    var currentLanguage = LanguageServices.Instance.CurrentThreadLangage;
                    // When no language is set for the thread yet, it is initialized here, and the
                    // label is written only after that await completes.
                    if (currentLanguage == null)
                        currentLanguage = await LanguageServices.Instance.InitCurrentThreadLanguageAsync();

                    // The "tn" check runs before "fr", so a name containing both gets Name_AR. The
                    // match is case-sensitive, and any other name, such as "en-US", falls back to
                    // Name.
                    if (currentLanguage.Name.Contains("tn"))
                    {
                        jobTitleLabel.Text = service.Name_AR;
                    }
                    else if (currentLanguage.Name.Contains("fr"))
                    {
                        jobTitleLabel.Text = service.Name_FR;
                    }
                    else
                        jobTitleLabel.Text = service.Name;

                }

            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(UserProfilePeekView), nameof(InitJobTitle));
            }
        }

        /// <summary>
        /// The command parameter is always PreviewCalledProvider, which may be null when the card
        /// was filled only through User.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (Command != null)
                Command.Execute(PreviewCalledProvider);
        }
    }
}
