/*
 * Shows promo offers to users flagged as orange users. It loads them page by page from
 * PromoServices into the static PromoStack of OrangePromoPage, filtered by an optional service
 * category. Init reads the current user, sets IsNotOrangeUser and IsProvider, and calls InitPromos
 * only for orange users; InitPromos clears the stack for page 1 and appends later pages. Choosing
 * or removing a category, verifying a valid code and refreshing all end by calling Init again, so
 * the list restarts at page 1 with the current CategoryId. Load-more and refresh are also exposed
 * through the static ProviderMoreCommandRef and RefreshCommandRef.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Tags;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.OrangePromoDTOs;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.Shared.Helpers;
using Bridario.MobileApp.Client.Shared.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels
{
    public class OrangePromoViewModel : BaseViewModel
    {
        #region Constructor
        public OrangePromoViewModel()
        {
            // Blocks load-more until the first Init has either loaded promos or found a user who
            // is not an orange user.
            IsProviderMoreRunning = true;

            // Init is async void, so the constructor does not wait for it; the commands below are
            // created regardless of how Init ends.
            Init();

            #region Refresh Command Implementation
            RefreshCommand = new Command(async () =>
            {
                try
                {
                    IsRefreshing = true;

                    // Cleared here so the list empties at once; InitPromos then reloads page 1.
                    OrangePromoPage.PromoStack.Children.Clear();

                    await Task.Delay(10);

                    IsRefreshing = false;

                    // Not awaited: the user and the promos reload while the command returns.
                    Init();
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(OrangePromoViewModel), nameof(RefreshCommand));
                }
            });
            // Static copy of this instance's refresh command; each new instance overwrites it.
            RefreshCommandRef = RefreshCommand;
            #endregion

            #region ProviderMore Command Reference Implementation
            ProviderMoreCommandRef = new Command(async () =>
            {
                try
                {
                    // With PageIndex 1 this requests page 2 and leaves PageIndex at 2. InitPromos
                    // is async void, so the command does not wait for the page to arrive.
                    if (HasNextPage && !IsProviderMoreRunning)
                    {
                        InitPromos(++PageIndex);
                    }
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), nameof(ProviderMoreCommandRef));
                }
            });
            #endregion

            #region Verify Orange Promo Code Command Implementation
            VerifyOrangePromoCodeCommand = new Command<string>(async (string code) =>
            {
                try
                {
                    // Temporary accounts get the signup alert and no verification request.
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        IsRunning = true;

                        VerifyOrangePromoCodeResponse response = await OrangePromoServices.VerifyOrangePromoCodeAsync(code);

                        // A valid code reruns Init, so IsNotOrangeUser and the promo list reflect
                        // the user as reloaded after the check.
                        if (response.IsValid)
                        {
                            Init();
                        }
                        else if (response.ResponseMsg.Contains("Already Used"))
                        {
                            // The server message is matched by case-sensitive substring. Text
                            // containing "Already Used" gives this warning, text containing
                            // "expired" gives the next one, and anything else gives the generic
                            // error.
                            await ToastServices.DisplayToastAsync(Resources["Promo_code_already_used!"], InfoType.Warrning);
                        }
                        else if (response.ResponseMsg.Contains("expired"))
                        {
                            await ToastServices.DisplayToastAsync(Resources["Promo_code_expired"], InfoType.Warrning);
                        }
                        else
                        {
                            await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                        }

                        // Also reset in the catch, so the indicator goes off after a failed call.
                        IsRunning = false;
                    }
                    else
                    {
                        await GlobalServices.GetSignupAlertAsync();
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    TrackServices.TrackException(ex, nameof(OrangePromoViewModel), nameof(VerifyOrangePromoCodeCommand));
                }
            });
            #endregion

            #region OpenURI Command Implementation
            OpenURICommand = new Command<string>(async (string uri) =>
            {
                try
                {
                    // IsBusy drops taps made while a URI is opening; the 100 ms wait keeps the
                    // guard on briefly after OpenUri returns.
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        // new Uri throws on a null or malformed string, and that case ends in the
                        // error toast below.
                        Device.OpenUri(new Uri(uri));

                        await Task.Delay(100);

                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ProfilePage_ViewModel), nameof(OpenURICommand));
                }
            });
            #endregion

            #region ChooseCategoryId Command Implementation
            ChooseCategoryIdCommand = new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsRunning = true;

                    // The category page receives a callback that runs when a category is picked.
                    // PushAsync itself completes when the page is pushed, not when a category is
                    // chosen.
                    await Application.Current.MainPage.Navigation.PushAsync(new Choose_Service_Categories_Page(true, async (ServiceCategory cat) =>
                    {
                        try
                        {
                            // Not awaited, so the page starts closing while the tag and the filter
                            // below are being set.
                            Application.Current.MainPage.Navigation.PopAsync();

                            // 40 converts to an absolute row height of 40, which shows the tag
                            // row; RemoveCatCommand sets it back to 0.
                            RowDefHeightSelectedCat = 40;

                            OrangePromoPage.SelectedCatStack.IsVisible = true;

                            // Cleared first so that only one category tag is ever shown.
                            OrangePromoPage.SelectedCatStack.Children.Clear();

                            OrangePromoPage.SelectedCatStack.Children.Add(new TagWithRemoval()
                            {
                                Text = GetCatName(cat),

                                Icon = cat.IconURI,

                                RemoveCommand = RemoveCatCommand
                            });

                            // InitPromos reads CategoryId in every promo request, so the filter
                            // also applies to later load-more pages.
                            CategoryId = cat.Id;

                            // Init reloads page 1, which replaces the promos shown.
                            Init();
                        }
                        catch (Exception ex)
                        {
                            TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), $"{nameof(ChooseCategoryIdCommand)}  --> new {nameof(Choose_Service_Categories_Page)} Action");

                            await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                        }

                    })).ConfigureAwait(true);

                    await Task.Delay(100);

                    IsRunning = false;

                    IsBusy = false;
                }
            });
            #endregion

            #region Remove Cat Command Implementation
            RemoveCatCommand = new Command(async () =>
            {
                try
                {
                    // Undoes the choice: the row collapses, CategoryId returns to 0 and the tag
                    // stack is hidden. Init then reloads page 1 with CategoryId 0.
                    RowDefHeightSelectedCat = 0;

                    CategoryId = 0;

                    OrangePromoPage.SelectedCatStack.IsVisible = false;

                    Init();
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), $"{nameof(RemoveCatCommand)}");
                }
            });
            #endregion
        }
        #endregion

        #region Fields
        private bool isProviderMoreRunning;
        private bool isEmpty;
        private bool isProvider;
        private bool isNotOrangeUser;
        private Command refreshCommand;
        private Command openURICommand;
        private Command verifyOrangePromoCodeCommand;
        private GridLength rowDefHeightSelectedCat;
        private Command removeCatCommand;
        private Command chooseCategoryIdCommand;

        /// <summary>
        /// Category filter passed to GetPromosAsync. It is 0 when no category is chosen, both
        /// initially and after RemoveCatCommand.
        /// </summary>
        private int CategoryId { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Runs on creation and after every refresh, valid code and category change. For a user who
        /// is not an orange user, it makes no promo request and leaves any promos already shown as
        /// they are.
        /// </summary>
        private async void Init()
        {
            try
            {
                User user = await UserServices.GetUserAsync();

                IsNotOrangeUser = !user.IsOrangeUser;

                // Any user type other than UserType.User counts as a provider.
                IsProvider = user.Type != UserType.User;

                if (user.IsOrangeUser)
                {
                    InitPromos();
                }
                else
                {
                    IsProviderMoreRunning = false;
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(OrangePromoViewModel), nameof(Init));
            }
        }

        /// <summary>
        /// Loads one page of promos: page 1 replaces the stack's promos, later pages are appended
        /// below them.
        /// </summary>
        private async void InitPromos(int pageIndex = 1)
        {
            try
            {
                // Blocks load-more until this page is handled; it is reset on every exit,
                // including the catch.
                IsProviderMoreRunning = true;

                PagedResponse<GetPromoResponse> promoRes = await PromoServices.GetPromosAsync(pageIndex, CategoryId, GettingListState.News);

                if (promoRes != null)
                {
                    HasNextPage = promoRes.HasNextPage;

                    // Page 1 starts the list and the page count again.
                    if (pageIndex == 1)
                    {
                        OrangePromoPage.PromoStack.Children.Clear();
                        // Keeps PageIndex in step when Init loads page 1, so the next load-more
                        // requests page 2.
                        PageIndex = 1;
                    }

                    // IsRunning is passed as its bool value at the moment of the call, so later
                    // changes to the property do not reach the stack builder.
                    await AppToolKit.Services.DataServices.PromoServices.InitPromoStackAsync(promoRes.Data, OrangePromoPage.PromoStack, IsRunning);

                    // Only an empty first page marks the list empty. Any later page sets IsEmpty
                    // to false, even an empty one, and earlier promos stay shown.
                    IsEmpty = promoRes.Data.Count <= 0 && pageIndex == 1;
                }
                else
                {
                    if (pageIndex == 1)
                    {
                        IsEmpty = true;
                    }
                }

                IsProviderMoreRunning = false;
            }
            catch (Exception ex)
            {
                // After a failure, the list counts as empty only if the stack holds no promos, so
                // a failed later page keeps the earlier ones visible.
                IsEmpty = OrangePromoPage.PromoStack.Children.Count <= 0;
                IsProviderMoreRunning = false;
                TrackServices.TrackException(ex, nameof(OrangePromoViewModel), nameof(InitPromos));
            }
        }

        /// <summary>
        /// Chooses the category name for the current thread language. A name containing "tn" is
        /// checked first and gives Name_AR; otherwise one containing "fr" gives Name_FR; otherwise
        /// Name is used. Any exception gives an empty string.
        /// </summary>
        private string GetCatName(ServiceCategory cat)
        {
            try
            {
                if (LanguageServices.Instance.CurrentThreadLangage.Name.Contains("tn"))
                {
                    return cat.Name_AR;
                }
                else if (LanguageServices.Instance.CurrentThreadLangage.Name.Contains("fr"))
                {
                    return cat.Name_FR;
                }

                return cat.Name;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), nameof(GetCatName));
            }

            return string.Empty;
        }
        #endregion

        #region IsProviderMoreRunning Property
        public bool IsProviderMoreRunning
        {
            get
            {
                return isProviderMoreRunning;
            }

            set
            {
                SetProperty(ref isProviderMoreRunning, value);
            }
        }
        #endregion

        #region IsEmpty Property
        public bool IsEmpty
        {
            get
            {
                return isEmpty;
            }

            set
            {
                SetProperty(ref isEmpty, value);
            }
        }
        #endregion

        #region IsProvider Property
        public bool IsProvider
        {
            get
            {
                return isProvider;
            }

            set
            {
                SetProperty(ref isProvider, value);
            }
        }
        #endregion

        #region IsNotOrangeUser Property
        public bool IsNotOrangeUser
        {
            get
            {
                return isNotOrangeUser;
            }

            set
            {
                SetProperty(ref isNotOrangeUser, value);
            }
        }
        #endregion

        #region RefreshCommand Property
        public Command RefreshCommand
        {
            get
            {
                return refreshCommand;
            }

            set
            {
                SetProperty(ref refreshCommand, value);
            }
        }
        #endregion

        #region OpenURICommand Property
        public Command OpenURICommand
        {
            get
            {
                return openURICommand;
            }

            set
            {
                SetProperty(ref openURICommand, value);
            }
        }
        #endregion

        #region VerifyOrangePromoCodeCommand Property
        public Command VerifyOrangePromoCodeCommand
        {
            get
            {
                return verifyOrangePromoCodeCommand;
            }

            set
            {
                SetProperty(ref verifyOrangePromoCodeCommand, value);
            }
        }
        #endregion

        #region RowDefHeightSelectedCat Property
        public GridLength RowDefHeightSelectedCat
        {
            get
            {
                return rowDefHeightSelectedCat;
            }

            set
            {
                SetProperty(ref rowDefHeightSelectedCat, value);
            }
        }
        #endregion

        #region RemoveCatCommand Property
        public Command RemoveCatCommand
        {
            get
            {
                return removeCatCommand;
            }

            set
            {
                SetProperty(ref removeCatCommand, value);
            }
        }
        #endregion

        #region ChooseCategoryIdCommand Property
        public Command ChooseCategoryIdCommand
        {
            get
            {
                return chooseCategoryIdCommand;
            }

            set
            {
                SetProperty(ref chooseCategoryIdCommand, value);
            }
        }
        #endregion

        #region ProviderMoreCommandRef Property
        /// <summary>
        /// Static: each new instance replaces it with its own load-more command.
        /// </summary>
        public static Command ProviderMoreCommandRef { get; set; }

        /// <summary>
        /// Copied from the last non-null promo response. It stays false until a page has loaded,
        /// and for users who are not orange users it keeps load-more idle.
        /// </summary>
        private bool HasNextPage { get; set; }

        /// <summary>
        /// The page last requested. InitPromos resets it to 1 on page 1, and load-more increments
        /// it before the request.
        /// </summary>
        private int PageIndex { get; set; } = 1;
        #endregion

        #region RefreshCommandRef Property
        /// <summary>
        /// Holds the refresh command of the most recently constructed instance.
        /// </summary>
        public static Command RefreshCommandRef { get; set; }
        #endregion
    }
}
