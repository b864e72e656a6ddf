/*
 * Shows one subscription offer as a card that can be selected. Setting SubsOffer or OriginalPrice
 * re-runs InitOffer, which fills the labels and decides whether to show a struck-through
 * comparison price. Setting IsEnable re-runs UpdateState, which paints the border. A tap sets
 * IsEnable to true and then runs Command with the card. The card itself only ever sets IsEnable to
 * true, so clearing it has to come from outside.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Frames
{
    /// <summary>
    /// Subscription offer card of the offers carousel. A tap checks it (IsEnable, two-way, so the
    /// offer's own IsEnable follows) and runs Command with the card itself. OriginalPrice is the
    /// cheapest offer: its monthly price over this offer's period is shown struck through when it
    /// is higher than this offer's total.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubsCheckBox : ContentView
    {
        #region Properties

        /// <summary>
        /// Both SubsOffer and OriginalPrice call InitOffer, so they can be bound in either order.
        /// The comparison price is recomputed whichever one arrives last.
        /// </summary>
        public static readonly BindableProperty SubsOfferProperty =
            BindableProperty.Create(nameof(SubsOffer), typeof(GetSubscriptionOfferItem), typeof(SubsCheckBox), null,
                propertyChanged: (b, o, n) => ((SubsCheckBox)b).InitOffer());

        /// <summary>
        /// TwoWay lets the tap's IsEnable = true reach a bound source.
        /// </summary>
        public static readonly BindableProperty IsEnableProperty =
            BindableProperty.Create(nameof(IsEnable), typeof(bool), typeof(SubsCheckBox), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SubsCheckBox)b).UpdateState());

        public static readonly BindableProperty OriginalPriceProperty =
            BindableProperty.Create(nameof(OriginalPrice), typeof(GetSubscriptionOfferItem), typeof(SubsCheckBox), null,
                propertyChanged: (b, o, n) => ((SubsCheckBox)b).InitOffer());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(Command), typeof(SubsCheckBox), null);

        #endregion

        #region Constructor

        public SubsCheckBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Public

        public GetSubscriptionOfferItem SubsOffer
        {
            get => (GetSubscriptionOfferItem)GetValue(SubsOfferProperty);
            set => SetValue(SubsOfferProperty, value);
        }

        public bool IsEnable
        {
            get => (bool)GetValue(IsEnableProperty);
            set => SetValue(IsEnableProperty, value);
        }

        public GetSubscriptionOfferItem OriginalPrice
        {
            get => (GetSubscriptionOfferItem)GetValue(OriginalPriceProperty);
            set => SetValue(OriginalPriceProperty, value);
        }

        public Command Command
        {
            get => (Command)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        #endregion

        #region Private Function

        private void InitOffer()
        {
            try
            {
                if (SubsOffer == null)
                    return;

                // Until SubsOffer is set, InitOffer returns early and the labels keep their XAML
                // values.
                periodLabel.Text = SubsOffer.PackPeriodPerMonth.ToString();

                // A language name containing "tn" picks the Arabic pack name and "fr" the French
                // one. A null language becomes empty and falls through to PackName. No fallback is
                // made here when the chosen translation is null.
                var lang = LanguageServices.Instance.CurrentThreadLangage?.Name ?? string.Empty;
                if (lang.Contains("tn"))
                    packNameLabel.Text = SubsOffer.PackName_AR;
                else if (lang.Contains("fr"))
                    packNameLabel.Text = SubsOffer.PackName_FR;
                else
                    packNameLabel.Text = SubsOffer.PackName;

                // "0.##" keeps at most two decimals and drops trailing zeros: 12.5 prints as "12.5
                // DT" and 30 as "30 DT".
                pricePerMonthLabel.Text = $"{SubsOffer.PriceDTPerMonth:0.##} DT";
                totalPriceLabel.Text = $"{SubsOffer.TotalPrice:0.##} DT";

                // Example: OriginalPrice at 10 per month and this offer at 6 months for 50 in
                // total gives original = 60. Since 60 > 50, "60 DT" is shown. With OriginalPrice
                // null, original is 0 and the label is empty. An equal total also leaves it empty.
                var original = OriginalPrice != null ? OriginalPrice.PriceDTPerMonth * SubsOffer.PackPeriodPerMonth : 0;
                originalPriceLabel.Text = original > SubsOffer.TotalPrice ? $"{original:0.##} DT" : string.Empty;
            }
            catch (Exception ex)
            {
                // Errors are tracked and swallowed, so the labels may be left partly filled.
                TrackServices.TrackException(ex, nameof(SubsCheckBox), nameof(InitOffer));
            }
        }

        private void UpdateState()
        {
            // PrimaryColor is bound as a dynamic resource, so a theme change repaints a selected
            // border.
            if (IsEnable)
                offerFrame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryColor");
            else
                offerFrame.BorderColor = Color.Transparent;
        }

        private void Offer_Tapped(object sender, EventArgs e)
        {
            // IsEnable is set before Command runs, so the border is already updated and a TwoWay
            // source already holds true when the command sees the card.
            IsEnable = true;

            if (Command != null && Command.CanExecute(this))
                Command.Execute(this);
        }

        #endregion
    }
}
