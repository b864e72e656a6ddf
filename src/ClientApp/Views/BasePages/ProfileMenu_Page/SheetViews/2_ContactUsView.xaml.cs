/*
 * A contact form view that sends the entered subject and description, with the current user's id
 * and phone number, to the contact service when Send is clicked, and reports the outcome in a
 * localized toast.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsView : ContentView
    {
        public ContactUsView()
        {
            // Builds the named controls that the click handler later reads.
            InitializeComponent();
            BindingContext = new ContactUsViewModel();
        }

        /// <summary>
        /// As an async void event handler its caller cannot await or observe it, so the try/catch
        /// below keeps failures from escaping.
        /// </summary>
        private async void Send_Clicked(object sender, System.EventArgs e)
        {
            // Every failure here, including a missing current user or a network error, is
            // caught, and the user then sees the error toast.
            try
            {
                // The service's boolean picks the toast: true shows success, false shows the error
                // message. Editor and entry texts are sent unchecked, even when empty.
                if (await ContactUsServices.PostContactUsAsync(new Bridario.MobileApp.Client.Core.DTOs.AppDTOs.ContactUsDTOs.PostContactUsRequest
                {
                    Description = descrptionEditor.Text,
                    Subject = subjectEntry.Text,
                    UserId = AppConfigCurrentUser.CurrentUser.Id,
                    UserPhoneNumber = AppConfigCurrentUser.CurrentUser.PhoneNumber
                }))
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["Your_message_sended_successfully"], InfoType.Sucess);
                else await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["problem_sending_ur_message"], InfoType.Error);
            }
            catch (System.Exception)
            {
                // Uses the same message as a false result, so the user cannot tell a refused
                // request from a thrown exception.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["problem_sending_ur_message"], InfoType.Error);
            }
        }
    }
}
