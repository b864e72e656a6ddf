using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbbreviatedUserView : ContentView
    {
        bool IsBusy { get; set; }
        GetUserAbbreviatedByIdResponse Caller { get; set; }
        public bool IsRunning { get; set; }
        public AbbreviatedUserView(GetUserAbbreviatedByIdResponse caller, bool isRunning)
        {
            // Runs first because Init writes to the XAML-named elements, which exist only after
            // the markup is loaded.
            InitializeComponent();


            Caller = caller;
            IsRunning = isRunning;

            // Caller must be assigned before this call, since Init reads its fields directly.
            Init();
        }
        void Init()
        {
           profilImage.Source = Caller.ProfilePicture;
           nameLabel.Text = Caller.Name;
           // Shows the ToString text of the caller's Type, not a formatted label.
           typeLabel.Text = Caller.Type.ToString();
        }

        async void CallButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Dials the phone number stored in Caller when the view was built.
            await ProviderServices.CallAsync(Caller.PhoneNumber);
        }

        async void ChatButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // IsRunning is passed on unchanged with the caller's id, name, picture and number.
            await ProviderServices.OpenChatRoomAsync(IsRunning, Caller.Id, Caller.Name, Caller.ProfilePicture, Caller.PhoneNumber);
        }
    }
}
