/*
 * Collects a promo code from an entry and passes it to a bound command when the verify button is
 * clicked, but only if the text has at least eight characters. Shorter input shows a localized
 * error toast instead, and any exception is tracked and reported with a generic toast.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyOrangePromoCode : ContentView
    {
        /// <summary>
        /// Two-way bindable property with a null default; the host supplies the command that
        /// receives the entered code.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(Command), typeof(VerifyOrangePromoCode), null, BindingMode.TwoWay);
        public Command Command
        {
            get => (Command)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public VerifyOrangePromoCode()
        {
            InitializeComponent();
        }

        private async void VerifyBtn_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // A 7-character code shows the error toast, while 8 or more characters go to the
                // command; with no command bound, nothing happens.
                if(promoCodeEntry.Text == null || promoCodeEntry.Text.Length < 8)
                    await ToastServices.DisplayToastAsync($"{LanguageServices.Instance.Resources["You_must_enter_correct_promo_code"]}", InfoType.Error);
                else
                    Command?.Execute(promoCodeEntry.Text);
            }
            catch(System.Exception exc)
            {
                // The exception is logged before the user sees the generic message.
                TrackServices.TrackException(exc, "VerifyOrangePromoCode", "SimpleButton_Clicked");
                await ToastServices.DisplayToastAsync($"{LanguageServices.Instance.Resources["something_goes_wrong"]}", InfoType.Error);
            }
        }
    }
}
