/*
 * Shows the current user's notifications with two levels of paging: whole server pages are cached
 * in AllNotificationList, and NotificationList, the bound list, grows from that cache ten items at
 * a time. InitNotificationList loads page 1 and resets both lists, while ProvideMoreCommandRef
 * reveals the next ten items and fetches the next server page once twenty or fewer cached items
 * are left unshown. NotifTappedCommand acts on a tapped notification by its FunctionType, opening
 * a user or rating view in NotificationPage's shared bottom sheet or pushing a client demand page.
 * The two static command references are replaced by each new instance, so they act on the most
 * recently constructed one.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views.Rate;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Notification_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews;
using Bridario.MobileApp.Client.Core.AggregateModels.ActivityAggregateModels;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Notification_ViewModels
{
    public class NotificationViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so they can be executed without a reference to this instance; both are assigned
        /// in the constructor.
        /// </summary>
        public static Command ProvideMoreCommandRef { get; set; } = null;
        public static Command StartRefreshingNotifCommandRef { get; set; } = null;
        /// <summary>
        /// Every server page fetched so far; NotificationList is kept as a prefix of it, in the
        /// same order.
        /// </summary>
        private List<Activity> AllNotificationList { get; set; } = new List<Activity>();
        ObservableCollection<Activity> notificationList;
        bool isEmpty;
        /// <summary>
        /// True while the first load runs or while ProvideMoreCommandRef appends items.
        /// </summary>
        bool isProviderMoreRunning;
        Command refreshCommand;
        Command notifTappedCommand;

        /// <summary>
        /// Server page already appended to AllNotificationList; page 1 comes from
        /// InitNotificationList.
        /// </summary>
        int CurrentPage { get; set; } = 1;
        /// <summary>
        /// Fetched on first need and reused by later loads and page fetches.
        /// </summary>
        User User { get; set; } = null;

        public NotificationViewModel()
        {

            // InitPage is async void, so the constructor does not wait for the first load.
            InitPage();
            StartRefreshingNotifCommandRef = new Command(async () => { await InitNotificationList(true); });

            // Reveals the next batch from the cache and then tops the cache up; it does not check
            // IsBusy.
            ProvideMoreCommandRef = new Command(async () =>
            {
                try
                {
                    IsProviderMoreRunning = true;

                    // A 500 ms pause with the indicator shown before any items are appended.
                    await Task.Delay(500);

                    // Skipping by the visible count picks up where the list ends; e.g. 25 cached
                    // with 20 shown adds only the last 5.
                    foreach (var notif in AllNotificationList.Skip(NotificationList.Count).Take(10))
                    {
                        NotificationList.Add(notif);
                    }
                    // The indicator is cleared before the server fetch, so that fetch runs with no
                    // indicator shown.
                    IsProviderMoreRunning = false;

                    // Fetch another server page once twenty or fewer cached items remain unshown.
                    // For example, with 30 cached and 10 shown, 20 remain and page 2 is requested.
                    var hasMoreItem = ((AllNotificationList.Count() - NotificationList.Count() <= 20));

                    if (hasMoreItem == true)
                    {
                        // CurrentPage advances before the request and is not rolled back when the
                        // page comes back empty, so the next fetch asks for the page after it.
                        CurrentPage++;

                        if (User is null)
                            User = await UserServices.GetUserAsync();

                        var apiNotifsResult = await UserServices.GetNotificationsAsync(User.Id, CurrentPage, true);

                        if (apiNotifsResult is not null)
                        {
                            // Only non-empty pages are appended to the cache; their items appear
                            // on a later call.
                            if (apiNotifsResult.Data is not null && apiNotifsResult.Data.Count > 0)
                                AllNotificationList.AddRange(apiNotifsResult.Data);
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "ProviderMoreCommandRef");
                }
            });

            RefreshCommand = new Command(async () => { await InitNotificationList(true); });


            // Handles a tap by the notification's FunctionType; types not listed in the switch do
            // nothing beyond the busy toggle.
            NotifTappedCommand = new Command<Activity>(async (Activity notifItem) =>
            {
                try
                {
                    if (IsBusy is false)
                    {
                        IsBusy = true;

                        switch (notifItem.FunctionType)
                        {
                            case ActivityFunctionType.Call:
                                // Call: loads the abbreviated user for FunctionUserId; nothing is
                                // shown if the lookup returns null.
                                var userinfo = await UserServices.GetAbbreviatedUserByIdAsync(notifItem.FunctionUserId);
                                if (userinfo != null)
                                {
                                    // NotificationPage.BottomSheetRef is a static sheet held by
                                    // the page; the view receives this model's current IsRunning
                                    // value.
                                    await NotificationPage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_EXTRA_SMALL, new AbbreviatedUserView(userinfo, this.IsRunning), true);
                                }

                                break;

                            case ActivityFunctionType.ShowRate:

                                // ShowRate: loads the rating by FuntionTargetId and shows its
                                // details in the default-size sheet.
                                var rateresults = await UserServices.GetRateByIdAsync(notifItem.FuntionTargetId);

                                if (rateresults != null)
                                {
                                    await NotificationPage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new GetRateViewDetails(rateresults), true);
                                }

                                break;
                            case ActivityFunctionType.NewClientDemand:

                                // NewClientDemand: loads the demand by FuntionTargetId; unlike the
                                // other cases, a missing result shows an error toast.
                                var clientDemandDetail = await ClientDemandServices.GetClientDemandByIdAsync(notifItem.FuntionTargetId);
                                if (clientDemandDetail != null)
                                {
                                    // The push is discarded rather than awaited, so the delay and
                                    // IsBusy reset follow at once.
                                    _ = Application.Current.MainPage.Navigation.PushAsync(new ClientDemandDetails_Page(clientDemandDetail, true));
                                }
                                else
                                {
                                    await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                                }

                                break;
                        }
                        // IsBusy stays set for 100 ms more, so a quick second tap is still
                        // ignored.
                        await Task.Delay(100);
                        IsBusy = false;
                    }

                }

                catch (Exception ex)
                {
                    // IsBusy is cleared on failure so later taps work; no toast is shown.
                    IsBusy = false;
                    TrackServices.TrackException(ex, "NotificationViewModel", "NotifTappedCommand");

                }
            });
        }

        public ObservableCollection<Activity> NotificationList
        {
            get => notificationList;
            set
            {
                SetProperty(ref notificationList, value);
            }
        }

        /// <summary>
        /// Starts true in InitPage and turns false only when a load returns items.
        /// </summary>
        public bool IsEmpty
        {
            get => isEmpty;
            set
            {
                SetProperty(ref isEmpty, value);
            }
        }
        public bool IsProviderMoreRunning
        {
            get => isProviderMoreRunning;
            set
            {
                SetProperty(ref isProviderMoreRunning, value);
            }
        }

        public Command RefreshCommand
        {
            get => refreshCommand;
            set
            {
                SetProperty(ref refreshCommand, value);
            }
        }

        public Command NotifTappedCommand
        {
            get => notifTappedCommand;
            set
            {
                SetProperty(ref notifTappedCommand, value);
            }
        }

        /// <summary>
        /// Methods for NotificationViewModel Private Use
        /// </summary>
        private async void InitPage()
        {
            // The empty state shows until the first load finds notifications.
            IsEmpty = true;
            await InitNotificationList(false);

        }

        /// <summary>
        /// Loads page 1 and shows its first ten items. A forced refresh shows IsRunning; the first
        /// load shows IsProviderMoreRunning.
        /// </summary>
        private async Task InitNotificationList(bool isForceRefresh)
        {
            try
            {
                if (isForceRefresh == true)
                {
                    IsRunning = true;
                }
                else
                {
                    IsProviderMoreRunning = true;
                }

                if (User is null)
                    User = await UserServices.GetUserAsync();

                if (User != null)
                {
                    // Always requests page 1; isForceRefresh is passed through to the service.
                    var result = await UserServices.GetNotificationsAsync(User.Id, 1, isForceRefresh);


                    // A null result, null Data or an empty page all count as no notifications.
                    if (result is not null && result.Data is not null && result.Data.Count > 0)
                    {
                        this.IsEmpty = false;
                        // Replaces the cache and the visible list rather than merging. CurrentPage
                        // is reset to this page, so later paging continues from page 2.
                        AllNotificationList = result.Data;
                        CurrentPage = 1;
                        // Shows at most ten, e.g. a 25-item page shows items 1 to 10 and leaves 15
                        // in the cache for ProvideMoreCommandRef.
                        this.NotificationList = new ObservableCollection<Activity>(AllNotificationList.Take(10));

                    }
                    else
                    {
                        // The cached and visible lists are left as they were; only the empty flag
                        // is set.
                        this.IsEmpty = true;
                    }
                }
                else
                {
                    // No user, so nothing is requested and only a toast is shown.
                    await ToastServices.DisplayToastAsync(Resources["sorry_something_wrong_refresh"], InfoType.Error);
                }

                if (isForceRefresh == true)
                {
                    IsRunning = false;
                }
                else
                {
                    IsProviderMoreRunning = false;
                }

            }
            catch (Exception ex)
            {

                // On failure both loading indicators are cleared.
                IsRunning = false;
                IsProviderMoreRunning = false;
                // A failure shows the empty state without clearing NotificationList or the cache.
                this.IsEmpty = true;

                TrackServices.TrackException(ex, "IndependentProviderViewModel", "SetProviderListRef");
                await ToastServices.DisplayToastAsync(Resources["problem_getting_notif"], InfoType.Error);
            }
        }
    }

}
