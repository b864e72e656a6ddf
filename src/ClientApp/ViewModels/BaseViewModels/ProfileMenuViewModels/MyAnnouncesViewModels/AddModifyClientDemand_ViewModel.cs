/*
 * Runs the add-demand form. Commands fill up to six picture tiles through a picker sheet, choose
 * one service category on a pushed page, and set an address on a map sheet. Each command updates
 * private state and the visibility flags the page binds to. ValidateCommand posts the demand with
 * the collected pictures; on a non-null response it pushes the details page and removes the form
 * page. The static InitPromoCoomandRef prefills fields and picture URIs from a promo. PicScroll is
 * reached from the static GetGalleryItemIndex, so it is a static member, and the page's picture
 * row must exist before any tile command runs.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Tags;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;

using static Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews.AddModifyClientDemand_Page;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels
{
    /// <summary>
    /// View model for the add client demand form: up to six pictures, a description, one service
    /// category and an address, checked in that order, then posted; the new demand's details page
    /// replaces the form.
    /// </summary>
    public class AddModifyClientDemand_ViewModel : BaseViewModel
    {
        #region Private Properties And Field
        /// <summary>
        /// Picture0 to Picture5 hold picture URIs for the six tiles. In this class only
        /// InitPromoCoomandRef sets them; new picks go to DemandPictures instead.
        /// </summary>
        private string picture0;
        private string picture1;
        private string picture2;
        private string picture3;
        private string picture4;
        private string picture5;
        private string pageJobTitle;
        private string description;
        /// <summary>
        /// The flags work in pairs: when a value is chosen, its display flag is set and the
        /// matching Btn flag is cleared, swapping the add button for the value.
        /// </summary>
        private bool isDisplayCatVisible;
        private bool isDisplayBtnCatVisible;
        private bool isDisplayAddressVisible;
        private bool isDisplayBtnAddressVisible;
        /// <summary>
        /// Validation accepts an empty FullAddress only when at least one coordinate is non-zero.
        /// </summary>
        private string fullAddress;
        private Command changeGalleryPicCommand;
        private Command removeGalleryPicCommand;
        private Command addCategoryCommand;
        private Command addAddressCommand;
        private Command validateCommand;

        /// <summary>
        /// Keyed by Order, which is the tile's index. Picking or removing a tile first drops any
        /// entry with that order, so these commands keep at most one entry per order. List order
        /// follows the order in which pictures were picked.
        /// </summary>
        private List<PostClientDemandPictureRequest> DemandPictures { get; set; } = new List<PostClientDemandPictureRequest>();
        /// <summary>
        /// Grows by 220 on each successful pick and is never lowered. After three picks, for
        /// example, the scroll target is 660.
        /// </summary>
        private int PictureScrollIncrementer { get; set; }
        /// <summary>
        /// 0 means no category has been chosen, and validation is blocked while it stays 0.
        /// </summary>
        private int ChosenCategoryId { get; set; }
        /// <summary>
        /// Both coordinates at 0 together with an empty FullAddress are read as no address.
        /// </summary>
        private double AddressLatitude { get; set; }
        private double AddressLongitude { get; set; }

        /// <summary>
        /// Fills the form from an existing promo (the page's promo constructor).
        /// </summary>
        public static Command InitPromoCoomandRef { get; set; }

        /// <summary>
        /// Set by the page: true when it was opened with an existing item.
        /// </summary>
        public static bool IsModify { get; set; }
        #endregion

        /// <summary>
        /// Every command is built here and captures this instance. Because InitPromoCoomandRef is
        /// static, each new instance replaces it, so it always fills the most recently constructed
        /// view model.
        /// </summary>
        public AddModifyClientDemand_ViewModel()
        {
            PageJobTitle = Resources["Add_Announce"];
            // Both add buttons start visible; the matching display flags keep their default of
            // false.
            IsDisplayBtnCatVisible = true;
            IsDisplayBtnAddressVisible = true;

            // The parameter is the tapped tile. The picker callback runs later; a null result
            // leaves the tile and DemandPictures unchanged.
            ChangeGalleryPicCommand = new Command<GalleryItem>(async (image) =>
            {
                try
                {
                    // The colour is set before each opening so the sheet follows the current
                    // theme.
                    BottomSheetRef.CardColor = GlobalServices.DynamicColor("ThemeColor");

                    await BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_OVER_SMALL, new PickImageView(async (s) =>
                    {
                        try
                        {
                            if (s is not null)
                            {
                                PictureScrollIncrementer += 220;
                                // Not awaited, so the scroll runs while the tile image is set and
                                // the sheet closes.
                                _ = PicScroll.ScrollToAsync(PictureScrollIncrementer, 0, true);

                                // The factory calls s.GetStream() whenever the image loads,
                                // separately from the stream copied below.
                                image.Source = ImageSource.FromStream(() => s.GetStream());

                                await BottomSheetRef.CloseSheetAsync(true);

                                // A fresh stream is copied into memory so its bytes can be stored
                                // as an array in the request item.
                                MemoryStream memoryStream = new MemoryStream();
                                s.GetStream().CopyTo(memoryStream);

                                // A new pick on a tile replaces the picture that tile held.
                                int order = GetGalleryItemIndex(image);
                                // The third tile, for example, gives Order 2. A tile that is not a
                                // direct child of the scroll content gives -1.
                                DemandPictures.RemoveAll(p => p.Order == order);
                                DemandPictures.Add(new PostClientDemandPictureRequest()
                                {
                                    Picture = memoryStream.ToArray(),
                                    Order = order
                                });
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors in the callback are caught here, because the outer catch only
                            // covers opening the sheet.
                            await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_storing_img"], InfoType.Error);
                            TrackServices.TrackException(e, nameof(AddModifyClientDemand_ViewModel), $"{nameof(ChangeGalleryPicCommand)} --> new PickImageView Action");
                        }
                    }), true).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(e, nameof(AddModifyClientDemand_ViewModel), nameof(ChangeGalleryPicCommand));
                }
            });

            // Clears the tile and its entry. If the tile held nothing, there is simply no entry to
            // remove.
            RemoveGalleryPicCommand = new Command<GalleryItem>(async (image) =>
            {
                try
                {
                    int order = GetGalleryItemIndex(image);
                    image.Source = null;
                    DemandPictures.RemoveAll(p => p.Order == order);
                }
                catch (Exception e)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(e, nameof(AddModifyClientDemand_ViewModel), nameof(RemoveGalleryPicCommand));
                }
            });

            // Pushes the category page. Its callback pops that page, records the id and replaces
            // any earlier tag with one for the new category.
            AddCategoryCommand = new Command(async () =>
            {
                try
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new Choose_Service_Categories_Page(true, async (ServiceCategory cat) =>
                    {
                        try
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();

                            // Only the id is kept. The tag text comes from GetCatName in the
                            // current language.
                            ChosenCategoryId = cat.Id;

                            // The chosen category shows as a tag; tapping it chooses again.
                            CatStack.Children.Clear();
                            CatStack.Children.Add(new SimpleTag()
                            {
                                Text = GetCatName(cat),
                                Icon = cat.IconURI,
                                Command = AddCategoryCommand
                            });

                            // Swaps the add button for the tag.
                            IsDisplayCatVisible = true;
                            IsDisplayBtnCatVisible = false;
                        }
                        catch (Exception e)
                        {
                            TrackServices.TrackException(e, nameof(AddModifyClientDemand_ViewModel), $"{nameof(AddCategoryCommand)} --> new {nameof(Choose_Service_Categories_Page)} Action");
                            await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                        }
                    }));
                }
                catch (Exception e)
                {
                    // A failed push is only tracked; no toast is shown.
                    TrackServices.TrackException(e, nameof(AddModifyClientDemand_ViewModel), nameof(AddCategoryCommand));
                }
            });

            AddAddressCommand = new Command(async () =>
            {
                BottomSheetRef.CardColor = GlobalServices.DynamicColor("ThemeColor");
                await BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_FULL_SIZE, new MapView(MapViewType.EditeAddress, async (address) =>
                {
                    try
                    {
                        // IsBusy drops a second address callback that arrives while the first is
                        // still closing the sheet. The flag is shared with ValidateCommand, so a
                        // validation in progress also drops address choices.
                        if (IsBusy is false)
                        {
                            IsBusy = true;

                            FullAddress = address.FullAddress;
                            AddressLatitude = address.Latitude;
                            AddressLongitude = address.Longitude;

                            IsDisplayAddressVisible = true;
                            IsDisplayBtnAddressVisible = false;

                            await BottomSheetRef.CloseSheetAsync(true);

                            IsBusy = false;
                        }
                    }
                    catch (Exception e)
                    {
                        // Reset here so that a failure does not lock out later address choices or
                        // validation.
                        IsBusy = false;
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        TrackServices.TrackException(e, nameof(AddModifyClientDemand_ViewModel), $"{nameof(AddAddressCommand)} --> New MapView Action");
                    }
                }, false), true);
            });

            ValidateCommand = new Command(async () =>
            {
                try
                {
                    // A tap while a previous validation is still running is ignored.
                    if (IsBusy == false)
                    {
                        IsBusy = true;

                        // Only the first failing check shows a warning; the later checks are not
                        // reached.
                        if (string.IsNullOrWhiteSpace(Description))
                            await ToastServices.DisplayToastAsync(Resources["Empty_field"], InfoType.Warrning);

                        else if (ChosenCategoryId == 0)
                            await ToastServices.DisplayToastAsync(Resources["must_select_least_cat"], InfoType.Warrning);

                        else if (string.IsNullOrWhiteSpace(FullAddress) && AddressLatitude == 0 && AddressLongitude == 0)
                            await ToastServices.DisplayToastAsync(Resources["address_not_defined"], InfoType.Warrning);

                        else
                        {
                            // IsRunning covers only the user lookup and the post, while IsBusy
                            // stays set until the outcome is handled.
                            IsRunning = true;

                            // user.Id becomes the creator id. A null user throws here and ends in
                            // the catch below.
                            User user = await UserServices.GetUserAsync();

                            // DemandPictures is sent as collected, possibly empty, with each item
                            // carrying its tile Order.
                            GetClientDemandDetailedResponse response = await ClientDemandServices.PostClientDemandAsync(new PostClientDemandRequest()
                            {
                                Description = this.Description,
                                FullAddress = this.FullAddress,
                                AddressLatitude = this.AddressLatitude,
                                AddressLongitude = this.AddressLongitude,
                                UserCreatorId = user.Id,
                                DemandServiceCategoryId = this.ChosenCategoryId,
                                Pictures = this.DemandPictures
                            });

                            IsRunning = false;

                            // A null response shows a generic error and leaves the form open, so
                            // the user can try again.
                            if (response is not null)
                            {
                                // The details page is pushed first and the form removed after it,
                                // so Back from the details page skips the form.
                                await Application.Current.MainPage.Navigation.PushAsync(new ClientDemandDetails_Page(response), true).ConfigureAwait(true);
                                Application.Current.MainPage.Navigation.RemovePage(PageInstance);
                            }
                            else
                            {
                                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                            }
                        }
                        // Also reached after a warning, so the form is usable again after any
                        // validation message.
                        IsBusy = false;
                    }
                }
                catch (Exception e)
                {
                    // Both flags are reset, because the exception may come before or after
                    // IsRunning was set.
                    IsBusy = false;
                    IsRunning = false;
                    TrackServices.TrackException(e, nameof(AddModifyClientDemand_ViewModel), nameof(ValidateCommand));
                    await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Warrning);
                }
            });

            // Sets ChosenCategoryId, so the category check passes, but builds no tag and leaves
            // the category flags as they are. The address flags, by contrast, are switched to show
            // the value.
            InitPromoCoomandRef = new Command<GetPromoDetailedByIdResponse>((promo) =>
            {
                try
                {
                    // A null promo fails here and is only tracked.
                    Description = promo.Description;
                    FullAddress = promo.FullAddress;
                    AddressLatitude = promo.AddressLatitude;
                    AddressLongitude = promo.AddressLongitude;
                    ChosenCategoryId = promo.PromoServiceCategoryId;
                    IsDisplayAddressVisible = true;
                    IsDisplayBtnAddressVisible = false;

                    // Each tile gets the URI of the first picture with its order, or null when
                    // there is no such picture or no picture list. These URIs are not added to
                    // DemandPictures.
                    Picture0 = promo.Pictures?.FirstOrDefault(p => p.Order == 0)?.URI;
                    Picture1 = promo.Pictures?.FirstOrDefault(p => p.Order == 1)?.URI;
                    Picture2 = promo.Pictures?.FirstOrDefault(p => p.Order == 2)?.URI;
                    Picture3 = promo.Pictures?.FirstOrDefault(p => p.Order == 3)?.URI;
                    Picture4 = promo.Pictures?.FirstOrDefault(p => p.Order == 4)?.URI;
                    Picture5 = promo.Pictures?.FirstOrDefault(p => p.Order == 5)?.URI;
                }
                catch (Exception e)
                {
                    TrackServices.TrackException(e, nameof(AddModifyClientDemand_ViewModel), nameof(InitPromoCoomandRef));
                }
            });
        }

        #region Public properties
        public string Picture0 { get => picture0; set => SetProperty(ref picture0, value); }
        public string Picture1 { get => picture1; set => SetProperty(ref picture1, value); }
        public string Picture2 { get => picture2; set => SetProperty(ref picture2, value); }
        public string Picture3 { get => picture3; set => SetProperty(ref picture3, value); }
        public string Picture4 { get => picture4; set => SetProperty(ref picture4, value); }
        public string Picture5 { get => picture5; set => SetProperty(ref picture5, value); }
        public string PageJobTitle { get => pageJobTitle; set => SetProperty(ref pageJobTitle, value); }
        public string Description { get => description; set => SetProperty(ref description, value); }
        public bool IsDisplayCatVisible { get => isDisplayCatVisible; set => SetProperty(ref isDisplayCatVisible, value); }
        public bool IsDisplayBtnCatVisible { get => isDisplayBtnCatVisible; set => SetProperty(ref isDisplayBtnCatVisible, value); }
        public bool IsDisplayAddressVisible { get => isDisplayAddressVisible; set => SetProperty(ref isDisplayAddressVisible, value); }
        public bool IsDisplayBtnAddressVisible { get => isDisplayBtnAddressVisible; set => SetProperty(ref isDisplayBtnAddressVisible, value); }
        public string FullAddress { get => fullAddress; set => SetProperty(ref fullAddress, value); }
        /// <summary>
        /// Public so the page can bind to them; each is assigned once, in the constructor.
        /// </summary>
        public Command ChangeGalleryPicCommand { get => changeGalleryPicCommand; set => SetProperty(ref changeGalleryPicCommand, value); }
        public Command RemoveGalleryPicCommand { get => removeGalleryPicCommand; set => SetProperty(ref removeGalleryPicCommand, value); }
        public Command AddCategoryCommand { get => addCategoryCommand; set => SetProperty(ref addCategoryCommand, value); }
        public Command AddAddressCommand { get => addAddressCommand; set => SetProperty(ref addAddressCommand, value); }
        public Command ValidateCommand { get => validateCommand; set => SetProperty(ref validateCommand, value); }
        #endregion

        #region Private Methods
        /// <summary>
        /// The tile's place in the row of six (the page builds them in code, without StyleId).
        /// </summary>
        private static int GetGalleryItemIndex(GalleryItem item)
        {
            // The cast expects PicScroll.Content to be a Layout<View>; otherwise it throws
            // InvalidCastException, which both calling commands catch.
            return ((Layout<View>)PicScroll.Content).Children.IndexOf(item);
        }

        private string GetCatName(ServiceCategory cat)
        {
            // Contains is case-sensitive. "tn" is checked before "fr", so "fr-FR" gives Name_FR,
            // and a null language or any other name gives Name.
            var lang = LanguageServices.Instance.CurrentThreadLangage;
            if (lang is not null && lang.Name.Contains("tn"))
                return cat.Name_AR;
            if (lang is not null && lang.Name.Contains("fr"))
                return cat.Name_FR;
            return cat.Name;
        }
        #endregion
    }
}
