/*
 * Loads the user's promos page by page and lays them out two per horizontal row inside the page's
 * static PromoStack. It also exposes commands for adding, refreshing, switching visibility and
 * opening a promo. The constructor starts loading page 1 through Init. Init fetches a page,
 * records HasNextPage, sets the empty state through InitAddPromoButton and hands the items to
 * InitPromoStackAsync. PageIndex, HasNextPage and IsProviderMoreRunning are shared by Init and the
 * load-more and refresh commands: load-more raises PageIndex before calling Init, while refresh
 * clears the stack and resets PageIndex to 1 first.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.PromoItem;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels
{
    public class MyPromo_ViewModel : BaseViewModel
    {
        private GridLength gridRowHeight;
        private bool isEmpty;
        private Xamarin.Forms.Command goToAddNewPromo;
        private bool isProviderMoreRunning;
        private Xamarin.Forms.Command refreshCommand;
        private Xamarin.Forms.Command isPromoEnableCommand;
        private Xamarin.Forms.Command promoClickedCommand;
        /// <summary>
        /// Static, so each new instance replaces it, and the command then works on the latest
        /// instance's paging state.
        /// </summary>
        public static Xamarin.Forms.Command ProviderMoreCommandRef { get; set; }
        #region Properties
        /// <summary>
        /// Starts false, so load-more does nothing until a page response has reported that more
        /// pages exist.
        /// </summary>
        private bool HasNextPage { get; set; } = false;
        /// <summary>
        /// The page last requested; InitAddPromoButton reads it to tell the first page from later
        /// ones.
        /// </summary>
        private int PageIndex { get; set; } = 1;
        public GridLength GridRowHeight
        {
            get { return gridRowHeight; }
            set { SetProperty(ref gridRowHeight, value, nameof(GridRowHeight)); }
        }
        public bool IsEmpty
        {
            get { return isEmpty; }
            set { SetProperty(ref isEmpty, value, nameof(IsEmpty)); }
        }
        public Xamarin.Forms.Command GoToAddNewPromo
        {
            get { return goToAddNewPromo; }
            set { SetProperty(ref goToAddNewPromo, value, nameof(GoToAddNewPromo)); }
        }
        public bool IsProviderMoreRunning
        {
            get { return isProviderMoreRunning; }
            set { SetProperty(ref isProviderMoreRunning, value, nameof(IsProviderMoreRunning)); }
        }
        public Xamarin.Forms.Command RefreshCommand
        {
            get { return refreshCommand; }
            set { SetProperty(ref refreshCommand, value, nameof(RefreshCommand)); }
        }
        public Xamarin.Forms.Command IsPromoEnableCommand
        {
            get { return isPromoEnableCommand; }
            set { SetProperty(ref isPromoEnableCommand, value, nameof(IsPromoEnableCommand)); }
        }
        public Xamarin.Forms.Command PromoClickedCommand
        {
            get { return promoClickedCommand; }
            set { SetProperty(ref promoClickedCommand, value, nameof(PromoClickedCommand)); }
        }
        #endregion

        #region Constructor
        public MyPromo_ViewModel()
        {
            Init();
            GoToAddNewPromo = new Xamarin.Forms.Command(async () =>
            {
                // IsRunning is passed as a value, read at the moment of the call.
                await AppToolKit.Services.DataServices.PromoServices.AddPromoAsync(IsRunning);
            });
            ProviderMoreCommandRef = new Xamarin.Forms.Command(async () =>
            {
                try
                {
                    // Without HasNextPage it would ask for pages past the end; without the running
                    // flag, repeated triggers during a load would skip page numbers.
                    if (HasNextPage && !IsProviderMoreRunning)
                    {
                        // Raised before Init, so InitAddPromoButton sees a value of 2 or more for
                        // every later page and leaves IsEmpty alone.
                        PageIndex++;
                        // Init is async void and is not awaited; it sets IsProviderMoreRunning at
                        // once, so a second quick call waits until this page is in.
                        Init(PageIndex);
                    }
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    AppServices.TrackServices.TrackException(ex, nameof(MyPromo_ViewModel), nameof(ProviderMoreCommandRef));
                }
            });
            RefreshCommand = new Xamarin.Forms.Command(async () =>
            {
                try
                {
                    IsRefreshing = true;
                    // InitPromoStackAsync only ever appends rows, so the stack must be emptied
                    // here or the reloaded first page would appear under the old rows.
                    MyPromo_Page.PromoStack.Children.Clear();
                    await Task.Delay(10);
                    // The refresh indicator is turned off after a 10 ms pause, before the reload
                    // starts, so it does not stay on while Init runs.
                    IsRefreshing = false;
                    // Reset before Init because InitAddPromoButton uses PageIndex to decide
                    // whether the empty state may change.
                    PageIndex = 1;
                    Init();
                }
                catch (Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, nameof(MyPromo_ViewModel), nameof(RefreshCommand));
                }
            });
            IsPromoEnableCommand = new Xamarin.Forms.Command<PromoItem>(async (promoItem) =>
            {
                try
                {
                    // Sends the switch's new state; only on a true result is the local promo model
                    // updated to match.
                    if (await PromoServices.PutPromoVisibilityAsync(promoItem.Promo.Id, promoItem.IsEnable))
                    {
                        promoItem.Promo.IsVisible = promoItem.IsEnable;
                        await AppServices.ToastServices.DisplayToastAsync(Resources["Updated_successfully"], InfoType.Sucess);
                    }
                    else
                    {
                        // On a false result the switch is flipped back to the opposite of its
                        // current state, so it again shows the server's value.
                        promoItem.Toggled(!promoItem.IsEnable);
                        await AppServices.ToastServices.DisplayToastAsync(Resources["Update_failed"], InfoType.Error);
                    }
                }
                catch (Exception ex)
                {
                    // An exception logs and shows the same failure toast as a false result.
                    AppServices.TrackServices.TrackException(ex, nameof(MyPromo_ViewModel), nameof(IsPromoEnableCommand));
                    await AppServices.ToastServices.DisplayToastAsync(Resources["Update_failed"], InfoType.Error);
                }
            });
            PromoClickedCommand = new Xamarin.Forms.Command<PromoItem>(async promoItem =>
            {
                // IsBusy drops taps that arrive while a previous tap is still being handled, so
                // only one PromoClickedAsync runs at a time.
                if (!IsBusy)
                {
                    IsBusy = true;
                    try
                    {
                        IsRunning = true;
                        await AppToolKit.Services.DataServices.PromoServices.PromoClickedAsync(promoItem);
                        IsRunning = false;
                    }
                    catch (Exception ex)
                    {
                        AppServices.TrackServices.TrackException(ex, nameof(MyPromo_ViewModel), nameof(PromoClickedCommand));
                        IsRunning = false;
                    }
                    // Reached after both the success and the catch path, so an exception does not
                    // leave the command blocked.
                    IsBusy = false;
                }
            });
        }
        #endregion

        #region Methods
        private async void Init(int pageIndex = 1)
        {
            try
            {
                // Cleared again on every path below, including the catch, so load-more is not left
                // blocked after a failed page.
                IsProviderMoreRunning = true;
                var refProviderDetailsResponse = await PromoServices.GetMyPromosAsync(pageIndex);
                if (refProviderDetailsResponse != null)
                {
                    // Taken from each response, so a last page reporting false stops further
                    // load-more calls.
                    HasNextPage = refProviderDetailsResponse.HasNextPage;
                    if (refProviderDetailsResponse.Data != null && refProviderDetailsResponse.Data.Count > 0)
                    {
                        InitAddPromoButton(false);
                        await InitPromoStackAsync(refProviderDetailsResponse.Data);
                    }
                    else InitAddPromoButton(true);
                }
                else InitAddPromoButton(true);
                IsProviderMoreRunning = false;
            }
            catch (Exception ex)
            {
                IsProviderMoreRunning = false;
                AppServices.TrackServices.TrackException(ex, nameof(MyPromo_ViewModel), nameof(Init));
            }
        }
        private void InitAddPromoButton(bool isEmptyValue)
        {
            // Only the first page may change IsEmpty. For example, if page 3 comes back empty,
            // IsEmpty stays false and the height stays 85, so the promos already shown keep their
            // layout.
            if (PageIndex < 2) IsEmpty = isEmptyValue;
            // Height follows IsEmpty, whether set now or on an earlier page: 85 while there are
            // promos, 0 when the list is empty.
            if (!IsEmpty) GridRowHeight = 85;
            else GridRowHeight = 0;
        }
        private async Task InitPromoStackAsync(List<GetPromoResponse> promos)
        {
            try
            {
                // done tells whether the last row built has already been added, so a half-filled
                // trailing row is added exactly once after the loop.
                bool done = false;
                StackLayout refStack = null;
                var comptStack = 0;
                foreach (var p in promos)
                {
                    done = false;
                    // A new horizontal row starts at every even position in the list.
                    if (comptStack == 0) refStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                    refStack.Children.Add(new PromoItem
                    {
                        Promo = p,
                        IsEnableCommand = IsPromoEnableCommand,
                        ClickedCommand = PromoClickedCommand,
                        IsModifyVisibilityEnable = true
                    });
                    comptStack++;
                    // For 3 promos, row [p1,p2] is added after p2 with done true, then [p3] starts
                    // and leaves done false, so the final check adds it. For 2 promos done stays
                    // true and the row is not added twice.
                    if (comptStack == 2)
                    {
                        MyPromo_Page.PromoStack.Children.Add(refStack);
                        comptStack = 0;
                        done = true;
                    }
                    // A 50 ms pause follows each item, so a page of 10 promos takes about half a
                    // second to lay out.
                    await Task.Delay(50);
                }
                // refStack is still null only for an empty list, and then nothing is added.
                if (!done && refStack != null) MyPromo_Page.PromoStack.Children.Add(refStack);
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(MyPromo_ViewModel), nameof(InitPromoStackAsync));
            }
        }
        #endregion
    }
}
