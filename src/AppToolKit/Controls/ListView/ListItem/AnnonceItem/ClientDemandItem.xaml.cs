/*
 * Fills a client demand card and decides which action controls it shows. OnPropertyChanged
 * dispatches by property. ClientDemand triggers InitDemand, which fills labels, pictures and the
 * status tag, moves the switch silently and recomputes the buttons. HideStatusTag shows or hides
 * the tag. IsMyDemand, IsContactBtnsEnabled and UnlockCommand recompute the buttons through
 * InitButtons. The visibility switch runs IsEnableCommand only when the user flips it, because
 * Toggled wraps code-driven moves in isSilentToggle. The chat and call buttons pass the demand's
 * contact data to ProviderServices.
 */
using System;
using System.Linq;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.AnnonceItem
{
    /// <summary>
    /// Card of a client demand. The owner (IsMyDemand) gets a visibility switch whose flips run
    /// IsEnableCommand with the item; a provider sees either the contact buttons
    /// (IsContactBtnsEnabled) or an unlock button that runs UnlockCommand with the item, which
    /// calls UnlockDemand() once the demand is paid for.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientDemandItem : ContentView
    {
        #region Properties

        /// <summary>
        /// This has no propertyChanged callback; changes reach InitDemand through the
        /// OnPropertyChanged override.
        /// </summary>
        public static readonly BindableProperty ClientDemandProperty =
            BindableProperty.Create(nameof(ClientDemand), typeof(GetClientDemandDetailedResponse), typeof(ClientDemandItem), null);

        /// <summary>
        /// It defaults to false, so a provider sees the unlock button until this is set or
        /// UnlockDemand runs, provided UnlockCommand is set.
        /// </summary>
        public static readonly BindableProperty IsContactBtnsEnabledProperty =
            BindableProperty.Create(nameof(IsContactBtnsEnabled), typeof(bool), typeof(ClientDemandItem), false);

        public static readonly BindableProperty UnlockCommandProperty =
            BindableProperty.Create(nameof(UnlockCommand), typeof(Command), typeof(ClientDemandItem), null);

        public static readonly BindableProperty IsEnableCommandProperty =
            BindableProperty.Create(nameof(IsEnableCommand), typeof(Command), typeof(ClientDemandItem), null);

        public static readonly BindableProperty HideStatusTagProperty =
            BindableProperty.Create(nameof(HideStatusTag), typeof(bool), typeof(ClientDemandItem), false);

        public static readonly BindableProperty IsMyDemandProperty =
            BindableProperty.Create(nameof(IsMyDemand), typeof(bool), typeof(ClientDemandItem), false);

        // Set while the switch is moved from code, so that move does not run IsEnableCommand.
        private bool isSilentToggle;

        #endregion

        #region Constructor

        public ClientDemandItem()
        {
            InitializeComponent();

            // The texts are read once, at construction, so a later language change does not
            // relabel an existing item.
            unlockButton.Text = LanguageServices.Instance.Resources["Contact_Me"];
            chatButton.Text = LanguageServices.Instance.Resources["Chat"];
            callButton.Text = LanguageServices.Instance.Resources["Calls"];
        }

        #endregion

        #region Public

        public GetClientDemandDetailedResponse ClientDemand
        {
            get => (GetClientDemandDetailedResponse)GetValue(ClientDemandProperty);
            set => SetValue(ClientDemandProperty, value);
        }

        public bool IsContactBtnsEnabled
        {
            get => (bool)GetValue(IsContactBtnsEnabledProperty);
            set => SetValue(IsContactBtnsEnabledProperty, value);
        }

        public Command UnlockCommand
        {
            get => (Command)GetValue(UnlockCommandProperty);
            set => SetValue(UnlockCommandProperty, value);
        }

        public Command IsEnableCommand
        {
            get => (Command)GetValue(IsEnableCommandProperty);
            set => SetValue(IsEnableCommandProperty, value);
        }

        public bool HideStatusTag
        {
            get => (bool)GetValue(HideStatusTagProperty);
            set => SetValue(HideStatusTagProperty, value);
        }

        public bool IsMyDemand
        {
            get => (bool)GetValue(IsMyDemandProperty);
            set => SetValue(IsMyDemandProperty, value);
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
            // Setting IsToggled raises the switch's Toggled event while the flag is still true, so
            // VisibilitySwitch_Toggled skips the command. Setting the value it already has raises
            // no event.
            isSilentToggle = true;
            visibilitySwitch.IsToggled = value;
            isSilentToggle = false;
        }

        /// <summary>
        /// Shows the contact buttons in place of the unlock button.
        /// </summary>
        public void UnlockDemand()
        {
            // This goes through OnPropertyChanged into InitButtons. That hides the unlock button
            // and shows the contact buttons, unless the item is IsMyDemand.
            IsContactBtnsEnabled = true;
        }

        #endregion

        #region Override Function

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                // Any exception thrown by the init methods is tracked and swallowed, leaving the
                // card partly filled.
                base.OnPropertyChanged(propertyName);

                if (propertyName == ClientDemandProperty.PropertyName)
                {
                    InitDemand();
                }
                else if (propertyName == HideStatusTagProperty.PropertyName)
                {
                    statusTag.IsVisible = !HideStatusTag;
                }
                else if (propertyName == IsMyDemandProperty.PropertyName
                      || propertyName == IsContactBtnsEnabledProperty.PropertyName
                      || propertyName == UnlockCommandProperty.PropertyName)
                {
                    InitButtons();
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ClientDemandItem), nameof(OnPropertyChanged));
            }
        }

        #endregion

        #region Private Function

        private void InitDemand()
        {
            if (ClientDemand == null)
                return;

            userImage.Source = ClientDemand.UserPicture;
            userNameLabel.Text = ClientDemand.UserName;
            // "d MMM yy" gives the day without a leading zero, the abbreviated month and a
            // two-digit year, in the current culture.
            createdDateLabel.Text = ClientDemand.CreatedDate.ToString("d MMM yy");
            totalViewLabel.Text = ClientDemand.TotalView.ToString();
            descriptionLabel.Text = GlobalServices.FilterCurseWords(ClientDemand.Description);
            addressLabel.Text = ClientDemand.FullAddress;
            statusTag.ClientDemandStatus = ClientDemand.Status;

            // Pictures are sorted by Order. A null or empty list hides the pictures view, and a
            // null list also sets Images to null.
            var pictures = ClientDemand.Pictures?.OrderBy(p => p.Order).ToList();
            picturesView.IsVisible = pictures != null && pictures.Count > 0;
            picturesView.Images = pictures?.Select(p => new Models.ImageItem(p.Order, p.URI)).ToList();

            // The switch is moved silently, so loading a demand never sends IsEnableCommand.
            Toggled(ClientDemand.IsVisible);
            // Buttons are recomputed here as well as on their own properties, so the order in
            // which bindings arrive does not matter.
            InitButtons();
        }

        private void InitButtons()
        {
            // The outcome is one of four: the owner gets only the switch; a provider with contacts
            // enabled gets the contact buttons; a provider without them gets the unlock button,
            // but only when UnlockCommand is set; otherwise no action is shown.
            visibilitySwitch.IsVisible = IsMyDemand;
            contactButtons.IsVisible = !IsMyDemand && IsContactBtnsEnabled;
            unlockButton.IsVisible = !IsMyDemand && !IsContactBtnsEnabled && UnlockCommand != null;
        }

        private void VisibilitySwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // The command receives the item, whose IsEnable already reports the new switch
            // position.
            if (!isSilentToggle && IsEnableCommand != null && IsEnableCommand.CanExecute(this))
                IsEnableCommand.Execute(this);
        }

        /// <summary>
        /// With ClientDemand null, the IsNeedToPay check is skipped and the click goes to
        /// UnlockCommand.
        /// </summary>
        private void UnlockButton_Clicked(object sender, EventArgs e)
        {
            // A demand the server marks as free to view needs no payment flow.
            if (ClientDemand != null && !ClientDemand.IsNeedToPay)
                UnlockDemand();
            else if (UnlockCommand != null && UnlockCommand.CanExecute(this))
                UnlockCommand.Execute(this);
        }

        private async void ChatButton_Clicked(object sender, EventArgs e)
        {
            // This opens a chat with the demand's author using the data already on the card.
            // Nothing happens before ClientDemand is set.
            if (ClientDemand != null)
                await ProviderServices.OpenChatRoomAsync(false, ClientDemand.UserId, ClientDemand.UserName, ClientDemand.UserPicture, ClientDemand.PhoneNumber);
        }

        private async void CallButton_Clicked(object sender, EventArgs e)
        {
            // This calls the demand's PhoneNumber; without a demand the tap does nothing.
            if (ClientDemand != null)
                await ProviderServices.CallAsync(ClientDemand.PhoneNumber);
        }

        #endregion
    }
}
