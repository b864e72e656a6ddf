/*
 * A Xamarin.Forms card that shows one provider, filled from either a search result or a
 * favourite-provider record, and passes taps on to bound commands. Every bindable property change
 * goes through OnPropertyChanged, which picks the SetProviderItem overload that fills the shared
 * labels and images, copies Command and CommandParameter onto the inner providerItem element, or
 * shows the favourite icon. Tapping the card runs Command with whichever data object is set, and
 * tapping the icon runs the removal command. Most handlers report exceptions through TrackServices
 * instead of rethrowing them.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Assets.Languages;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.ProviderItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleProviderItem : Frame
    {
        /// <summary>
        /// The tap handler runs this command with the provider data object, not with
        /// CommandParameter. It is also copied onto the inner providerItem element.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(Command),
            declaringType: typeof(SimpleProviderItem),
            defaultValue: default(Command),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Only copied onto the inner providerItem element when it changes. The card's own tap
        /// handler ignores it.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            propertyName: "CommandParameter",
            returnType: typeof(string),
            declaringType: typeof(SimpleProviderItem),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Whether this is null decides whether the favourite icon is visible.
        /// </summary>
        public static readonly BindableProperty RemoveFavouriteProviderCommandProperty = BindableProperty.Create(
            propertyName: "RemoveFavouriteProviderCommand",
            returnType: typeof(Command),
            declaringType: typeof(SimpleProviderItem),
            defaultValue: default(Command),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// This and FavouriteProviderItem are two different sources for the same controls.
        /// Whichever one was set last decides what is shown.
        /// </summary>
        public static readonly BindableProperty ProviderItemProperty = BindableProperty.Create(
            propertyName: "ProviderItem",
            returnType: typeof(ProviderItemResponse),
            declaringType: typeof(SimpleProviderItem),
            defaultValue: default(ProviderItemResponse),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty FavouriteProviderItemProperty = BindableProperty.Create(
            propertyName: "FavouriteProviderItem",
            returnType: typeof(GetFavouriteProvidersByUserIdResponse),
            declaringType: typeof(SimpleProviderItem),
            defaultValue: default(GetFavouriteProvidersByUserIdResponse),
            defaultBindingMode: BindingMode.TwoWay);


        /// <summary>
        /// InitTexts must run after InitializeComponent, because the named controls it writes to
        /// only exist once the XAML is loaded.
        /// </summary>
        public SimpleProviderItem()
        {
            InitializeComponent();
            InitTexts();
        }

        /// <summary>
        /// Assigning ProviderItem after setup raises OnPropertyChanged, which fills the controls. A
        /// null argument matches the default value, so no change is raised and the controls stay
        /// empty.
        /// </summary>
        public SimpleProviderItem(ProviderItemResponse providerItem)
        {
            InitializeComponent();
            InitTexts();
            ProviderItem = providerItem;
        }

        public Command Command
        {
            get { return (Command)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public Command RemoveFavouriteProviderCommand
        {
            get { return (Command)GetValue(RemoveFavouriteProviderCommandProperty); }
            set { SetValue(RemoveFavouriteProviderCommandProperty, value); }
        }

        public ProviderItemResponse ProviderItem
        {
            get { return (ProviderItemResponse)GetValue(ProviderItemProperty); }
            set { SetValue(ProviderItemProperty, value); }
        }

        public GetFavouriteProvidersByUserIdResponse FavouriteProviderItem
        {
            get { return (GetFavouriteProvidersByUserIdResponse)GetValue(FavouriteProviderItemProperty); }
            set { SetValue(FavouriteProviderItemProperty, value); }
        }

        /// <summary>
        /// The base call comes first so that bindings and PropertyChanged subscribers are still
        /// notified. Properties inherited from Frame match none of the branches and pass through
        /// unchanged.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);
                // Overload resolution on the property's static type picks the matching
                // SetProviderItem. Setting the property back to null makes that method throw, and
                // the exception is logged there while the old display stays.
                if (propertyName == ProviderItemProperty.PropertyName)
                {
                    SetProviderItem(ProviderItem);
                }
                else if (propertyName == FavouriteProviderItemProperty.PropertyName)
                {
                    SetProviderItem(FavouriteProviderItem);
                }
                else if (propertyName == CommandProperty.PropertyName)
                {
                    providerItem.Command = Command;
                }
                else if (propertyName == CommandParameterProperty.PropertyName)
                {
                    providerItem.CommandParameter = CommandParameter;
                }
                else if (propertyName == RemoveFavouriteProviderCommandProperty.PropertyName)
                {
                    // The icon is only visible while a removal command is bound, so a
                    // search-result card without one shows no favourite control.
                    favouriteProviderIcon.IsVisible = (RemoveFavouriteProviderCommand != null);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "SimpleProviderItem", "OnPropertyChanged");
            }
        }

        /// <summary>
        /// ProviderItem takes priority when both data objects are set. If Command is null, or
        /// neither object is set, the tap does nothing.
        /// </summary>
        private void providerItem_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Command != null && ProviderItem != null)
                {
                    Command.Execute(ProviderItem);
                }
                else if (Command != null && FavouriteProviderItem != null)
                {
                    Command.Execute(FavouriteProviderItem);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "SimpleProviderItem", "providerItem_Tapped");
            }
        }

        /// <summary>
        /// The name goes through FilterCurseWords before display. TotalNotes and DistancePerKM are
        /// shown with the default ToString formatting, so no unit rounding is applied here.
        /// </summary>
        private void SetProviderItem(ProviderItemResponse providerItem)
        {
            try
            {
                providerNameLabel.Text = GlobalServices.FilterCurseWords(providerItem.Name);
                providerImage.Source = providerItem.PictureURI;
                providerRateStars.Value = providerItem.Rate;
                providerNotesLabel.Text = providerItem.TotalNotes.ToString();
                verifiedIdentityContainer.IsVisible = providerItem.IsIdentityVerified;
                certifImage.IsVisible = providerItem.IsCertified;
                distanceLabel.Text = providerItem.DistancePerKM.ToString();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "SimpleProviderItem", "SetProviderItem");
            }
        }

        /// <summary>
        /// Favourite records carry no distance, so the distance container is hidden. TotalRates
        /// fills the same notes label that TotalNotes uses for search results.
        /// </summary>
        private void SetProviderItem(GetFavouriteProvidersByUserIdResponse favouriteProviderItem)
        {
            try
            {
                providerNameLabel.Text = GlobalServices.FilterCurseWords(favouriteProviderItem.ProviderName);
                providerImage.Source = favouriteProviderItem.ProviderProfilePicture;
                providerRateStars.Value = favouriteProviderItem.Rate;
                providerNotesLabel.Text = favouriteProviderItem.TotalRates.ToString();
                verifiedIdentityContainer.IsVisible = favouriteProviderItem.IsIdentityVerified;
                certifImage.IsVisible = favouriteProviderItem.IsCertified;
                distanceContaienr.IsVisible = false;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "SimpleProviderItem", "SetProviderItem");
            }
        }

        /// <summary>
        /// Fills the fixed captions from the Lang resources, so they follow the app's language and
        /// do not depend on any bound data.
        /// </summary>
        private void InitTexts()
        {
            try
            {
                verifiedIdentityLabel.Text = Lang.Verified_identity;
                notesLabel.Text = Lang.Notes;
                kmLabel.Text = Lang.KM;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "SimpleProviderItem", "InitTexts");
            }
        }

        /// <summary>
        /// Passes FavouriteProviderItem, which is null when the card was filled from ProviderItem.
        /// Unlike the other handlers, this one has no exception tracking.
        /// </summary>
        private void Favourite_Tapped(object sender, EventArgs e)
        {
            if(RemoveFavouriteProviderCommand != null)
            {
                RemoveFavouriteProviderCommand.Execute(FavouriteProviderItem);
            }
        }
    }
}
