/*
 * Shows a user's recent calls as a bindable list and opens a short user summary when an entry is
 * tapped. Setting RecentCalls makes OnPropertyChanged rebind the XAML `stack` layout with one row
 * per called user. A tap reads the user id from the tapped row's gesture recognizer, fetches that
 * user and shows the result in the sheet supplied through BottomSheet. Exceptions in both paths
 * are logged through TrackServices instead of being thrown.
 */
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.Shared.Extensions;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.RecentlyCalledItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentlyCalledItem : ContentView
    {
        public RecentlyCalledItem()
        {
            // Must run before anything touches stack, because the XAML loader creates that named
            // element here.
            InitializeComponent();

            if (RecentCalls != null && RecentCalls.Count > 0)
            {
                // Binds the collection as given; repeated users are removed only in
                // OnPropertyChanged.
                BindableLayout.SetItemsSource(stack, RecentCalls);
            }
        }

        /// <summary>
        /// Gets or sets the Recent Calls for the user property
        /// </summary>
        public ObservableCollection<GetCalledByCallsResponse> RecentCalls
        {
            get { return (ObservableCollection<GetCalledByCallsResponse>)GetValue(RecentCallsProperty); }
            set { SetValue(RecentCallsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the RecentCallsProperty
        /// </summary>
        public static readonly BindableProperty RecentCallsProperty =
               BindableProperty.Create(propertyName: "RecentCalls", returnType: typeof(ObservableCollection<GetCalledByCallsResponse>), declaringType: typeof(RecentlyCalledItem), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Gets or sets the BottomSheet Viewer for the user property
        /// </summary>
        public BottomSheet BottomSheet
        {
            get { return (BottomSheet)GetValue(BottomSheetProperty); }
            set { SetValue(BottomSheetProperty, value); }
        }

        ///Gets or sets the BottomSheetProperty
        public static readonly BindableProperty BottomSheetProperty =
               BindableProperty.Create(propertyName: "BottomSheet", returnType: typeof(BottomSheet), declaringType: typeof(RecentlyCalledItem), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Runs for every property change on this view, including base ContentView properties, so
        /// the name check below filters them out.
        /// </summary>
        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            try
            {
                if (propertyName == RecentCallsProperty.PropertyName)
                {
                    // A null or empty collection leaves the previously bound ItemsSource in place.
                    // Example: calls to users A, B, A give two rows, one for A and one for B,
                    // keyed by CalledWhoUserId.
                    if (RecentCalls != null && RecentCalls.Count > 0)
                    {
                        // Remove duplicates
                        BindableLayout.SetItemsSource(stack, RecentCalls.DistinctBy(r => r.CalledWhoUserId));
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs with class and method name and swallows the error, so a bad binding does
                // not crash the page.
                Services.AppServices.TrackServices.TrackException(ex, nameof(RecentlyCalledItem), nameof(OnPropertyChanged));
            }
        }

        //========================= Event Handlers =========================//

        #region Event Handlers 
        async void Item_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Without a BottomSheet bound, a tap does nothing and no user lookup is made.
                if (BottomSheet != null)
                {
                    // Relies on the row template: sender must be a StackLayout whose first gesture
                    // recognizer is a TapGestureRecognizer holding a Guid CommandParameter; any
                    // other shape throws, and the catch below logs it.
                    var recentCall = await ClientApp.Services.ClientServices._UserServices.UserServices.GetAbbreviatedUserByIdAsync((Guid)((TapGestureRecognizer)((StackLayout)sender).GestureRecognizers[0]).CommandParameter);

                    if (recentCall != null)
                    {
                        // Opens at Dimensions.BOTTOM_SHEET_SIZE_EXTRA_SMALL, which is 0.5.
                        BottomSheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_EXTRA_SMALL, new AbbreviatedUserView(recentCall, true), true);
                    }
                }
            }
            catch (Exception ex)
            {
                Services.AppServices.TrackServices.TrackException(ex, nameof(RecentlyCalledItem), nameof(Item_Tapped));
            }
        }
        #endregion
    }
}
