/*
 * Lets the user pick the app language. On creation it reads the current culture and dims and
 * disables the matching frame. Tapping a frame sets the language from the tap parameter,
 * broadcasts a CultureChangedMessage, runs an optional callback and logs the change. An IsBusy
 * flag ignores taps while a change is in progress, and a failure shows an error toast and clears
 * the flag.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.Localization;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LangSettingView : ContentView
    {
        /// <summary>
        /// Stops Lang_Tapped from running again while a change is in progress; it is reset after
        /// the delay or in the catch block.
        /// </summary>
        bool IsBusy { get; set; }
        /// <summary>
        /// Stays null with the parameterless constructor, so the tap handler skips it.
        /// </summary>
        Action SaveAction { get; set; }

        public LangSettingView()
        {
            InitializeComponent();
            BindingContext = new LangSettingViewModel();
            Init();
        }

        public LangSettingView(Action saveAction)
        {
            InitializeComponent();
            SaveAction = saveAction;
            BindingContext = new LangSettingViewModel();
            Init();
        }

        /// <summary>
        /// The constructors do not await this, so the frame is disabled after construction returns.
        /// </summary>
        async void Init()
        {
            var cultureInfo = await LanguageServices.Instance.GetCurrentThreadLanguageAsync();
            // Culture names are matched by substring in this order: "fr-FR" disables FrLangeFrame,
            // and any name without "tn" or "fr" disables EnLangeFrame.
            if (cultureInfo.Name.Contains("tn"))
                DisableFrame(TnLangeFrame);
            else if (cultureInfo.Name.Contains("fr"))
                DisableFrame(FrLangeFrame);
            else
                DisableFrame(EnLangeFrame);
        }

        void DisableFrame(Frame frame)
        {
            frame.Opacity = 0.6;
            frame.IsEnabled = false;
        }

        async void Lang_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    var langName = ((TappedEventArgs)e).Parameter.ToString();
                    LanguageServices.Instance.SetCurrentThreadLanguage(langName);
                    MessagingCenter.Send<object, CultureChangedMessage>(this, string.Empty, new CultureChangedMessage(langName));
                    if (SaveAction != null)
                        SaveAction();
                    // Keeps IsBusy set briefly so a quick second tap is dropped.
                    await Task.Delay(100);
                    IsBusy = false;
                    TrackServices.TrackEvent($"The app langue changed to {langName}", nameof(LangSettingView), nameof(Lang_Tapped), trackByAppCenter: true);
                }
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(LangSettingView), nameof(Lang_Tapped));
                IsBusy = false;
            }
        }
    }
}
