/*
 * Lets the user view, replace, clear and save three address slots: home, work and other. On
 * construction InitAddresses loads the user's addresses and fills any slot with no address by a
 * placeholder whose FullAddress is the localized "address_not_defined" text. The open-sheet and
 * reset commands receive the tapped Frame and pass the new address to SetAddressById, which picks
 * the slot from the Frame's StyleId. ValidateCommand tells real addresses from placeholders by
 * comparing FullAddress with that same text. It requires a home address and sends the set slots in
 * one request through UserServices.PutUserAddressesAsync.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Address;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.ProfileMenuViewModels
{
    public class ManageAddressesViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Each slot holds a loaded or chosen Address or a placeholder from GetEmptyAddress, and is
        /// null only until InitAddresses finishes or if it fails.
        /// </summary>
        private Address homeAddress;
        private Address workAddress;
        private Address otherAddress;
        private Xamarin.Forms.Command openBottomSheetCommand;
        private Xamarin.Forms.Command resetAddressCommand;
        private Xamarin.Forms.Command validateCommand;
        #endregion

        #region Properties
        public Address HomeAddress
        {
            get { return homeAddress; }
            set { SetProperty(ref homeAddress, value, nameof(HomeAddress)); }
        }
        public Address WorkAddress
        {
            get { return workAddress; }
            set { SetProperty(ref workAddress, value, nameof(WorkAddress)); }
        }
        public Address OtherAddress
        {
            get { return otherAddress; }
            set { SetProperty(ref otherAddress, value, nameof(OtherAddress)); }
        }
        public Xamarin.Forms.Command OpenBottomSheetCommand
        {
            get { return openBottomSheetCommand; }
            set { SetProperty(ref openBottomSheetCommand, value, nameof(OpenBottomSheetCommand)); }
        }
        public Xamarin.Forms.Command ResetAddressCommand
        {
            get { return resetAddressCommand; }
            set { SetProperty(ref resetAddressCommand, value, nameof(ResetAddressCommand)); }
        }
        public Xamarin.Forms.Command ValidateCommand
        {
            get { return validateCommand; }
            set { SetProperty(ref validateCommand, value, nameof(ValidateCommand)); }
        }
        #endregion

        #region Constructor
        public ManageAddressesViewModel()
        {
            // Not awaited, so the commands below can run before the addresses arrive.
            InitAddresses();
            OpenBottomSheetCommand = new Xamarin.Forms.Command<Frame>(async view =>
            {
                ProfileMenuPage.BottomSheetRef.CardColor = AppServices.GlobalServices.DynamicColor("BackgroundColor");
                // The MapView callback receives the picked address, and the tapped Frame's
                // StyleId, captured in this closure, chooses the slot.
                await ProfileMenuPage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_FULL_SIZE, new MapView(MapViewType.EditeAddress, async a =>
                {
                    try
                    {
                        SetAddressById(view.StyleId, a);
                        // The sheet is closed only after the slot is set; if SetAddressById
                        // throws, it stays open and an error toast shows.
                        await ProfileMenuPage.BottomSheetRef.CloseSheetAsync();
                    }
                    catch (Exception ex)
                    {
                        await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        AppServices.TrackServices.TrackException(ex, nameof(ManageAddressesViewModel), "OpenBottomSheetCommand --> New MapView Action");
                    }
                }));
            });
            ResetAddressCommand = new Xamarin.Forms.Command<Frame>(async view =>
            {
                try
                {
                    // GetEmptyAddress gives type None, but SetAddressById then sets the slot's
                    // type; for example, resetting "workContainer" yields a placeholder of type
                    // Work.
                    SetAddressById(view.StyleId, GetEmptyAddress());
                }
                catch (Exception ex)
                {
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    AppServices.TrackServices.TrackException(ex, nameof(ManageAddressesViewModel), "OpenBottomSheetCommand");
                }
            });
            ValidateCommand = new Xamarin.Forms.Command<Frame>(async view =>
            {
                try
                {
                    // The loader is shown first, and each branch below, including the catch, hides
                    // it before its toast.
                    ProfileMenuPage.SetScreenLoaderRunning.Execute(true);
                    List<PutAddressItemRequest> list = new List<PutAddressItemRequest>();
                    // A slot counts as set when its FullAddress differs from the placeholder text;
                    // if the home slot is not set, nothing is sent.
                    if (HomeAddress.FullAddress != AppServices.LanguageServices.Instance.Resources["address_not_defined"])
                    {
                        list.Add(GetPutAddressItem(HomeAddress));
                        // Work and other are optional and placeholders are left out; for example,
                        // with home and other set the list has two items.
                        if (WorkAddress.FullAddress != AppServices.LanguageServices.Instance.Resources["address_not_defined"])
                        {
                            list.Add(GetPutAddressItem(WorkAddress));
                        }
                        if (OtherAddress.FullAddress != AppServices.LanguageServices.Instance.Resources["address_not_defined"])
                        {
                            list.Add(GetPutAddressItem(OtherAddress));
                        }
                        // The whole list goes in one request carrying the current user's Id; a
                        // false result shows the update-error toast instead of the success toast.
                        if (await UserServices.PutUserAddressesAsync(new PutAddressesRequest
                        {
                            UserId = AppConfigCurrentUser.CurrentUser.Id,
                            Addresses = list
                        }))
                        {
                            ProfileMenuPage.SetScreenLoaderRunning.Execute(false);
                            await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["Current_address_updated_successfully"], InfoType.Sucess);
                        }
                        else
                        {
                            ProfileMenuPage.SetScreenLoaderRunning.Execute(false);
                            await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_wrong_updating_current_address"], InfoType.Error);
                        }
                    }
                    else
                    {
                        ProfileMenuPage.SetScreenLoaderRunning.Execute(false);
                        await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["home_add_required"], InfoType.Warrning);
                    }
                }
                catch (Exception ex)
                {
                    // Also reached when a slot is still null because loading had not finished or
                    // had failed.
                    ProfileMenuPage.SetScreenLoaderRunning.Execute(false);
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    AppServices.TrackServices.TrackException(ex, nameof(ManageAddressesViewModel), "ValidateCommand");
                }
            });
        }
        #endregion

        #region Methods
        private async void InitAddresses()
        {
            try
            {
                // The List constructor throws if the user's Addresses is null; that exception is
                // logged below and leaves the slots null.
                var userAddresses = new List<Address>((await UserServices.GetUserAsync()).Addresses);
                // Only the first address of each type is used; any further ones of the same type
                // are not shown.
                HomeAddress = userAddresses.FirstOrDefault(a => a.Type == AddressType.Home);
                if (HomeAddress == null)
                {
                    HomeAddress = GetEmptyAddress(AddressType.Home);
                }

                WorkAddress = userAddresses.FirstOrDefault(a => a.Type == AddressType.Work);
                if (WorkAddress == null)
                {
                    WorkAddress = GetEmptyAddress(AddressType.Work);
                }

                OtherAddress = userAddresses.FirstOrDefault(a => a.Type == AddressType.Other);
                if (OtherAddress == null)
                {
                    OtherAddress = GetEmptyAddress(AddressType.Other);
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(ManageAddressesViewModel), nameof(InitAddresses));
            }
        }
        private Address GetEmptyAddress(AddressType type = AddressType.None)
        {
            // Uses the same localized text that ValidateCommand compares against, which is how a
            // placeholder is recognised later.
            return new Address { Type = type, FullAddress = AppServices.LanguageServices.Instance.Resources["address_not_defined"] };
        }
        private void SetAddressById(string id, Address address)
        {
            // A null address leaves the slot unchanged.
            if (address != null)
            {
                // The ids are the StyleId values of the three Frames; any other id changes
                // nothing.
                switch (id)
                {
                    case "residenceContainer":
                        HomeAddress = address;
                        // Type is forced after assignment, so the Address object passed in, from
                        // the map or a reset, takes the slot's type even if it carried another
                        // one. The field here is the same object HomeAddress now returns.
                        this.homeAddress.Type = AddressType.Home;
                        break;
                    case "workContainer":
                        WorkAddress = address;
                        WorkAddress.Type = AddressType.Work;
                        break;
                    case "otherContainer":
                        OtherAddress = address;
                        OtherAddress.Type = AddressType.Other;
                        break;
                    default:
                        break;
                }
            }
        }
        private PutAddressItemRequest GetPutAddressItem(Address add)
        {
            // Copies each listed Address property into a new request object; any property not
            // listed here is not sent.
            return new PutAddressItemRequest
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
        #endregion
    }
}
