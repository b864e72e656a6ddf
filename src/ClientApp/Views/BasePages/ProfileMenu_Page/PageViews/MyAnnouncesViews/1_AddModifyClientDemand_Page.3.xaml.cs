/*
 * Builds the add-or-edit form for a client service demand. The constructor binds each Edittext
 * field to a fixed child of TitleStack, DesctStack or AddrStack, then either resets the binding
 * context for a new demand or prefills the fields from the existing ClientDemand. The first
 * gallery slot, pic_0, is wired so that picking, cropping or closing an image rewrites
 * clientDemandItem.ResourceToSendCollection, where each main image is paired with a thumbnail
 * entry whose file name shares one GUID. OnAppearing loads the member's saved locations while the
 * list is empty, and AllValidatableEdittexts combines every field validator with checks on
 * description, address, locations and selected subcategories.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Edittext;
using Bridario.MobileApp.Client.AppToolKit.Controls.View.ViewButton;
using Bridario.MobileApp.Client.AppToolKit.Models;
using Bridario.MobileApp.Client.AppToolKit.Models.Modal;
using Bridario.MobileApp.Client.AppToolKit.Models.Misc;
using Bridario.MobileApp.Client.AppToolKit.Options;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Bridario.MobileApp.Client.AppToolKit.Services.API;

using static Bridario.MobileApp.Client.Core.PublicEnums.CommonEnums;
using static Bridario.MobileApp.Client.Core.PublicConstants.CommonConstant;
using static Bridario.MobileApp.Client.AppGlobal.conf.GlobalConf;

using static Bridario.MobileApp.Client.AppToolKit.Utils.CommonUtil;
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using Bridario.MobileApp.Client.AppToolKit.Service.APIs;
using Bridario.MobileApp.Client.AppToolKit.Service;
using Bridario.MobileApp.Client.AppToolKit.Services.UserAuth;
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckableItem.CheckableHorizontalItem;
using Bridario.MobileApp.Client.Core.DTOs.StoreParamsDTO;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews
{
    public partial class AddModifyClientDemand_Page : ContentPage
    {
        /// <summary>
        /// Default title text for a new demand, written into the title field by initTitle;
        /// GetSpecialTitle is asked for a different variant when creating than when editing.
        /// </summary>
        private string mainTitleTextSt = null;
        /// <summary>
        /// Localized label for the main action, taken from a different localized entry for a new
        /// demand than for an edit.
        /// </summary>
        private string mainActionBtnSt = null;

        /// <summary>
        /// Field controls. Each is bound once by its init method to a fixed child index, and the
        /// constructor's prefill and AllValidatableEdittexts dereference all seven, so every init
        /// method must run before either.
        /// </summary>
        private Edittext titleEdittext = null;
        private Edittext maxPriceEdittext = null;
        private Edittext minPriceEdittext = null;
        private Edittext desctEdittext = null;
        private Edittext addrEdittext = null;
        private Edittext criticalStateEdittext = null;
        private Edittext proofTypeEdittext = null;


        /// <summary>
        /// Item being created or edited. A null ClientDemand means a new demand, and that single
        /// check selects new versus edit behavior throughout the page. ResourceToSendCollection
        /// holds the image and thumbnail entries to send.
        /// </summary>
        private ClientDemandItem clientDemandItem = null;

        /// <summary>
        /// Order matters here: InitializeComponent must create the XAML stacks before any init
        /// method indexes their children, and every field must be bound before the prefill branch
        /// below writes default values into them.
        /// </summary>
        public AddModifyClientDemand_Page(ClientDemandItem _clientDemandItem)
        {
          
            clientDemandItem = _clientDemandItem;

            InitializeComponent();

            // The returned title is only applied for a new demand, inside initTitle.
            mainTitleTextSt = Bridario.MobileApp.Client.ClientApp.Views.Misc.Especes.Base_PageSpeces.GetSpecialTitle(clientDemandItem.ClientDemand == null ? 4 : 5);
            mainActionBtnSt = clientDemandItem.ClientDemand == null ? SoundMgr.Instance.GetSoundLocalized(16) : SoundMgr.Instance.GetSoundLocalized(485);

            // Runs before the fields so that an edited demand's stored images are appended to
            // ResourceToSendCollection before the page first appears.
            InitAnnounceGalleriePicItems();
           

            // Both price fields must exist before the edit branch below writes formatted prices
            // into them.
            initMaxPrice();
            initMinPrice();

            initDesct();
            initAddr();

            initCriticalState();
            initProofTypes();



            // The new-demand path needs both an inherited MyAnnounceItem binding context and no
            // existing demand; every other combination takes the edit path, which reads the
            // existing demand's values.
            if (BindingContext is MyAnnounceItem announce && clientDemandItem.ClientDemand == null)//When am new  | new manage BindableObject 
            {
                // The flag is cleared on the inherited item before it is replaced, so anything
                // else that still holds that shared item also sees creation mode.
                announce.isModifyAnnounce = false;
                // we need to reinit  the   myAnnounceItem    becoz, it's Initialize once on App lunch centraly
                this.BindingContext = new MyAnnounceItem();
                // With no existing demand, initTitle writes mainTitleTextSt as the default title.
                initTitle(null);
            }
            else
            {
                //set current location's choose on map
                if (string.IsNullOrEmpty(clientDemandItem.ClientDemand.Address) == false)
                {
                    // Only a non-empty saved address replaces the field's default value.
                    addrEdittext.InnerTextDefaultValue2 = clientDemandItem.ClientDemand.Address;
                }


                // Binds the title field with edit-mode captions; initTitle writes the default
                // title text only on the new-demand path.
                initTitle(clientDemandItem.ClientDemand.Title);
              

                //Price
                if (  Math.Abs( clientDemandItem.ClientDemand.MaxPrice)  >  0)
                    maxPriceEdittext.InnerTextDefaultValue2 = clientDemandItem.ClientDemand.MaxPrice.ToString("N2"); 
                // As for the maximum above, a price whose absolute value is 0 leaves the field
                // blank so the placeholder shows; any other value uses N2, e.g. 1500 becomes
                // "1,500.00" under an en-US culture.
                if ( Math.Abs( clientDemandItem.ClientDemand.MinPrice) >  0)
                    minPriceEdittext.InnerTextDefaultValue2 = clientDemandItem.ClientDemand.MinPrice.ToString("N2");



                // Optional text fields keep their own default when the saved value is null or
                // empty.
                if (!string.IsNullOrEmpty(clientDemandItem.ClientDemand.CriticalState))
                {
                    criticalStateEdittext.InnerTextDefaultValue2 = clientDemandItem.ClientDemand.CriticalState;
                }


                if (!string.IsNullOrEmpty(clientDemandItem.ClientDemand.AnonceProofType))
                {
                    proofTypeEdittext.InnerTextDefaultValue2 = clientDemandItem.ClientDemand.AnonceProofType;
                }
                // The proof link is set only when the saved proof file has at least one byte, and
                // it takes the demand's Reference rather than a file path.
                if (clientDemandItem.ClientDemand.ProofTypeBytesFileContent != null && clientDemandItem.ClientDemand.ProofTypeBytesFileContent.Length > 0)
                {
                    ProofTypeLink = clientDemandItem.ClientDemand.Reference;
                }

             


            }



            
        }


        /// <summary>
        /// Holds the title's error text across the awaited location load in OnAppearing.
        /// </summary>
        string titleStr = null;
        /// <summary>
        /// True while OnAppearing awaits the location load, so a second OnAppearing that fires
        /// during that await returns at once instead of starting another load.
        /// </summary>
        bool isWainting = false;
        /// <summary>
        /// Every appearance clears the error text of the title, description and address fields, but
        /// only the location-load branch puts the saved values back.
        /// </summary>
        protected override async void OnAppearing()
        {
            if (isWainting)//On Do it when chose locations
                return;



            // Saved before clearing so that the same three values can be restored once the load
            // finishes.
            titleStr = titleEdittext.InnerTextOnError;
            var descStr = desctEdittext.InnerTextOnError;
            var payAddressStr = addrEdittext.InnerTextOnError;
            titleEdittext.InnerTextOnError = null;
            desctEdittext.InnerTextOnError = null;
            addrEdittext.InnerTextOnError = null;




            // The image helper gets a fixed placeholder location when the first slot has no picked
            // file, otherwise the local path of that file.
            FBImagePickerViewHelper = pic_0.MediaFile == null ? "https://storage/document.png"  :pic_0.MediaFile.Path;

            // Only for a new demand: builds a templated title from the trimmed title text, plus
            // the GetPriceStr text when at least one price field has text.
            if (clientDemandItem.ClientDemand == null)
            FBTitleViewHelper = "%s " + (titleEdittext.Text).Trim() + "%84%s" + ((maxPriceEdittext.Text == null && minPriceEdittext.Text == null) ? "" : " %s" + GetPriceStr());






            // The base call comes after the field and helper updates above, so they are already
            // set when it runs.
            base.OnAppearing();


            // Locations are fetched only while MemberLocations is empty, so a page that holds
            // locations never reloads them; a null result leaves the list empty, and the next
            // appearance tries again.
            if (MemberLocations.Count == 0)//new  call to set locations
            {
                //Hour mapping
                isWainting = true;
                bottomSheet.ActionBtnClicked += delegate
                {

                    //Now we re-wiil not update location details
                }; //set new behavior
                // The result is appended to the existing list instead of replacing it.
                var prevMemberLocations = await loader.LoadAsync(ClientDemandAPI.GetCurrentLocations());
                if (prevMemberLocations != null)
                {
                    MemberLocations.AddRange(prevMemberLocations);
                }

                // Puts back the error texts captured before the await.
                titleEdittext.InnerTextOnError = titleStr;
                desctEdittext.InnerTextOnError = descStr;
                addrEdittext.InnerTextOnError = payAddressStr;


                // Cleared only after the restore so that a reentrant OnAppearing cannot clear the
                // fields again mid-load.
                isWainting = false;
            }

            //to display in home  to adapt
             BottomSheet.s_bottomSheet.IsUpdateGeoInBottomSheet = false;


           
            AnnounceHelper.TriggerAddClientDemandDetails.OnAppearing();


        }

        /// <summary>
        /// Binds titleEdittext to child 0 of TitleStack and sets its captions, placeholder and
        /// length message; the caption gets a trailing asterisk only in edit mode. A throw from the
        /// FieldContentMinLenght setter is logged, and the rest of the setup still runs.
        /// </summary>
        private void initTitle(string titleParam)
        {
            titleEdittext = ((Edittext)TitleStack.Children[0]);

            //main announce title, like "Land for sall"

            titleEdittext.CaptionTitleTextSt = "Titre " + (clientDemandItem.ClientDemand == null ? "" : "de demande de service");
            titleEdittext.CaptionTitleSt = "Titre " + (clientDemandItem.ClientDemand == null ? ($"({mandatoryFieldBageSt})") : (string.Format("({0}) *", mandatoryFieldBageSt)));

            titleEdittext.InnerTextPlaceholderSt = "Entrez le Titre de votre demande de service " + (clientDemandItem.ClientDemand == null ? "pour plus de rapidité" : "");
            titleEdittext.InnerTextValidatorErrorMesgLenghtSt = "Minimum " + FIELD_CONTENT_MIN_LENGHT + " caractères, pour plus de rapidité";

            try
            {

                titleEdittext.FieldContentMinLenght = FIELD_CONTENT_MIN_LENGHT;
            }
            catch (Exception x) { Console.WriteLine(x.Message); }


            // The icon path comes from the IconInfos attribute on the EditDataType member; the
            // price, description, state, proof and address fields use the same lookup.
            titleEdittext.CaptionViewClickBtnIconFile = EditDataType.Title.GetAttribute<IconInfos>().Location;
            // The default title is written only for a new demand.
            if (clientDemandItem.ClientDemand == null)
                titleEdittext.InnerTextDefaultValue2 = mainTitleTextSt;
        }
        /// <summary>
        /// The maximum price field is configured only when the paginated parameter lookup returns
        /// an item whose Code is AnnounceCaracteritics.Title.IncludeNegotiable; otherwise it is
        /// hidden. It is bound in both branches because the constructor and AllValidatableEdittexts
        /// dereference it.
        /// </summary>
        private void initMaxPrice()
        {
            if ((ParameterPageService.Instance.PaginateParameter("", 5, 0, isAdvanceResearch: true) as PaginationResult<ParameterDTO>).Items.Any(itemData => itemData.Code == "AnnounceCaracteritics.Title.IncludeNegotiable"))
            {
                // Index map of TitleStack used by the init methods: 0 title, 1 minimum price, 2
                // maximum price, 3 state, 4 proofs. The XAML child order must match.
                maxPriceEdittext = ((Edittext)TitleStack.Children[2]);

                //MaxPriceStack - Prix max
                maxPriceEdittext.CaptionTitleTextSt = "Prix maximum";
                maxPriceEdittext.CaptionTitleSt = "Prix maximum " + $"({optionalFieldBageSt})"; //NOT requiered field
                maxPriceEdittext.InnerTextPlaceholderSt = "Saisir prix maximum";

                maxPriceEdittext.InnerTextValidatorErrorMesgLenghtSt = "Saisir un prix maximum valid";

                try
                {

                    maxPriceEdittext.FieldContentMinLenght = FIELD_CONTENT_MIN_LENGHT;   //minumum price lenght
                }
                catch (Exception x) { Console.WriteLine(x.Message); }
                maxPriceEdittext.CaptionViewClickBtnIconFile = EditDataType.Price.GetAttribute<IconInfos>().Location;
            }
            else
            {
                maxPriceEdittext = ((Edittext)TitleStack.Children[2]);
                maxPriceEdittext.IsVisible = false;
            }
        }

        /// <summary>
        /// Always visible, unlike the maximum price, and marked as optional in its caption.
        /// </summary>
        private void initMinPrice()
        {
            minPriceEdittext = ((Edittext)TitleStack.Children[1]);

            //MinPriceStack - Prix mini
            minPriceEdittext.CaptionTitleTextSt = "Prix minimum";
            minPriceEdittext.CaptionTitleSt = "Prix minimum " + $"({optionalFieldBageSt})";   //optional field
            minPriceEdittext.InnerTextPlaceholderSt = "Saisir votre prix minimum";
            minPriceEdittext.InnerTextValidatorErrorMesgLenghtSt = "Saisir un minimum valid";

            try
            {

                minPriceEdittext.FieldContentMinLenght = FIELD_CONTENT_MIN_LENGHT;   //minumum price lenght
            }
            catch (Exception x) { Console.WriteLine(x.Message); }
            minPriceEdittext.CaptionViewClickBtnIconFile = EditDataType.Price.GetAttribute<IconInfos>().Location;
        }
        /// <summary>
        /// Prefills the description only when an existing demand has non-empty text; the
        /// ClientDemand null check lets this run unchanged for new demands.
        /// </summary>
        private void initDesct()
        {
            desctEdittext = (((Edittext)DesctStack.Children[0]));

            //DesctStack - Description
            desctEdittext.CaptionTitleTextSt = "Description";
            desctEdittext.CaptionTitleSt = string.Format("Description({0}) *", mandatoryFieldBageSt);
            desctEdittext.InnerTextPlaceholderSt = "Entrez la description de votre demande de service";
            desctEdittext.InnerTextValidatorErrorMesgLenghtSt = "Minimum " + FIELD_CONTENT_MIN_LENGHT + " caractères";

            try
            {
                desctEdittext.FieldContentMinLenght = FIELD_CONTENT_MIN_LENGHT;   //minumum price lenght
            }
            catch (Exception x) { Console.WriteLine(x.Message); }
            desctEdittext.CaptionViewClickBtnIconFile = EditDataType.Description.GetAttribute<IconInfos>().Location;
            if (!String.IsNullOrEmpty(clientDemandItem.ClientDemand == null ? null : clientDemandItem.ClientDemand.Description))
                desctEdittext.InnerTextDefaultValue2 = clientDemandItem.ClientDemand.Description;
        }
        /// <summary>
        /// The state and proof fields both use the Status icon and the same minimum-length rule as
        /// the other text fields.
        /// </summary>
        private void initCriticalState()
        {
            criticalStateEdittext = (Edittext)TitleStack.Children[3];

            //MaxPriceStack - Etat de crirtique
            criticalStateEdittext.CaptionTitleTextSt = "Etat";
            criticalStateEdittext.CaptionTitleSt = "Etat " + $"({optionalFieldBageSt})"; //NOT requiered field
            criticalStateEdittext.InnerTextPlaceholderSt = "Precisez l'état correspondant à votre Critiques";
            criticalStateEdittext.InnerTextValidatorErrorMesgLenghtSt = "Précisez les informations sur l'état";
            try
            {
                criticalStateEdittext.FieldContentMinLenght = FIELD_CONTENT_MIN_LENGHT;   //minumum price lenght
            }
            catch (Exception x) { Console.WriteLine(x.Message); }

            criticalStateEdittext.CaptionViewClickBtnIconFile = EditDataType.Status.GetAttribute<IconInfos>().Location;
        }
        private void initProofTypes()
        {
            proofTypeEdittext = (Edittext)TitleStack.Children[4];

            //MaxPriceStack - Etat de crirtique
            proofTypeEdittext.CaptionTitleTextSt = "Preuves";
            // The caption asks for at least one proof; the only rule this method applies to the
            // field is the minimum length set below.
            proofTypeEdittext.CaptionTitleSt = "Preuves " + $"({"envoyer au moins une preuves"})"; //NOT requiered field
            proofTypeEdittext.InnerTextPlaceholderSt = "Expliquer en quoi consistent les preuves";
            proofTypeEdittext.InnerTextValidatorErrorMesgLenghtSt = "Précisez les informations sur les preuves";
            try
            {
                proofTypeEdittext.FieldContentMinLenght = FIELD_CONTENT_MIN_LENGHT;   //minumum price lenght
            }
            catch (Exception x) { Console.WriteLine(x.Message); }

            proofTypeEdittext.CaptionViewClickBtnIconFile = EditDataType.Status.GetAttribute<IconInfos>().Location;
        }

        /// <summary>
        /// The address field is filled from location selection rather than typing, and its
        /// minimum-length check is replaced through customEditTextValidator.
        /// </summary>
        private void initAddr()
        {
            addrEdittext = (Edittext)AddrStack.Children[0];
            addrEdittext.CaptionTitleSt = string.Format("Mon Adresse({0})",
                                                         mandatoryFieldBageSt);//Always required Field
            //Set Address    of  service provider
            addrEdittext.CaptionViewClickBtnIconFile = EditDataType.Location.GetAttribute<IconInfos>().Location;
            // Read-only prevents typed input, so the text changes only through location selection.
            addrEdittext.IsReadOnly = true;//Read only to aviod TextChanged event

            addrEdittext.InnerTextPlaceholderSt = null; //ignore

            //Special  behavior for a custom validator
            customEditTextValidator(addrEdittext, async delegate
            {
                //Just an indication that it's automatic location mapping
                if (BottomSheet.s_bottomSheet.IsUpdateGeoInBottomSheet)//For location wich is filled manualy ,the check is done in modal page
                    addrEdittext.InnerTextValidateOnError(true); // display error

                if (BottomSheet.s_bottomSheet.IsUpdateGeoInBottomSheet == false)
                    GetLocationInMetter(addrEdittext, false/*Display location now even if it is changed before for verification*/);
            });

         


        }

        /// <summary>
        /// Installs a validator whose result depends only on
        /// BottomSheet.s_bottomSheet.IsUpdateGeoInBottomSheet: true while the bottom sheet is in
        /// automatic geo-update mode, false otherwise. The field's text is not inspected.
        /// </summary>
        private void customEditTextValidator(Edittext editText, Action action)
        {
            //Special  behavior for a custom validator

            editText.InnerTextMinLenghtValidator = async delegate
            {
                //Just an indication that it's automatic location mapping
                if (BottomSheet.s_bottomSheet.IsUpdateGeoInBottomSheet)//For location wich is filled manualy ,the check is done in modal page
                {
                    
                    // Per the existing comments, true means the error is displayed.
                    return true;//Display error
                }
                else
                    return false;

            };

           
        }


      


        /// <summary>
        /// This annonce Galery Item will hold the 4 main images of the related Annonce  item
        /// </summary>
        private void InitAnnounceGalleriePicItems()
        {
            //Setup image list

            pic_0.GalleryPosition = 0;
            // Keeps any close icon already set in XAML.
            if (pic_0.CloseIcon == null)
            pic_0.CloseIcon = "close_icon.png";
            // The slot's complementary button never shows its text.
            pic_0.ComplementaryBtnTextDisplayMode = ComplementaryBtnTextDisplayMode.ALWAYS_HIDE;
            // The picking and cropping flow lives in GalleriePic_ComplementaryBtnClickedAsync,
            // which receives this GalleryItem as param.
            pic_0.ComplementaryBtnClickedAsync += async (param) =>
            {
                await GalleriePic_ComplementaryBtnClickedAsync(param);
            };
            // Closing removes the parent StackLayout child at GalleryPosition + 1 and the resource
            // entry at GalleryPosition; for pic_0 these are child 1 and entry 0. It then clears
            // the slot's link and file.
            pic_0.CloseBtnClicked += (pos, sender) =>
            {
                var galleryItem = sender as GalleryItem;

                //Clear image source
                (galleryItem.Parent as StackLayout).Children.RemoveAt(galleryItem.GalleryPosition + 1);
                clientDemandItem.ResourceToSendCollection.RemoveAt(galleryItem.GalleryPosition);

                galleryItem.ResourceLink = null;
                galleryItem.MediaFile = null;

                // Flipping the bool each time guarantees the property value changes, which prompts
                // views bound to RefreshViewProperty to refresh.
                catStack.SetValue(RefreshViewCollection.RefreshViewProperty, !((bool)catStack.GetValue(RefreshViewCollection.RefreshViewProperty)));
            };


            pic_0.ShadowMode = GalleryPic.ShadowModeOff;
            // When editing, the slot shows the demand's stored resource reference.
            pic_0.ResourceLink = clientDemandItem.ClientDemand == null ? null : clientDemandItem.ClientDemand.ResourceReference;
            Console.WriteLine("LinkTosets="+ pic_0.ResourceLink);
            pic_0.BytesFile = null;
            // ElementAtOrDefault gives null on an empty collection. This reads entry 0 before the
            // edited demand's images are appended below.
            pic_0.MediaFile = clientDemandItem.ResourceToSendCollection.ElementAtOrDefault(0);
            // Each image of an edited request gets its own GUID, shared only with its thumbnail,
            // so their names stay distinct.
            var uniqueID = Guid.NewGuid().ToString("n");
            if (clientDemandItem.ClientDemand != null)
                foreach (var _images in clientDemandItem.ClientDemand.Resources)
                {
                    uniqueID = Guid.NewGuid().ToString("n");
                    // File name pattern: "AnnounceFile_" + a random six-digit number + "_" + the
                    // GUID + "." + the image extension, e.g. AnnounceFile_482913_<guid>.<ext>; the
                    // thumbnail inserts ".thumb" before the extension.
                    clientDemandItem.ResourceToSendCollection.Add(new MediaFile2()
                    {
                        Path = _images.Path,
                        BytesFile = _images.BytesFile,
                        ResourceType = ResourceType.Images,
                        FileName = ("AnnounceFile_" + new Random().Next(100000, 999999).ToString() + "_" + uniqueID + "." + ResourceType.Images.GetAttribute<FileExtensionInfos>().FileExtension)
                    });

                    // A thumbnail is appended only when the source has a thumbnail path, directly
                    // after its image, so the entries alternate image and thumbnail whenever every
                    // image has one.
                    if (!string.IsNullOrEmpty(_images.ThumbnailPath))
                        clientDemandItem.ResourceToSendCollection.Add(new MediaFile2()
                        {

                            Path = _images.ThumbnailPath,
                            BytesFile = _images.ThumbnailBytesFile,
                            IsThumbnailFile = true,
                            ResourceType = ResourceType.Images,
                            FileName = ("AnnounceFile_" + new Random().Next(100000, 999999).ToString() + "_" + uniqueID + ".thumb." + ResourceType.Images.GetAttribute<FileExtensionInfos>().FileExtension)
                        });
                }



        }







        /// <summary>
        /// Two flows run in sequence. If the slot already holds a media file, a file picker
        /// replaces it first; the gallery-and-crop flow then opens in every case. Each flow removes
        /// the entry at GalleryPosition and the thumbnail whose Path equals the old
        /// ImageThumbnailer, then appends a new image-and-thumbnail pair sharing one GUID.
        /// </summary>
        public async System.Threading.Tasks.Task GalleriePic_ComplementaryBtnClickedAsync(object param)
        {
            //Process according to param GalleryItem.ComplementaryBtnEventEnumType

            GalleryItem galleryItem = param as GalleryItem;
            // Gives haptic feedback before any picker opens.
            SoundMgr.Instance.VibrationProcess();
            Console.WriteLine("BasePageAdd====PostionIndex=>" + galleryItem.GalleryPosition);

            if (galleryItem.MediaFile != null)
            {
                // The picked file is used as is; nothing is changed unless SetSelectedImages
                // accepts its path and the file opens.
                var filePicker = await DependencyService.Get<IFilePicker>().StartPickingFileAsync(ResourceType.Images);//Chose image
                var capturedPic = filePicker.SelectedFile;

                //Call media picker
                try
                {
                    DependencyService.Get<IImageCrop>().ReleaseMemoryImage();

                    if (DependencyService.Get<IImageCrop>().SetSelectedImages(capturedPic.Path)
                              && await capturedPic.OpenReadAsync() != null)
                    {
                        Console.WriteLine("GalleriePic_ComplementaryBtnClickedAsync======>" + galleryItem.GalleryPosition);
                        galleryItem.MediaFile = capturedPic;
                        //To get image path Replace

                        //Thumbnail on position 0
                        var oldThumbnail = galleryItem.ImageThumbnailer;

                        //Clear images in other position by the new thumbnail path and byte[] file , but update main image 
                        clientDemandItem.ResourceToSendCollection.RemoveAt(galleryItem.GalleryPosition);

                        //Remove related thumbnails on other position if exist
                        var oldThumbnailImage = (from thumbnails in clientDemandItem.ResourceToSendCollection
                                                 where thumbnails.IsThumbnailFile && thumbnails.Path == oldThumbnail
                                                 select thumbnails).FirstOrDefault();

                        Console.WriteLine("GalleriePic_ComplementaryBtnClickedAsync_XX======>" + oldThumbnailImage);
                        // The old thumbnail is removed only if an entry with its path exists.
                        if (oldThumbnailImage != null)
                            clientDemandItem.ResourceToSendCollection.Remove(oldThumbnailImage);

                        // Clears the slot's old references before the new pair is added.
                        galleryItem.ResourceLink = null;
                        galleryItem.ThumbnailImageLink = null;
                        galleryItem.BytesFile = null;
                        galleryItem.ImageThumbnailer = null;

                        //Add new thumbnail and image inf
                        var uniqueFileIndexId = Guid.NewGuid().ToString("n");


                        // Awaited before building the entries because the thumbnail entry reads
                        // capturedPic.Thumbnailer.
                        await capturedPic.GetImageThumbnailer();


                        // The new pair is appended at the end of the collection, not reinserted at
                        // GalleryPosition.
                        clientDemandItem.ResourceToSendCollection.Add(new MediaFile2()
                        {
                            Path = capturedPic.Path,
                            BytesFile = capturedPic.BytesFile,
                            ResourceType = ResourceType.Images,
                            FileName = ("AnnounceFile_" + new Random().Next(100000, 999999).ToString() + "_" + uniqueFileIndexId
                                                       + "." + ResourceType.Images.GetAttribute<FileExtensionInfos>().FileExtension)
                        });
                        // Thumbnail bytes are read only when the thumbnailer's image source is a
                        // StreamImageSource; any other source type leaves BytesFile null.
                        clientDemandItem.ResourceToSendCollection.Add(new MediaFile2()
                        {
                            Path = capturedPic.Thumbnailer.ThumbnailPath,
                            BytesFile = capturedPic.Thumbnailer.FormsImageSource as StreamImageSource == null ? null as byte[] : await ReadStreamImageBytesAsync(capturedPic.Thumbnailer.FormsImageSource as StreamImageSource),
                            IsThumbnailFile = true,
                            ResourceType = ResourceType.Images,
                            FileName = ("AnnounceFile_" + new Random().Next(100000, 999999).ToString() + "_" + uniqueFileIndexId
                                                    + ".thumb." + ResourceType.Images.GetAttribute<FileExtensionInfos>().FileExtension)
                        });

                        galleryItem.ResourceLink = null;//We need this line for Binding to chage
                        galleryItem.MediaFile = capturedPic;//We need this line for Binding to chage

                        // The toast names the first main-image and first thumbnail entries in the
                        // collection. Because new pairs are appended, these are the newly added
                        // pair only when no earlier image entries remain.
                        var mgs = "'{0}' et '{1}' sont les photos actuellement selectionnées pour les images 'Arrière Plan' et 'Aperçu'";
                        DependencyService.Get<IToastMessage>().LongAlert(string.Format(mgs,
                            (from battery in clientDemandItem.ResourceToSendCollection
                             where battery.ResourceType == ResourceType.Images && battery.IsThumbnailFile == false
                             select battery.FileName).FirstOrDefault() ?? null,

                            (from battery in clientDemandItem.ResourceToSendCollection
                             where battery.ResourceType == ResourceType.Images && battery.IsThumbnailFile == true
                             select battery.FileName).FirstOrDefault() ?? null)
                            );

                        // Forces bound views to refresh, as in the close handler.
                        catStack.SetValue(RefreshViewCollection.RefreshViewProperty, !((bool)catStack.GetValue(RefreshViewCollection.RefreshViewProperty)));
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the picker flow is logged, and the gallery flow below still
                    // runs.
                    Console.WriteLine(ex.StackTrace);
                }




            }

            //Open image
            DependencyService.Get<IImageCrop>().OpenGallery(result =>
            {
                // Item1 tells whether an image came back, and Item2 is its path as a string.
                if (!result.Item1)
                {
                    // Nothing geted from memory
                    return;
                }
                else
                {
                    //Crop selected image

                    DependencyService.Get<IImageCrop>().CropImage(finalFilePath =>
                    {
                        // Item1 is already true here, so a non-empty Item2 selects the crop result
                        // finalFilePath. An empty Item2 falls back to Item2 itself, which leaves
                        // croppedImagePath empty and skips the update.
                        var croppedImagePath = "";

                        //new image cropped
                        if (!string.IsNullOrEmpty(result.Item2) && result.Item1)//Image is selected
                            croppedImagePath = finalFilePath;
                        else
                            croppedImagePath = result.Item2;

                        if (!string.IsNullOrEmpty(croppedImagePath))
                        {
                            Console.WriteLine("GalleriePic_ComplementaryBtnClickedAsync======>" + galleryItem.GalleryPosition);
                            galleryItem.ImageIconFile = croppedImagePath;
                            //To get image path Replace

                            //Thumbnail on position 0
                            var oldThumbnail = galleryItem.ImageThumbnailer;

                            //Clear images in other position by the new thumbnail path and byte[] file , but update main image 
                            if (galleryItem.GalleryPosition < clientDemandItem.ResourceToSendCollection.Count)
                                clientDemandItem.ResourceToSendCollection.RemoveAt(galleryItem.GalleryPosition);

                            //Remove related thumbnails on other position if exist
                            var oldThumbnailImage = (from thumbnails in clientDemandItem.ResourceToSendCollection
                                                     where thumbnails.IsThumbnailFile && thumbnails.Path == oldThumbnail
                                                     select thumbnails).FirstOrDefault();

                            // Same removal rule as the picker flow: drop the old thumbnail only if
                            // a matching entry exists.
                            Console.WriteLine("GalleriePic_ComplementaryBtnClickedAsync_XX======>" + oldThumbnailImage);
                            if (oldThumbnailImage != null)
                                clientDemandItem.ResourceToSendCollection.Remove(oldThumbnailImage);

                            galleryItem.ResourceLink = null;
                            // ImageIconFile is cleared here, so the thumbnail entry below uses the
                            // cropped path. This callback has no try around it.
                            galleryItem.ImageIconFile = null;
                            galleryItem.ThumbnailImageLink = null;
                            galleryItem.BytesFile = null;
                            galleryItem.ImageThumbnailer = null;

                            //Add new thumbnail and image inf
                            var uniqueFileIndexId = Guid.NewGuid().ToString("n");

                            // Both new entries read the full bytes of the same cropped file, so
                            // the thumbnail entry carries the whole image and differs only in its
                            // flag and its ".thumb" file name.
                            clientDemandItem.ResourceToSendCollection.Add(new MediaFile2()
                            {
                                Path = croppedImagePath,
                                BytesFile = File.ReadAllBytes(croppedImagePath),
                                ResourceType = ResourceType.Images,
                                FileName = ("AnnounceFile_" + new Random().Next(100000, 999999).ToString() + "_" + uniqueFileIndexId
                                                           + "." + ResourceType.Images.GetAttribute<FileExtensionInfos>().FileExtension)
                            });
                            clientDemandItem.ResourceToSendCollection.Add(new MediaFile2()
                            {
                                Path = croppedImagePath,
                                BytesFile = File.ReadAllBytes(croppedImagePath),
                                IsThumbnailFile = true,
                                ResourceType = ResourceType.Images,
                                FileName = ("AnnounceFile_" + new Random().Next(100000, 999999).ToString() + "_" + uniqueFileIndexId
                                                        + ".thumb." + ResourceType.Images.GetAttribute<FileExtensionInfos>().FileExtension)
                            });
                            // Logs every entry's path after the update.
                            foreach (var itemData in clientDemandItem.ResourceToSendCollection)
                            {
                                Console.WriteLine("Cropeed Image: " + itemData.Path);
                            }


                            // Setting the link after the clears above makes the slot show the
                            // cropped file.
                            galleryItem.ResourceLink = croppedImagePath;

                            //Delete file when aplication is killed
                            GetCurrentApp().Destroying +=
                                (object sender, EventArgs argsx) => { if (File.Exists(croppedImagePath)) File.Delete(croppedImagePath); };


                            // Same report as the picker flow: the first main-image and first
                            // thumbnail file names in the collection.
                            var mgs = "It' are '{0}' et '{1}' sont les photos actuellement selectionnées pour les images 'Arrière Plan' et 'Aperçu'";
                            DependencyService.Get<IToastMessage>().LongAlert(string.Format(mgs,
                                (from battery in clientDemandItem.ResourceToSendCollection
                                 where battery.ResourceType == ResourceType.Images && battery.IsThumbnailFile == false
                                 select battery.FileName).FirstOrDefault() ?? null,

                                (from battery in clientDemandItem.ResourceToSendCollection
                                 where battery.ResourceType == ResourceType.Images && battery.IsThumbnailFile == true
                                 select battery.FileName).FirstOrDefault() ?? null)
                                );

                            // Forces bound views to refresh.
                            catStack.SetValue(RefreshViewCollection.RefreshViewProperty, !((bool)catStack.GetValue(RefreshViewCollection.RefreshViewProperty)));

                        }


                    });
                }
            });


        }

        /// <summary>
        /// Copies the whole image stream into memory and returns the bytes. The call cannot be
        /// cancelled, and both streams are disposed when the using blocks end.
        /// </summary>
        private static async System.Threading.Tasks.Task<byte[]> ReadStreamImageBytesAsync(StreamImageSource source)
        {
            using (var stream = await source.Stream(System.Threading.CancellationToken.None))
            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory);
                return memory.ToArray();
            }
        }



        /// <summary>
        /// Finds the tapped view (a View2's ClickedBtn, otherwise the sender) and acts only when
        /// its parent is a ParentSubCatItem. It then stores that item in SelectedParentSubCateg and
        /// opens a multiple-list Category_Page modally for adding an announce.
        /// </summary>
        private void OnTapped(object sender, EventArgs e)
        {
            //Note that we get these datas in main display when user click on a search button
            var tappedItemContainer = sender as Xamarin.Forms.View;
            var tappedItem = (tappedItemContainer is View2) ? (tappedItemContainer as View2).ClickedBtn : tappedItemContainer;
            ParentSubCatItem parentSubCatItem = null;

            if (tappedItem.Parent is ParentSubCatItem)
                parentSubCatItem = (tappedItem.Parent as ParentSubCatItem);

            if (parentSubCatItem != null)
            {
                SelectedParentSubCateg = parentSubCatItem;
                Category_Page page = null;
                if (PersonalInfoService.Instance.IsServiceCategory)
                {
                    page = new Category_Page(BaseNavigationContainer.GetCurrentPage(), CategoryListType.MultipleList, AddSearchType.ForAddAnnounce);
                }
                else
                    page = new Category_Page(BaseNavigationContainer.GetCurrentPage(), CategoryListType.MultipleList, AddSearchType.ForAddAnnounce);
                // The page title is set only when showRecentCategory is true.
                page.Title = showRecentCategory ? SoundMgr.Instance.GetSoundLocalized(127) : null;
                // Set before opening the page so the bottom sheet shows only the current-location
                // map.
                BottomSheet.s_bottomSheet.IsShowCurrentLocationMapOnly = true;
                OpenPageAsModalAsync(page);
            }
        }


        /// <summary>
        /// Validate all edittext which are not null
        /// </summary>
        /// <returns></returns>
        public bool AllValidatableEdittexts()
        {
            // A field passes when InnerTextValidate returns false; a price field also passes when
            // its entry text is null. Because && short-circuits, the fields after the first
            // failing one are not validated.
            bool isValidatableEdittexts = !titleEdittext.InnerTextValidate() &&
                                          (!maxPriceEdittext.InnerTextValidate() || maxPriceEdittext.InnerTextEntry.Text == null) &&
                                         (!minPriceEdittext.InnerTextValidate() || minPriceEdittext.InnerTextEntry.Text == null) &&
                                            !desctEdittext.InnerTextValidate() && !addrEdittext.InnerTextValidate() &&
                                            !criticalStateEdittext.InnerTextValidate() && !proofTypeEdittext.InnerTextValidate();

            // Second gate: empty description or address text, no saved locations, or no selected
            // subcategory forces the result to false, whatever the validators returned.
            if (string.IsNullOrEmpty(desctEdittext.InnerTextEntry.Text)
               || string.IsNullOrEmpty(addrEdittext.InnerTextEntry.Text)
               || MemberLocations.Count == 0
               || ParentSubCatItemIdList.Count == 0)
            {
                if (string.IsNullOrEmpty(desctEdittext.InnerTextEntry.Text))
                {
                    // Switching the selection flag on and then off produces a select-and-deselect
                    // change on the field without leaving it selected.
                    desctEdittext.IsFielSelected = true;
                    desctEdittext.IsFielSelected = false;
                }

                // The address field is flagged for missing locations, not for empty address text.
                if (MemberLocations.Count == 0)
                {
                    addrEdittext.IsFielSelected = true;
                    addrEdittext.IsFielSelected = false;
                }


                // The highlights above cover only a missing description and missing locations; an
                // empty address or an empty subcategory list fails without any highlight.
                isValidatableEdittexts = false;
            }



            return isValidatableEdittexts;
        }


    }
}
