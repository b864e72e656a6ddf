/*
 * Shows one sales agent's contact as a list item. When the bound contact changes, it sets the
 * picture and picks the name by the current thread language. Its call button dials the agent's
 * phone number. Exceptions from both paths are sent to TrackServices instead of being thrown.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.SalesAgentDTOs;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.SalesAgentContactItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesAgentContactItem : ContentView
    {
        public SalesAgentContactItem()
        {
            InitializeComponent();
        }
        /// <summary>
        /// One-way bindable property. Setting it raises OnPropertyChanged with the name
        /// "AgentContact", which refreshes the picture and name labels.
        /// </summary>
        public static readonly BindableProperty AgentContactProperty =
            BindableProperty.Create(nameof(AgentContact), typeof(GetSalesAgentContactResponse),typeof(SalesAgentContactItem), default(GetSalesAgentContactResponse), BindingMode.OneWay);
        public GetSalesAgentContactResponse AgentContact
        {
            get => (GetSalesAgentContactResponse)GetValue(AgentContactProperty);
            set => SetValue(AgentContactProperty, value);
        }
        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);
                // Only AgentContact changes update the view. A null contact throws when its fields
                // are read, and the catch below logs that.
                if(propertyName == AgentContactProperty.PropertyName)
                {
                    profilImage.Source = AgentContact.AgentPicture;
                    // Matches substrings of the culture name in order, so a name containing both
                    // "tn" and "fr" gets the Arabic title.
                    if (LanguageServices.Instance.CurrentThreadLangage.Name.Contains("tn"))
                        nameLabel.Text = AgentContact.AgentTitle_AR;
                    else if (LanguageServices.Instance.CurrentThreadLangage.Name.Contains("fr"))
                        nameLabel.Text = AgentContact.AgentTitle_FR;
                    else
                        nameLabel.Text = AgentContact.AgentTitle;
                }
            }
            catch(Exception ex)
            {
                TrackServices.TrackException(ex,nameof(SalesAgentContactItem),nameof(OnPropertyChanged));
            }
               
        }
        /// <summary>
        /// An async void handler cannot pass exceptions to its caller, so they are logged here. It
        /// reads AgentContact at click time.
        /// </summary>
        private async void CallButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await ProviderServices.CallAsync(AgentContact.AgentPhoneNumber);
            }
            catch(Exception ex)
            {
                TrackServices.TrackException(ex, nameof(SalesAgentContactItem), nameof(CallButton_Clicked));
            }
        }
    }
}
