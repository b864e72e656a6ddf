/*
 * A view that shows the user's coin balance and subscription state, and turns its button into a
 * way to run a caller-supplied action. Three bindable properties hold the wallet, the subscription
 * status and the command. Setting a property reaches OnPropertyChanged, which writes the new
 * values into named controls from the XAML, and any exception there is reported through
 * TrackServices.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SubscriptionStatusType = Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO.SubscriptionStatus;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SubscriptionState : ContentView
    {
        /// <summary>
        /// Holds the wallet; setting it updates the coin label.
        /// </summary>
        public static readonly BindableProperty WalletProperty =
            BindableProperty.Create("Wallet", typeof(GetWalletByUserResponse), typeof(SubscriptionState));

        public static readonly BindableProperty SubscriptionStatusProperty = BindableProperty.Create("SubscriptionStatus", typeof(GetUserSubscriptionStatus), typeof(SubscriptionState));

        /// <summary>
        /// The action run by the subscription button; it stays unset until a caller binds one.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(Command), typeof(SubscriptionState));
        public GetWalletByUserResponse Wallet
        {
            get { return (GetWalletByUserResponse)(GetValue(WalletProperty)); }
            set { SetValue(WalletProperty, value); }
        }

        public GetUserSubscriptionStatus SubscriptionStatus
        {
            get { return (GetUserSubscriptionStatus)(GetValue(SubscriptionStatusProperty)); }
            set { SetValue(SubscriptionStatusProperty, value); }
        }

        public Command Command
        {
            get { return (Command)(GetValue(CommandProperty)); }
            set { SetValue(CommandProperty, value); }
        }

        public SubscriptionState()
		{
			InitializeComponent ();

        }

        /// <summary>
        /// Each branch reads the property that was just set, so the controls update only when that
        /// property changes.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                if (propertyName == WalletProperty.PropertyName)
                {
                    // A null wallet throws here, and the catch block below reports it.
                    walletCreditLabel.Text = Wallet.TotalCoins.ToString();
                }
                else if (propertyName == SubscriptionStatusProperty.PropertyName)
                {
                    // Trial and Active are the only statuses handled; any other status leaves the
                    // controls as they are. Nothing is shown again later, so a control hidden here
                    // stays hidden if the status changes.
                    if (SubscriptionStatus.Status == SubscriptionStatusType.Trial)
                    {
                        experationLabel.IsVisible = false;
                    }
                    else if (SubscriptionStatus.Status == SubscriptionStatusType.Active)
                    {
                        walletFrame.IsVisible = false;
                        // The format gives a two-digit day, the full month name and a four-digit
                        // year, in the current culture.
                        expirationDate.Text = SubscriptionStatus.ExpirationDay.ToString("dd MMMM yyyy");

                        // Button text comes from the localized resource table.
                        subsButton.Text = LanguageServices.Instance.Resources["Pro_subs"];
                        subsButton.BackgroundColor = Colors.ActiveColor;
                        subsButton.TextColor = Color.White;
                    }
                }

                base.OnPropertyChanged(propertyName);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "SubscriptionState", "OnPropertyChanged");
            }
        }

        private void SubsButton_Clicked(object sender, EventArgs e)
        {
            if (Command != null)
            {
                // The command gets a null parameter, so any parameter it needs must be bound into
                // it.
                Command.Execute(null);
            }
        }
    }
}
