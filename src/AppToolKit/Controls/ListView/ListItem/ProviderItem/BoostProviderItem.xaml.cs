/*
 * A Xamarin.Forms frame that shows one boosted provider's card in a list: picture, badge, name,
 * message, view, comment and call counts, distance and rate. Callers set the ProviderItem bindable
 * property, and OnPropertyChanged copies its values into the named XAML elements through
 * SetProviderItem. A tap runs the bound Command with the whole ProviderItem as its argument.
 * Exceptions raised while filling the card are logged through TrackServices instead of being
 * thrown.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.ProviderItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoostProviderItem : Xamarin.Forms.Frame
    {
        /// <summary>
        /// Bindable so a list template can bind the action to run when the card is tapped.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
           propertyName: nameof(Command),
           returnType: typeof(Command),
           declaringType: typeof(BoostProviderItem),
           defaultValue: default(Command));

        public Command Command
        {
            get { return (Command)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        // Command parameter
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            propertyName: nameof(CommandParameter),
            returnType: typeof(string),
            declaringType: typeof(BoostProviderItem),
            defaultValue: default(string));

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        // Provider item
        public static readonly BindableProperty ProviderItemProperty = BindableProperty.Create(
            propertyName: nameof(ProviderItem),
            returnType: typeof(BoostProviderItemResponse),
            declaringType: typeof(SimpleProviderItem),
            defaultValue: default(BoostProviderItemResponse));

        public BoostProviderItemResponse ProviderItem
        {
            get { return (BoostProviderItemResponse)GetValue(ProviderItemProperty); }
            set { SetValue(ProviderItemProperty, value); }
        }

        public BoostProviderItem()
        {
            InitializeComponent();
            var vm = new BoostProviderItemViewModel();
            BindingContext = vm;
        }       

        /// <summary>
        /// OnPropertyChanged fires for every property change on the frame, so only a ProviderItem
        /// change refreshes the card. The base call runs first so the new value is already stored
        /// when it is read.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                if (propertyName == ProviderItemProperty.PropertyName)
                {
                    SetProviderItem(ProviderItem);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "BoostProviderItem", "OnPropertyChanged");
            }
        }

        /// <summary>
        /// Each view is assigned in order inside one try. If one step throws, for example on a null
        /// providerItem, the views assigned before it keep their new values and the rest keep their
        /// old ones.
        /// </summary>
        private void SetProviderItem(BoostProviderItemResponse providerItem)
        {
            try
            {
                providerImage.Source = providerItem.PictureURI;
               badge.BackgroundColor = Xamarin.Forms.Color.FromHex(providerItem.BadgeColor);
                badgeLabel.Text = providerItem.Badge;
                providerNameLabel.Text = providerItem.Name;
                totalMessageLabel.Text = providerItem.TotalMessages.ToString();
                totalViewsLabel.Text = providerItem.TotalVisitProfile.ToString();
                totalNotesLabel.Text = providerItem.TotalComments.ToString();
                totalCallsLabel.Text = providerItem.TotalCalls.ToString();
                distanceLabel.Text = providerItem.DistancePerKM.ToString();
                finalRateLabel.Text = providerItem.Rate.ToString();

                // A missing or blank badge icon hides the certification image instead of leaving
                // an empty source.
                if (!String.IsNullOrWhiteSpace(ProviderItem.BadgeIconURI))
                {
                    certifImage.Source = ProviderItem.BadgeIconURI;
                }
                else
                {
                    certifImage.IsVisible = false;
                }

            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "BoostProviderItem", "SetProviderItem");
            }
        }

        /// <summary>
        /// Nothing happens while either the Command or the ProviderItem is null.
        /// </summary>
        void providerItem_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Command != null && ProviderItem != null)
            {
                Command.Execute(ProviderItem);
            }
        }
    }
}
