/*
 * Lets the user choose which saved address is current, or replace the home address with the
 * device's present location. Both constructors start InitAddresses without awaiting it.
 * InitAddresses loads the user, keeps the first address of each type in the three private
 * properties, and fills or hides the matching XAML container. Tapping a container maps its StyleId
 * back to an address and sends that address to UserServices as the current one. The
 * current-position button checks GPS first on Android, fetches a location, puts it in place of the
 * home addresses and saves the whole list. Both paths drive the optional loader and call
 * EndSaveAddressAction only when the service reports success.
 */
using Bridario.MobileApp.Client.AppToolKit.DependencyServices;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Address;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeAddressView : ContentView
    {
        #region Public Properties 

        /// <summary>
        /// Two-way bindable property that backs LoaderView. Its default is null, so
        /// SetLoaderRunningValue does nothing unless a loader is passed in.
        /// </summary>
        public static readonly BindableProperty LoaderViewProperty =
                                           BindableProperty.Create("LoaderView", typeof(ScreenLoader),
                                           typeof(ChangeAddressView), null, BindingMode.TwoWay);

        public bool IsBussy { get; set; }

        #endregion

        #region Private Properties 

        /// <summary>
        /// Set by InitAddresses. Both save paths read its Id from here, and ModifyCurrentAddress
        /// edits its Addresses list in place.
        /// </summary>
        Core.AggregateModels.ClientAggregateModels.UserAggregate.User User { get; set; }

        /// <summary>
        /// Each of these is null when the user has no address of that type; InitAddresses then
        /// hides the matching container.
        /// </summary>
        Address HomeAddress { get; set; }
        Address WorkAddress { get; set; }
        Address OtherAddress { get; set; }

        /// <summary>
        /// Caller's callback, run after a successful save and before the loader stops and the
        /// success toast appears.
        /// </summary>
        Action EndSaveAddressAction { get; set; }

        #endregion

        #region Constructors 

        /// <summary>
        /// InitAddresses is async void and is not awaited, so this constructor returns before User
        /// and the three addresses are filled.
        /// </summary>
        public ChangeAddressView(Action endSaveAddressAction)
        {
            InitializeComponent();

            InitAddresses();

            EndSaveAddressAction = endSaveAddressAction;

            BindingContext = new ChangeAddressViewModel();
        }

        /// <summary>
        /// Same as the other constructor, but it also stores the loader used to show progress
        /// during saves.
        /// </summary>
        public ChangeAddressView(ScreenLoader loader, Action endSaveAddressAction)
        {
            InitializeComponent();

            InitAddresses();

            EndSaveAddressAction = endSaveAddressAction;

            LoaderView = loader;

            BindingContext = new ChangeAddressViewModel();
        }

        #endregion

        #region Public Propertie 

        public ScreenLoader LoaderView
        {
            get { return (ScreenLoader)GetValue(LoaderViewProperty); }
            set { SetValue(LoaderViewProperty, value); }
        }

        #endregion

        #region Private Methods

        private async void InitAddresses()
        {
            try
            {
                User = await UserServices.GetUserAsync();

                // A new list is built from User.Addresses, so the lookups below run on a separate
                // list object.
                List<Address> addresses = new List<Address>(User.Addresses);

                // FirstOrDefault keeps only the first match per type. If the user has two Work
                // addresses, only the first one is shown and can be chosen.
                HomeAddress = addresses.FirstOrDefault(a => a.Type == AddressType.Home);
                WorkAddress = addresses.FirstOrDefault(a => a.Type == AddressType.Work);
                OtherAddress = addresses.FirstOrDefault(a => a.Type == AddressType.Other);

                if (HomeAddress != null)
                    homeFullAdderssLabel.Text = HomeAddress.FullAddress;
                else
                    homeContainer.IsVisible = false;

                if (WorkAddress != null)
                    workFullAdderssLabel.Text = WorkAddress.FullAddress;
                else
                    workContainer.IsVisible = false;

                if (OtherAddress != null)
                    otherFullAdderssLabel.Text = OtherAddress.FullAddress;
                else
                    otherContainer.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Any failure while loading shows a generic localized toast and logs the exception
                // under this view and method name.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                              InfoType.Error);

                TrackServices.TrackException(ex, "ChangeAddressView", "InitAddresses");
            }
        }

        private async void Address_Tapped(object sender, EventArgs e)
        {
            try
            {
                SetLoaderRunningValue(true);

                // The cast assumes the gesture's parameter is the tapped Frame, whose StyleId
                // names the container it belongs to.
                TappedEventArgs tappedEvent = (TappedEventArgs)e;

                // For example, StyleId "workContainer" resolves to WorkAddress, whose Id is then
                // sent as the new current address.
                var currentAdd = GetAddressById(((Frame)tappedEvent.Parameter).StyleId);

                if (await UserServices.PutCurrentAddressAsync(new PutCurrentAddressRequest()
                {
                    UserId = User.Id,
                    AddressId = currentAdd.Id
                }))
                {
                    // On success the order is callback, loader off, success toast, then a tracking
                    // event that records the chosen address type.
                    EndSaveAddressAction();

                    SetLoaderRunningValue(false);

                    await
                        ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["Current_address_updated_successfully"],
                                                              InfoType.Sucess);

                    TrackServices.TrackEvent($"User changed the current address by the {currentAdd.Type}",
                        "ChangeAddressView",
                        "Address_Tapped");
                }
                else
                {
                    // A false result from the service is treated as a failed update: the loader
                    // stops and an error toast is shown, with no tracking.
                    SetLoaderRunningValue(false);

                    await
                        ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_updating_current_address"],
                                                              InfoType.Error);
                }
            }
            catch (Exception ex)
            {
                SetLoaderRunningValue(false);

                await
                       ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_updating_current_address"],
                                                             InfoType.Error);

                TrackServices.TrackException(ex, "ChangeAddressView", "Address_Tapped");
            }
        }

        /// <summary>
        /// Maps a container's StyleId to its address. Any id not listed here falls back to
        /// HomeAddress.
        /// </summary>
        private Address GetAddressById(string id)
        {
            switch (id)
            {
                case "homeContainer": return HomeAddress;
                case "workContainer": return WorkAddress;
                case "otherContainer": return OtherAddress;
                default: return HomeAddress;
            }
        }

        private async void SetCurrentPossition_Clicked(object sender, EventArgs @event)
        {
            try
            {
                SetLoaderRunningValue(true);

                // GPS is checked only on Android. If it is off, the GPS settings are opened and
                // the loader stops so the user can tap again; other platforms go straight to the
                // update.
                if (Device.RuntimePlatform == "Android")
                {
                    // ModifyCurrentAddress is not awaited, so it stops the loader and reports its
                    // own errors; this catch block does not see its exceptions.
                    if (DependencyService.Get<IDeviceSettingManager>().IsGpsEnable())
                        ModifyCurrentAddress();
                    else
                    {
                        DependencyService.Get<IDeviceSettingManager>().OpenGPS();

                        SetLoaderRunningValue(false);
                    }
                }
                else
                    ModifyCurrentAddress();
            }
            catch (Exception ex)
            {
                SetLoaderRunningValue(false);

                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                               InfoType.Error);

                TrackServices.TrackException(ex, "ChangeAddressView", "SetCurrentPossition_Clicked");
            }
        }

        private async void ModifyCurrentAddress()
        {
            try
            {
                // A null result means no location address could be obtained, which leads to its
                // own error toast below.
                Address add = await GlobalServices.GetCurrentAddressAsnyc();

                if (add != null)
                {
                    // Every Home-typed address is removed and the fetched address is appended. For
                    // example, [Home A, Work B] becomes [Work B, fetched].
                    User.Addresses.RemoveAll(a => a.Type == AddressType.Home);
                    User.Addresses.Add(add);

                    // The request carries every remaining address, not only the new one, each
                    // copied through GetPutAddressItem.
                    List<PutAddressItemRequest> putAddresses = new List<PutAddressItemRequest>();

                    foreach (var address in User.Addresses)
                    {
                        putAddresses.Add(GetPutAddressItem(address));
                    }

                    if (await UserServices.PutUserAddressesAsync(new PutAddressesRequest()
                    {
                        UserId = User.Id,
                        Addresses = putAddresses
                    }))
                    {
                        // User.Addresses has already been changed by this point, even if the put
                        // fails.
                        EndSaveAddressAction();

                        SetLoaderRunningValue(false);

                        await
                            ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["Current_address_updated_successfully"],
                                                                  InfoType.Sucess);
                    }
                    else
                    {
                        SetLoaderRunningValue(false);

                        await
                            ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_updating_current_address"],
                                                                    InfoType.Error);
                    }
                }
                else
                {
                    SetLoaderRunningValue(false);

                    await
                           ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_getting_current_address"],
                                                                 InfoType.Error);
                }
            }
            catch (Exception ex)
            {
                SetLoaderRunningValue(false);

                await
                       ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                             InfoType.Error);

                TrackServices.TrackException(ex, "ChangeAddressView", "ModifyCurrentAddress");
            }
        }

        /// <summary>
        /// Copies an Address into the request DTO field by field, keeping its Id, type and status.
        /// </summary>
        private PutAddressItemRequest GetPutAddressItem(Address add)
        {
            return new PutAddressItemRequest()
            {
                City = add.City,
                Country = add.Country,
                FullAddress = add.FullAddress,
                Id = add.Id,
                Latitude = add.Latitude,
                Longitude = add.Longitude,
                State = add.State,
                Status = add.Status,
                Type = add.Type
            };
        }

        /// <summary>
        /// Does nothing when no loader was supplied, so views built with the one-argument
        /// constructor save without a spinner.
        /// </summary>
        private void SetLoaderRunningValue(bool v)
        {
            if (LoaderView != null)
                LoaderView.IsRunning = v;
        }

        #endregion
    }
}
