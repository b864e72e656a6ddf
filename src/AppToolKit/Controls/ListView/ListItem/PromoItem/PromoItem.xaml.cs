using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.PromoItem
{
    /// <summary>
    /// Promo card of the two-per-row promo grids. A tap runs ClickedCommand with the item itself;
    /// with IsModifyVisibilityEnable the owner gets a switch whose flips run IsEnableCommand with
    /// the item (IsEnable then holds the new position).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoItem : ContentView
    {
        #region Properties

        public static readonly BindableProperty PromoProperty =
            BindableProperty.Create(nameof(Promo), typeof(GetPromoResponse), typeof(PromoItem), null);

        public static readonly BindableProperty ClickedCommandProperty =
            BindableProperty.Create(nameof(ClickedCommand), typeof(Command), typeof(PromoItem), null);

        public static readonly BindableProperty IsEnableCommandProperty =
            BindableProperty.Create(nameof(IsEnableCommand), typeof(Command), typeof(PromoItem), null);

        public static readonly BindableProperty IsModifyVisibilityEnableProperty =
            BindableProperty.Create(nameof(IsModifyVisibilityEnable), typeof(bool), typeof(PromoItem), false);

        // Set while the switch is moved from code, so that move does not run IsEnableCommand.
        private bool isSilentToggle;

        #endregion

        #region Constructor

        public PromoItem()
        {
            InitializeComponent();
        }

        #endregion

        #region Public

        public GetPromoResponse Promo
        {
            get => (GetPromoResponse)GetValue(PromoProperty);
            set => SetValue(PromoProperty, value);
        }

        public Command ClickedCommand
        {
            get => (Command)GetValue(ClickedCommandProperty);
            set => SetValue(ClickedCommandProperty, value);
        }

        public Command IsEnableCommand
        {
            get => (Command)GetValue(IsEnableCommandProperty);
            set => SetValue(IsEnableCommandProperty, value);
        }

        public bool IsModifyVisibilityEnable
        {
            get => (bool)GetValue(IsModifyVisibilityEnableProperty);
            set => SetValue(IsModifyVisibilityEnableProperty, value);
        }

        /// <summary>
        /// Position of the visibility switch.
        /// </summary>
        public bool IsEnable => visibilitySwitch.IsToggled;

        /// <summary>
        /// Puts the visibility switch at value without running IsEnableCommand (used to undo a
        /// flip the server refused).
        /// </summary>
        public void Toggled(bool value)
        {
            isSilentToggle = true;
            visibilitySwitch.IsToggled = value;
            isSilentToggle = false;
        }

        #endregion

        #region Override Function

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                if (propertyName == PromoProperty.PropertyName)
                {
                    InitPromo();
                }
                else if (propertyName == IsModifyVisibilityEnableProperty.PropertyName)
                {
                    visibilitySwitch.IsVisible = IsModifyVisibilityEnable;
                    statusTag.IsVisible = IsModifyVisibilityEnable && Promo != null;
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(PromoItem), nameof(OnPropertyChanged));
            }
        }

        #endregion

        #region Private Function

        private void InitPromo()
        {
            if (Promo == null)
                return;

            coverImage.Source = Promo.CoverPicture;
            nameLabel.Text = Promo.PromoName;
            priceSpan.Text = $"{Promo.Price:0.##} DT";
            // The regular price is struck through next to the promo price; it is left out when the
            // promo price is not lower.
            regularPriceSpan.Text = Promo.RegularPrice > Promo.Price ? $"{Promo.RegularPrice:0.##} DT" : string.Empty;
            addressLabel.Text = Promo.FullAddress;

            // Only the owner (who may change the visibility) sees the moderation status.
            statusTag.PromoStatus = Promo.Status;
            statusTag.IsVisible = IsModifyVisibilityEnable;

            Toggled(Promo.IsVisible);
        }

        private void Promo_Tapped(object sender, EventArgs e)
        {
            if (ClickedCommand != null && ClickedCommand.CanExecute(this))
                ClickedCommand.Execute(this);
        }

        private void VisibilitySwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (!isSilentToggle && IsEnableCommand != null && IsEnableCommand.CanExecute(this))
                IsEnableCommand.Execute(this);
        }

        #endregion
    }
}
