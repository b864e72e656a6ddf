/*
 * Renders a coin pack offer as a toggleable card and reports each toggle to a command. Assigning
 * CoinPackOffer fills the labels and image at once, and IsEnable only restyles the card. A tap
 * flips IsEnable before passing the card to Command, which can read the offer and the new state
 * from it.
 */
using System;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Frames
{
    /// <summary>
    /// Coin pack card of the coin pack grid. A tap checks or unchecks it (IsEnable) and runs
    /// Command with the card itself.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ICointCheckBox : ContentView
    {
        private GetCoinPackOfferResponse coinPackOffer;
        private bool isEnable;

        public ICointCheckBox()
        {
            InitializeComponent();
        }

        public GetCoinPackOfferResponse CoinPackOffer
        {
            get => coinPackOffer;
            set
            {
                coinPackOffer = value;

                // A null offer keeps the previous texts and image.
                if (coinPackOffer != null)
                {
                    totalCoinLabel.Text = coinPackOffer.TotalCoin.ToString();
                    packImage.Source = coinPackOffer.ImageURI;
                    packNameLabel.Text = coinPackOffer.PackName;
                    // The price shows at most two decimals and drops trailing zeros: 12.50 gives
                    // "12.5 DT" and 10 gives "10 DT".
                    priceLabel.Text = $"{coinPackOffer.PackPriceDT:0.##} DT";
                }
            }
        }

        public Command Command { get; set; }

        public bool IsEnable
        {
            get => isEnable;
            set
            {
                isEnable = value;

                if (isEnable)
                    packFrame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryColor");
                else
                    packFrame.BorderColor = Color.Transparent;

                checkImage.IsVisible = isEnable;
            }
        }

        private void Pack_Tapped(object sender, EventArgs e)
        {
            // Flipped before the command runs, so the command sees the new state; nothing here
            // unchecks other cards.
            IsEnable = !IsEnable;

            if (Command != null && Command.CanExecute(this))
                Command.Execute(this);
        }
    }
}
