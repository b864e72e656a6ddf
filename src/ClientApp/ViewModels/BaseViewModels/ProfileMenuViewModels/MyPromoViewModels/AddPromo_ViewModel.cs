/*
 * Drives the form that creates a new promo or edits an existing one: it gathers up to six
 * pictures, a name, prices, a description, one service category and an address, checks them, and
 * sends a post or put request. The page supplies the picture slots, the category stack, the scroll
 * view and the bottom sheet, and the constructor wires every command before the page uses them.
 * Editing is chosen from outside by setting the static IsModify flag and running the static
 * InitPromoCoomandRef with the loaded promo, which fills the fields and the list of server
 * pictures. Pictures live in two lists keyed by slot Order, server pictures and pictures picked in
 * this session; the gallery commands keep each slot in at most one of them, and validation counts
 * both.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

using static Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews.AddModifyPromo_Page;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels
{
    /// <summary>
    /// IsBusy stops each command body from running again while one run is in progress, and
    /// IsRunning is raised only while a post or put request is pending.
    /// </summary>
    public class AddPromo_ViewModel : BaseViewModel
    {
        #region Private Properties And Field

        //Images Collection for Receive from user
        private String picture0;
        /// <summary>
        /// picture0 to picture5 back the six slot bindings and only receive server URIs while an
        /// existing promo is loaded; a null value leaves that slot empty.
        /// </summary>
        private String picture1;
        private String picture2;
        private String picture3;
        private String picture4;
        private String picture5;
        /// <summary>
        /// Pictures picked in this session, one entry per slot Order. The list is created on the
        /// first pick, so it stays null for an edit where no picture was picked, and is then sent
        /// as it stands.
        /// </summary>
        private List<PostPromoPictureRequest> promoPictures;

        //Others
        private String pageJobTitle;
        private String promoName;
        private double regularPrice;
        /// <summary>
        /// A promo price of zero means no discount and is replaced by the regular price when the
        /// request is built.
        /// </summary>
        private double promoPrice;
        private String description;
        /// <summary>
        /// The two visibility flags are kept opposite: the add-address button shows until an
        /// address exists, then the address display takes its place.
        /// </summary>
        private bool isDisplayAddressVisible;
        private bool isDisplayBtnAddressVisible;
        private string fullAddress;
        private double addressLatitude;
        private double addressLongitude;

        //commands
        private Command changeGalleryPicCommand;
        private Command removeGalleryPicCommand;
        private Command chooseCategoryCommand;
        private Command addAddressCommand;
        private Command validateCommand;

        //The Promo Id To Modify incase of action is ndeed
        private int PromoId { get; set; }

        //Command used from the outside to initialize the page with an existing promo
        public static Command InitPromoCoomandRef { get; set; }

        //Indicate if the page nedd to Modfiy eit otherwise, set to TRUE from the outside
        public static bool IsModify { get; set; }

        //To Increment the Scroll View in the Case for having more that 3 pictures
        private int PictureScrollIncrementer { get; set; }

        //Old Pictures
        private List<GetPromoPictureResponse> OldPromoList { get; set; }

        //HOld refrence to the previouse promo Details page When modifyin promo
        private ContentPage PromoDetailPageInstance { get; set; }

        //The Id of the chosen category
        private int ChosenCategoryId { get; set; }

        /// <summary>
        /// Filled from the current user while the categories load, and sent as the owner of a new
        /// promo; it stays empty until that load finishes.
        /// </summary>
        public Guid UserId { get; set; }

        //The Last Checked Category Item in Case of More than one Avaialbale categories
        //That the user can do
        public CheckButtonWithImage LastChoosenCatItem { get; set; }
        #endregion
        /// <summary>
        /// Init runs first, but its category loading awaits before building any button, so the
        /// command assignments below finish before ChooseCategoryCommand is read.
        /// </summary>
        public AddPromo_ViewModel()
        {
            //Init The Page
             Init();

            //Init Commands
            ChangeGalleryPicCommand = new Command<GalleryItem>(async (image) =>
           {
               // Opens an image picker in a bottom sheet. Its callback receives the chosen picture
               // and fills the slot of the tapped gallery item; a null picture is ignored.
               try
               {
                   //Bootom Sheet Style
                   BottomSheetRef.CardColor = GlobalServices.DynamicColor("ThemeColor");

                   //Open Botttom Sheet
                   await BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_OVER_SMALL, new PickImageView(async (s) =>
                   {
                       try
                       {
                           if (s is not null)
                           {
                               //Increment the Scroll Position 
                               PictureScrollIncrementer += 220;
                               // Each accepted pick moves the horizontal scroll 220 units further,
                               // so after three picks the offset is 660; the counter is never
                               // lowered, even when pictures are removed.
                               PicScroll.ScrollToAsync(PictureScrollIncrementer, 0, true);

                               // The preview reads the picker stream through this factory, while
                               // the bytes for upload are copied separately below by a second
                               // GetStream call.
                               image.Source = ImageSource.FromStream(() => s.GetStream());

                               await BottomSheetRef.CloseSheetAsync(true);

                               //Copy The Stream to memory
                               MemoryStream memoryStream = new MemoryStream();
                               s.GetStream().CopyTo(memoryStream);

                               // The slot number is taken from the text after the first underscore
                               // in the item's StyleId, so an id such as "Item_2" gives slot 2; an
                               // id without an underscore or with non-numeric text throws and
                               // lands in the inner catch.
                               if (PromoPictures is null)
                                   PromoPictures = new List<PostPromoPictureRequest>();

                               //Parse String to Int
                               int gallrtItemIndex = Convert.ToInt32(image.StyleId.Split('_')[1]);

                               //The slot holds one picture only
                               PromoPictures.RemoveAll(p => p.Order == gallrtItemIndex);
                               // A slot holds one picture, so any earlier new picture and any
                               // server picture with the same Order are dropped before adding. For
                               // example, replacing slot 2 of an edited promo removes the old
                               // slot-2 entry from OldPromoList, and the put no longer lists it
                               // among the old pictures.
                               OldPromoList?.RemoveAll(p => p.Order == gallrtItemIndex);

                               PromoPictures.Add(new PostPromoPictureRequest()
                               {
                                   Picture = memoryStream.ToArray(),
                                   Order = gallrtItemIndex
                               });
                           }
                       }
                       catch (Exception e)
                       {
                           // Failures inside the picker callback are handled here rather than by
                           // the outer catch, with their own message and a tracking tag naming the
                           // callback.
                           await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_storing_img"], InfoType.Error);
                           TrackServices.TrackException(e, nameof(AddPromo_ViewModel), $"{nameof(ChangeGalleryPicCommand)} --> new PickImageView Action");
                       }
                   }), true).ConfigureAwait(false);

               }
               catch (Exception e)
               {
                   // Covers failures while styling or opening the sheet.
                   await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);

                   TrackServices.TrackException(e, nameof(AddPromo_ViewModel), nameof(ChangeGalleryPicCommand));
               }
           });

            // Clears the preview and drops the slot's entry from both lists by Order; a slot that
            // was never filled finds no match, so only the image is cleared.
            RemoveGalleryPicCommand = new Command<GalleryItem>(async (image) =>
            {
                try
                {
                    // Uses the same StyleId parsing as the change command, so both commands agree
                    // on which slot an item is.
                    int galleryItemIndex = Convert.ToInt32(image.StyleId.Split('_')[1]);
                    image.Source = null;

                    // New pictures and old pictures are kept in separate lists and matched by the
                    // slot Order. A removal clears the slot from both lists.
                    if (PromoPictures is not null)
                    {
                        //Find The Natch Item in the List for the Orginal Order Number
                        PostPromoPictureRequest existphotoasAddRequest = PromoPictures.FirstOrDefault((p => p.Order == galleryItemIndex));
                        // Only the first match is removed; that is enough because the change
                        // command keeps at most one entry per Order in each list.
                        if (existphotoasAddRequest is not null)
                        {
                            //Remove 
                            PromoPictures.Remove(existphotoasAddRequest);
                        }
                    }
                    if (OldPromoList is not null)
                    {
                        GetPromoPictureResponse existPhotosResponse = OldPromoList.FirstOrDefault((p => p.Order == galleryItemIndex));
                        if (existPhotosResponse is not null)
                        {
                            OldPromoList.Remove(existPhotosResponse);
                        }
                    }


                }
                catch (Exception e)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);

                    TrackServices.TrackException(e, nameof(AddPromo_ViewModel), nameof(RemoveGalleryPicCommand));
                }
            });

            // When the tapped item's IsEnable is true, its category Id is read from
            // CommandParameter and the item checked before it is switched off, so only one
            // category stays selected. Otherwise the Id drops to 0, which validation treats as no
            // category chosen.
            ChooseCategoryCommand = new Command<CheckButtonWithImage>((item) =>
            {
                if (item.IsEnable == true)
                {
                    //Save the Id
                    ChosenCategoryId = (int)item.CommandParameter;

                    //Disable the preivous Chosen Category
                    if (LastChoosenCatItem is not null && LastChoosenCatItem != item)
                        LastChoosenCatItem.IsEnable = false;

                    // Remembered so that the next selected item can switch this one off.
                    LastChoosenCatItem = item;
                }
                else
                {
                    ChosenCategoryId = 0;
                }
            });

            // Opens a full-size map sheet in address-edit mode. Its callback stores the picked
            // address and coordinates, then swaps the add-address button for the address display.
            AddAddressCommand = new Command(async () =>
            {
                BottomSheetRef.CardColor = GlobalServices.DynamicColor("ThemeColor");
                await BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_FULL_SIZE, new MapView(MapViewType.EditeAddress, async (address) =>
                {
                    try
                    {
                        // The IsBusy guard ignores a second callback that arrives while one is
                        // still closing the sheet.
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
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);

                        TrackServices.TrackException(e, nameof(AddPromo_ViewModel), $"{nameof(AddAddressCommand)} --> New MapView Action");
                    }
                }, false), true);
            });

            ValidateCommand = new Command(async () =>
           {
               try
               {
                   if (IsBusy == false)
                   {
                       // The checks run in order and only the first failing one shows a warning:
                       // at least two pictures counting old and new, a non-blank name, a non-zero
                       // regular price, a promo price not above the regular price, a non-blank
                       // description, a chosen category, then an address. For example, regular 40
                       // with promo 45 stops at the price rule, while promo 0 passes it and is
                       // later sent as 40.
                       IsBusy = true;

                       //Chek if there is at least two photo
                       if (GetTotalPictures() < 2)
                           await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["You_must_enter_least_two_picture"], InfoType.Warrning);

                       //Check name
                       else if (string.IsNullOrEmpty(PromoName) || string.IsNullOrWhiteSpace(PromoName))
                           await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["You_must_enter_promo_name"], InfoType.Warrning);

                       //Check Price
                       else if (RegularPrice == 0)
                           await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["You_must_enter_promo_price"], InfoType.Warrning);

                       //Check the Promo COst
                       else if (promoPrice > regularPrice)
                           await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["promo_price_less_regular_price"], InfoType.Warrning);

                       //Chekc For The Description
                       else if (String.IsNullOrEmpty(Description) || String.IsNullOrWhiteSpace(Description))
                           await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["You_must_describe_promo"], InfoType.Warrning);
                       //chekc For The category
                       else if (ChosenCategoryId == 0)
                           await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["You_need_choose_category_promo"], InfoType.Warrning);
                       //Check For the Locaiton
                       else if (String.IsNullOrEmpty(FullAddress) || String.IsNullOrWhiteSpace(FullAddress) && AddressLatitude == 0 && AddressLongitude == 0)
                           await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["You_need_choose_location_promo"], InfoType.Warrning);

                       else
                       {
                           // IsRunning is raised only once every check has passed, and it covers
                           // the request.
                           IsRunning = true;

                           // IsModify is static, so the value set by the caller decides between
                           // put and post for whichever instance runs this.
                           if (IsModify)
                           {
                               //Get The User
                               User user = await UserServices.GetUserAsync();
                               // The user coordinates come from the address marked Current, else
                               // from the first address; with no addresses at all they fall back
                               // to the promo's own coordinates below.
                               Address DefaultAddress = user.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current);
                               if (DefaultAddress is null) DefaultAddress = user.Addresses.FirstOrDefault();
                               //Call Put the promo 
                               GetPromoDetailedByIdResponse response = await PromoServices.PutPromoAsync(new PutPromoRequest()
                               {
                                   Id = PromoId,
                                   PromoName = this.PromoName,
                                   RegularPrice = this.RegularPrice,
                                   Price = this.PromoPrice == 0 ? this.RegularPrice : this.PromoPrice,
                                   Description = this.Description,
                                   FullAddress = this.FullAddress,
                                   AddressLatitude = this.AddressLatitude,
                                   AddressLongitude = addressLongitude,
                                   PromoServiceCategoryId = this.ChosenCategoryId,
                                   OldPictures = this.OldPromoList,
                                   NewPictures = this.PromoPictures,
                                   UserLatitude = DefaultAddress?.Latitude ?? this.AddressLatitude,
                                   UserLongitude = DefaultAddress?.Longitude ?? this.AddressLongitude
                               });

                               // A null response is treated as a failed request. On success the
                               // new details page is pushed, then the edit page and the details
                               // page it was opened from are removed, leaving one details page
                               // with the updated promo in place of the old one.
                               if (response is not null)
                               {
                                   //Push Promo
                                   await Application.Current.MainPage.Navigation.PushAsync(new PromoDetails_Page(response), true).ConfigureAwait(true);
                                   //Remove The AddPromo page 
                                   Application.Current.MainPage.Navigation.RemovePage(AddModifyPromo_Page.PageInstance);
                                   //Remove Old Promo Page
                                   Application.Current.MainPage.Navigation.RemovePage(PromoDetailPageInstance);
                                   IsRunning = false;

                               }
                               else
                               {
                                   IsRunning = false;
                                   //Error While Putting promo
                                   await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                               }
                           }
                           else
                           {
                               // A new promo carries the owner Id loaded with the categories and
                               // only the newly picked pictures. The price falls back to the
                               // regular price when no promo price was entered, so regular 30 with
                               // promo 0 sends Price 30.
                               GetPromoDetailedByIdResponse response = await PromoServices.PostPromoAsync(new PostPromoRequest()
                               {
                                   UserId = this.UserId,
                                   PromoName = this.PromoName,
                                   RegularPrice = this.RegularPrice,
                                   Price = this.PromoPrice == 0 ? this.RegularPrice : this.PromoPrice,
                                   Description = this.Description,
                                   FullAddress = this.FullAddress,
                                   AddressLatitude = this.AddressLatitude,
                                   AddressLongitude = this.addressLongitude,
                                   PromoServiceCategoryId = this.ChosenCategoryId,
                                   Pictures = this.PromoPictures
                               });

                               // On success the form page is popped and the details of the created
                               // promo are pushed on top of the page below it.
                               if (response is not null)
                               {
                                   //Pop Page
                                   Application.Current.MainPage.Navigation.PopAsync();
                                   //Pust Promo
                                   await Application.Current.MainPage.Navigation.PushAsync(new PromoDetails_Page(response)).ConfigureAwait(true);
                                   IsRunning = false;
                               }
                               else
                               {
                                   IsRunning = false;
                                   //Error While Posting Promo
                                   await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                               }
                           }
                       }
                       // Reached after any failed check as well as after a request, so a warning
                       // or error leaves the form usable again.
                       IsBusy = false;
                   }
               }
               catch (Exception e)
               {
                   // Both flags are cleared here because the exception may come after IsRunning
                   // was raised.
                   IsBusy = false;
                   IsRunning = false;

                   TrackServices.TrackException(e, nameof(AddPromo_ViewModel), nameof(ValidateCommand));

                   await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Warrning);
               }
           });

            //Other Commands
            InitPromoCoomandRef = new Command<GetPromoDetailedByIdResponse>(async (promo) =>
            {
                // Static, and reassigned by every constructor run, so the caller reaches the most
                // recently created view model. It switches the title to the modify text, loads
                // every field from the promo, shows the address display and keeps the server
                // pictures as OldPromoList.
                try
                {
                    PageJobTitle = Resources["Modify_promo"];
                    PromoId = promo.Id;
                    PromoName = promo.PromoName;
                    PromoPrice = promo.Price;
                    RegularPrice = promo.RegularPrice;
                    Description = promo.Description;
                    FullAddress = promo.FullAddress;
                    AddressLatitude = promo.AddressLatitude;
                    AddressLongitude = promo.AddressLongitude;
                    // Only the Id is restored; no category button is checked here, and the value
                    // stays as loaded unless the user toggles a button.
                    ChosenCategoryId = promo.PromoServiceCategoryId;
                    IsDisplayAddressVisible = true;
                    IsDisplayBtnAddressVisible = false;
                    // Kept by reference, so the removals and replacements in the gallery commands
                    // change this list, and the put sends what is left as OldPictures.
                    OldPromoList = promo.Pictures;

                    this.Picture0 = GetPictureURIByOrder(promo.Pictures, 0);
                    this.Picture1 = GetPictureURIByOrder(promo.Pictures, 1);
                    this.Picture2 = GetPictureURIByOrder(promo.Pictures, 2);
                    this.Picture3 = GetPictureURIByOrder(promo.Pictures, 3);
                    this.Picture4 = GetPictureURIByOrder(promo.Pictures, 4);
                    // Only Orders 0 to 5 get a slot; a server picture with another Order stays in
                    // OldPromoList and counts toward the total without being shown. The current
                    // details page is captured afterwards so that a successful put can remove it.
                    this.Picture5 = GetPictureURIByOrder(promo.Pictures, 5);

                    //For Later Reference
                    PromoDetailPageInstance = PromoDetails_Page.PageInstance;
                }
                catch (Exception e)
                {
                    TrackServices.TrackException(e, nameof(AddPromo_ViewModel), nameof(InitPromoCoomandRef));
                }
            });
        }

        #region Public properties
        //images Collection
        public String Picture0 { get => picture0; set => SetProperty(ref picture0, value); }
        public String Picture1 { get => picture1; set => SetProperty(ref picture1, value); }
        public String Picture2 { get => picture2; set => SetProperty(ref picture2, value); }
        public String Picture3 { get => picture3; set => SetProperty(ref picture3, value); }
        public String Picture4 { get => picture4; set => SetProperty(ref picture4, value); }
        public String Picture5 { get => picture5; set => SetProperty(ref picture5, value); }
        public List<PostPromoPictureRequest> PromoPictures { get => promoPictures; set => SetProperty(ref promoPictures, value); }

        //Otehrs
        public String PageJobTitle { get => pageJobTitle; set => SetProperty(ref pageJobTitle, value); }
        public String PromoName { get => promoName; set => SetProperty(ref promoName, value); }
        public double RegularPrice { get => regularPrice; set => SetProperty(ref regularPrice, value); }
        public double PromoPrice { get => promoPrice; set => SetProperty(ref promoPrice, value); }
        public String Description { get => description; set => SetProperty(ref description, value); }
        public bool IsDisplayAddressVisible { get => isDisplayAddressVisible; set => SetProperty(ref isDisplayAddressVisible, value); }
        public bool IsDisplayBtnAddressVisible { get => isDisplayBtnAddressVisible; set => SetProperty(ref isDisplayBtnAddressVisible, value); }
        public string FullAddress { get => fullAddress; set => SetProperty(ref fullAddress, value); }
        public double AddressLatitude { get => addressLatitude; set => SetProperty(ref addressLatitude, value); }
        public double AddressLongitude { get => addressLongitude; set => SetProperty(ref addressLongitude, value); }


        //commands
        public Command ChangeGalleryPicCommand { get => changeGalleryPicCommand; set => SetProperty(ref changeGalleryPicCommand, value); }
        public Command RemoveGalleryPicCommand { get => removeGalleryPicCommand; set => SetProperty(ref removeGalleryPicCommand, value); }
        public Command ChooseCategoryCommand { get => chooseCategoryCommand; set => SetProperty(ref chooseCategoryCommand, value); }
        public Command AddAddressCommand { get => addAddressCommand; set => SetProperty(ref addAddressCommand, value); }
        public Command ValidateCommand { get => validateCommand; set => SetProperty(ref validateCommand, value); }
        #endregion
        #region Private Methods
        /// <summary>
        /// Sets the defaults for adding a promo; an edit later overrides the title through
        /// InitPromoCoomandRef.
        /// </summary>
        private void Init()
        {
            PageJobTitle = Resources["Add_Promo"];
            IsDisplayBtnAddressVisible = true;

            InitAvailableCategories();
        }
        /// <summary>
        /// Returns the URI of the first picture with the given slot Order, or null when none has
        /// it, which leaves that slot's image empty.
        /// </summary>
        private String GetPictureURIByOrder(ICollection<GetPromoPictureResponse> pictures, int order)
        {
            GetPromoPictureResponse pic = pictures.FirstOrDefault(p => p.Order == order);
            if (pic is not null)
                return pic.URI;
            else
                return null;
        }
        /// <summary>
        /// Declared async void, so the constructor does not wait for it, and its exceptions are
        /// caught and tracked only here.
        /// </summary>
        private async void InitAvailableCategories()
        {
            try
            {
                // This first await hands control back to the constructor, which then assigns every
                // command before any button is built below.
                await Task.Delay(10);

                //Get The Intersect Categories Between The User services and the available services categories to add To the comboBox
                User user = await UserServices.GetUserAsync();

                //Set The UserId
                this.UserId = user.Id;

                // The inner join on category Id keeps only categories that appear in the user's
                // ServiceCanDo, in the order of the full category list; a category listed twice in
                // ServiceCanDo produces two buttons.
                var categories = (await ServiceCategoryServices.GetServiceCategoriesAsync())
                    .Join(user.ServiceCanDo,
                        cat => cat.Id,
                        usedCat => usedCat.ServiceCategoryId,
                        (cat, usedCat) => cat);

                foreach (var cat in categories)
                {
                    string nameToUse = string.Empty;
                    // The current language is read for each category and is initialised on first
                    // use when it is unset.
                    var lang = LanguageServices.Instance.CurrentThreadLangage ?? await LanguageServices.Instance.InitCurrentThreadLanguageAsync();

                    // Language names containing "tn" get the Arabic name and those containing "fr"
                    // get the French one; "tn" is checked first, and any other language gets the
                    // default name.
                    if (lang.Name.Contains("tn"))
                    {
                        nameToUse = cat.Name_AR;
                    }
                    else if (lang.Name.Contains("fr"))
                    {
                        nameToUse = cat.Name_FR;
                    }
                    else
                    {
                        nameToUse = cat.Name;
                    }

                    // Each button carries its category Id as CommandParameter, which
                    // ChooseCategoryCommand casts back to int.
                    AddModifyPromo_Page.CatStack.Children.Add( new CheckButtonWithImage()
                    {
                        Text = nameToUse,
                        ImageSource = cat.IconURI,
                        Command = ChooseCategoryCommand,
                        CommandParameter = cat.Id,
                    });
                }
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, nameof(AddPromo_ViewModel), nameof(InitAvailableCategories));
            }
        }
        /// <summary>
        /// Counts new and old pictures together. Because each slot's picture sits in only one list,
        /// this equals the number of filled slots: an edited promo with server pictures in slots 0
        /// and 1, where slot 1 is replaced, gives 1 old plus 1 new, so 2.
        /// </summary>
        private int GetTotalPictures()
        {
            int total = 0;
            if (PromoPictures is not null)
                total += PromoPictures.Count;
            if (OldPromoList is not null)
                total += OldPromoList.Count;

            return total;
        }

        #endregion
    }
}
