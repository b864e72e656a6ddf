/*
 * Shows a user's remaining coins as a label and a progress bar, with a tap that opens the coin
 * offer page. Assigning the bindable User property raises OnPropertyChanged, which runs Init to
 * fill the label and bar and decide whether the view is visible. The view starts hidden and stays
 * hidden until Init shows it. Taps are guarded by a busy flag so only one navigation runs at a
 * time.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.Configs;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoinCountDownView : ContentView
    {
        public static readonly BindableProperty UserProperty =
               BindableProperty.Create("User", typeof(User), typeof(CoinCountDownView), null);

        private bool IsBusy { get; set; } = false;
        public CoinCountDownView()
        {
            InitializeComponent();
            this.IsVisible = false;
        }

        public User User
        {
            get { return (User)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            try
            {
                // Init runs only for User changes; setting IsVisible inside Init raises a
                // different property name, so it does not re-enter here.
                if (propertyName == CoinCountDownView.UserProperty.PropertyName)
                {
                     Init();
                }
            }
            catch (Exception ex) { TrackServices.TrackException(ex, "SubscriptionState", "OnPropertyChanged"); }
        }

        private void Init()
        {

            try
            {
                // For temporary accounts Init changes nothing, so the view keeps its current
                // visibility.
                if (!AppConfigCurrentUser.IsTempAccount)
                {
                    // A null User, wallet or subscription status throws here, and the catch below
                    // records it.
                    if (User.SubscriptionStatus.Status != SubscriptionStatus.Active &&
                   User.Type != UserType.User && User.ProfileConfStatus == ProfileConfStatus.Confirmed && User.Wallet.TotalCoins <= 70)
                    {
                        coinsRemainingLabel.Text = User.Wallet.TotalCoins.ToString();
                        // The bar fills as coins are spent: 30 coins gives (100 - 30) / 100 = 0.7,
                        // and 70 coins gives 0.3.
                        fillProfileProgressBar.Progress = (100 - User.Wallet.TotalCoins) / (float)100;
                        IsVisible = true;
                    }
                    else { IsVisible = false; }
                }
            }
            catch (Exception ex) { TrackServices.TrackException(ex, "CoinCountDownView", "Init"); }


        }
        private async void Pay_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    // CoinPackOfferPage

                    await Application.Current.MainPage.Navigation.PushAsync(new CoinPackOfferPage());
                    // The flag is cleared only 100 ms after the push completes, so taps in that
                    // window are ignored.
                    await Task.Delay(100);
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Clearing the flag on failure lets a later tap try again.
                IsBusy = false;
                TrackServices.TrackException(ex, "CoinCountDownView", "Pay_Tapped");
            }
        }
    }
}
