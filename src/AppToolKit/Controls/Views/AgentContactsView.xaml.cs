/*
 * Shows a sales agent's contacts: a bindable property receives the contact sequence, and each time
 * it changes the OnPropertyChanged override copies it into a list for the repeater declared in
 * XAML. Errors go to the tracking service instead of being thrown.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.SalesAgentDTOs;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgentContactsView : Xamarin.Forms.ContentView
    {
        public AgentContactsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One-way binding with a null default, so the view reads from its source but never writes
        /// back.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty AgentContactsListProperty =
          Xamarin.Forms.BindableProperty.Create
          (
              "AgentContactsList",
              typeof(IEnumerable<GetSalesAgentContactResponse>),
              typeof(AgentContactsView),
              null,
              defaultBindingMode: Xamarin.Forms.BindingMode.OneWay
            );
        public IEnumerable<GetSalesAgentContactResponse> AgentContactsList
        {
            get { return (IEnumerable<GetSalesAgentContactResponse>)GetValue(AgentContactsListProperty); }
            set { SetValue(AgentContactsListProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            try
            {
                // Runs on every property change; only this property's name refreshes the repeater.
                if (propertyName == AgentContactsListProperty.PropertyName)
                {
                    // ToList materializes the sequence once; a null value throws here and is
                    // caught below.
                    repeaterView.ItemsSource = AgentContactsList.ToList();
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the repeater keeps its previous items.
                Bridario.MobileApp.Client.AppToolKit.Services.AppServices.TrackServices.TrackException(ex, nameof(Bridario.MobileApp.Client.AppToolKit.Controls.Views.AgentContactsView), nameof(OnPropertyChanged));
            }
        }
    }
}
