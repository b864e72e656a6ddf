/*
 * Tests that drive the client app's screens through FormsPlatform inside the shared AppSession and
 * then check the server's in-memory state, always read under its Sync lock. The chat test opens a
 * second SignalR hub connection that acts as the provider's phone, so messages go both ways
 * between that connection and the app's chat view model. The address tests change the current
 * address in two ways: from the quick-switch view, and from the manage page that uses a map.
 * Toasts are cleared per test, so every Toasts.WaitFor only sees toasts raised by that test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.ProfileMenuViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.ProfileMenuViews;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Address;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ChatRoom_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChatRoomPage;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models;
using Host.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.Forms;
using Xunit;
using static Bridario.MobileApp.Client.Tests.Ui;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>Jobs where users exchange with each other or with the operator: chat, addresses,
    /// notifications, promotions, client demands, contact us, documents.</summary>
    [Collection("app")]
    public class ExchangeJobsTests
    {
        /// <summary>
        /// The app session handed in for the "app" collection; its app, web host and server state
        /// carry over from one test to the next.
        /// </summary>
        readonly AppSession session;

        /// <summary>
        /// Clearing the toasts here keeps a toast left by an earlier test from satisfying this
        /// test's Toasts.WaitFor.
        /// </summary>
        public ExchangeJobsTests(AppSession session)
        {
            this.session = session;
            Toasts.Clear();
        }

        /// <summary>A new account, signed in as the sign-up pages leave it (they end the guest mode).</summary>
        Task<User> SignUpAsync(UserType type, string firstName = "Amel") => session.SignUpAsync(type, firstName);

        /// <summary>
        /// Looks up a localized string in the current language, so that button texts and
        /// placeholders are matched as the screen shows them.
        /// </summary>
        static string Text(string key) => LanguageServices.Instance.Resources[key];

        /// <summary>Every element under one, through the logical tree (pages, layouts, views, sheet contents).</summary>

        static T Find<T>(Element root, Func<T, bool> match = null) where T : Element =>
            FormsPlatform.Invoke(() => Tree(root).OfType<T>().FirstOrDefault(v => match == null || match(v)));

        /// <summary>
        /// Copies the user's addresses while the lock is held, so that the returned array can be
        /// inspected while the server goes on changing the live list.
        /// </summary>
        static Server.Address[] AddressesOf(AppSession session, Guid userId)
        {
            lock (session.State.Sync) return session.State.FindUser(userId).Addresses.ToArray();
        }

        /// <summary>
        /// The client writes and the provider reads through a raw hub connection, then the reverse;
        /// after that come paging on reopen and the isolation of the room that was left.
        /// </summary>
        [Fact]
        public async Task ChatMessagesAndImagesReachTheOtherUser()
        {
            // The provider signs up first and the client last, so the app ends up signed in as the
            // client.
            var provider = await SignUpAsync(UserType.Provider, "Karim");
            var client = await SignUpAsync(UserType.User);
            // Opening the room creates it on the server; the room is then looked up with the
            // client as User1 and the provider as User2.
            await session.Run(() => ProviderServices.OpenChatRoomAsync(false, provider.Id, "Karim Ben Salah", "", provider.PhoneNumber));
            var page = FormsPlatform.WaitForPage<ChatRoomPage>();
            Assert.NotNull(page);
            var vm = FormsPlatform.Invoke(() => (ChatRoom_ViewModel)page.BindingContext);
            // Single fails if opening the room did not produce exactly one room for this pair.
            Guid roomId;
            lock (session.State.Sync)
                roomId = session.State.ChatRooms.Single(r => r.User1Id == client.Id && r.User2Id == provider.Id).Id;

            // The provider's phone: its own connection to the hub, in the same room.
            var texts = new ConcurrentQueue<ChatTextMessage>();
            // The queues are concurrent because SignalR calls the handlers on its own threads
            // while the test reads the queues from this one.
            var images = new ConcurrentQueue<ChatImageMessage>();
            // await using disposes the connection when the test ends; the hub path is appended to
            // the first URL the web host listens on.
            await using var other = new HubConnectionBuilder().WithUrl(session.Web.Urls.First() + "/v2/hubs/chat").Build();
            other.On<ChatTextMessage>("ReceivedTextMessage", texts.Enqueue);
            other.On<ChatImageMessage>("ReceivedImageMessage", images.Enqueue);
            await other.StartAsync();
            // Joining with the room id and the provider's id subscribes this connection to the
            // room's messages.
            await other.InvokeAsync("JoinChannel", roomId, provider.Id);
            // Sending before the view model's controller is connected could lose the first
            // message, so the test waits for both the list and the connection.
            Assert.True(FormsPlatform.WaitFor(() => vm.MessagesList != null && vm._chatController?.IsConnected == true));
            // Set through |=, the flag stays true once any change to the list was raised while
            // Device.IsInvokeRequired was true.
            var offMainThread = false;
            FormsPlatform.Invoke(() => vm.MessagesList.CollectionChanged += (s, e) => offMainThread |= Device.IsInvokeRequired);

            // The padded text checks trimming: "  Bonjour Karim " must arrive as "Bonjour Karim".
            FormsPlatform.Invoke(() => { vm.Message = "  Bonjour Karim "; vm.SendMessageCommend.Execute(null); });
            Assert.True(FormsPlatform.WaitFor(() => texts.Any(m => m.SenderId == client.Id)), "the provider got no text");
            Assert.Equal("Bonjour Karim", texts.Single(m => m.SenderId == client.Id).Content);
            // The image goes through the view model's own sender with three raw bytes, and the
            // same bytes must come out on the other side.
            await session.Run(() => vm.SendImageMessageAsync(new byte[] { 1, 2, 3 }));
            Assert.True(FormsPlatform.WaitFor(() => images.Any(m => m.SenderId == client.Id)), "the provider got no image");
            Assert.Equal(new byte[] { 1, 2, 3 }, images.Single(m => m.SenderId == client.Id).Content);

            // The provider's replies are sent straight to the hub, as another phone would send
            // them.
            await other.InvokeAsync("SendTextMessage", roomId, new ChatTextMessage { Content = "Salut", SenderId = provider.Id, RecverId = client.Id });
            await other.InvokeAsync("SendImageMessage", roomId, new ChatImageMessage { Content = new byte[] { 9 }, ContentType = MessageType.Image, SenderId = provider.Id, RecverId = client.Id });
            // The list is read on the main thread; images are compared byte by byte because arrays
            // have no value equality.
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() =>
                vm.MessagesList.Any(m => m.SenderId == provider.Id && m.Content == "Salut")
                && vm.MessagesList.Any(m => m.SenderId == provider.Id && m.Image?.SequenceEqual(new byte[] { 9 }) == true))),
                "the client's room shows no message of the provider");
            Assert.False(offMainThread, "a received message was added to the shown list off the main thread");
            // Four stored messages: one text and one image in each direction.
            lock (session.State.Sync)
                Assert.Equal(4, session.State.ChatRooms.Single(r => r.Id == roomId).Messages.Count);

            // More than a page (the server's 20): back in the room, scrolling up brings the older page above, in order, once.
            for (int i = 0; i < 20; i++)
                await other.InvokeAsync("SendTextMessage", roomId, new ChatTextMessage { Content = "More " + i, SenderId = provider.Id, RecverId = client.Id });
            // The page is popped without animation so that the next open creates a new page and a
            // new view model.
            await session.Run(() => Application.Current.MainPage.Navigation.PopAsync(false));
            // The old view model is kept to prove later that it receives nothing more.
            var left = vm;
            await session.Run(() => ProviderServices.OpenChatRoomAsync(false, provider.Id, "Karim Ben Salah", "", provider.PhoneNumber));
            // Waits for a ChatRoomPage that is not the first page, so that the second open is
            // really a new page.
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.TopPage is ChatRoomPage again && again != page));
            page = (ChatRoomPage)FormsPlatform.TopPage;
            vm = FormsPlatform.Invoke(() => (ChatRoom_ViewModel)page.BindingContext);
            // With 24 messages in the room, only the 20 newest load first.
            Assert.True(FormsPlatform.WaitFor(() => vm.MessagesList?.Count == 20 && !vm.IsBusy), "the newest page is not shown");
            // Scrolling near the top (y 10) asks for the older page.
            FormsPlatform.Invoke(() => ((IScrollViewController)page.FindByName<ScrollView>("msgsScrollView")).SetScrolledPosition(0, 10));
            string[] all;
            // The server's order of contents is the expected full order: the 4 older messages must
            // appear above the 20 newer ones, once each and in sequence.
            lock (session.State.Sync)
                all = session.State.ChatRooms.Single(r => r.Id == roomId).Messages.Select(m => m.Content).ToArray();
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => vm.MessagesList.Select(m => m.Content).SequenceEqual(all))), "the older page is not above");

            // The room left before gets no more messages: only the open one shows the next.
            await other.InvokeAsync("SendTextMessage", roomId, new ChatTextMessage { Content = "Still there?", SenderId = provider.Id, RecverId = client.Id });
            // Only the reopened view model gets the new message; the one left before must not.
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => vm.MessagesList.Any(m => m.Content == "Still there?"))));
            Assert.DoesNotContain(FormsPlatform.Invoke(() => left.MessagesList.ToArray()), m => m.Content == "Still there?");
        }

        /// <summary>
        /// A second saved address is tapped in the quick-switch view; it must become current and
        /// home must stop being current.
        /// </summary>
        [Fact]
        public async Task QuickSwitchMakesTheTappedSavedAddressTheCurrentOne()
        {
            // Sign-up leaves exactly one address, home, so Single holds.
            var user = await SignUpAsync(UserType.User);
            var home = AddressesOf(session, user.Id).Single();
            // Home is sent again with its own Id and Current status, next to a new Work address
            // that is NotCurrent.
            Assert.True(await session.Run(() => UserServices.PutUserAddressesAsync(new PutAddressesRequest
            {
                UserId = user.Id,
                Addresses = new List<PutAddressItemRequest>
                {
                    new PutAddressItemRequest { Id = home.Id, Type = AddressType.Home, Status = AddressStatus.Current, FullAddress = home.FullAddress, Latitude = home.Latitude, Longitude = home.Longitude },
                    new PutAddressItemRequest { Type = AddressType.Work, Status = AddressStatus.NotCurrent, FullAddress = "Sousse", Latitude = 35.83, Longitude = 10.6 },
                },
            })));
            // The view's end callback sets this flag; the test checks it after the success toast.
            var ended = false;
            var view = FormsPlatform.Invoke(() => new ChangeAddressView(() => ended = true));
            var work = view.FindByName<Frame>("workContainer");
            // Waiting for the work label to read "Sousse" shows that the view has loaded the saved
            // addresses before the tap.
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() => view.FindByName<Label>("workFullAdderssLabel").Text) == "Sousse"));
            // Taps the work frame through the first TapGestureRecognizer found in its tree, as a
            // finger would.
            FormsPlatform.Invoke(() => Tree(work).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First().SendTapped(work));
            Assert.True(Toasts.WaitFor("Current_address_updated_successfully"), "no success toast");
            Assert.True(ended);
            // The statuses must have swapped on the server: Work is Current and Home is
            // NotCurrent.
            Assert.Equal(Server.AddressStatus.Current, AddressesOf(session, user.Id).Single(a => a.Type == Server.AddressType.Work).Status);
            Assert.Equal(Server.AddressStatus.NotCurrent, AddressesOf(session, user.Id).Single(a => a.Type == Server.AddressType.Home).Status);
        }

        /// <summary>
        /// Work is set by a tap on the map and saved; then a reset home slot must block saving
        /// altogether.
        /// </summary>
        [Fact]
        public async Task ManagedAddressesPickedOnTheMapAreSavedAndHomeIsRequired()
        {
            var user = await SignUpAsync(UserType.User);
            var page = await session.Run(async () =>
            {
                // The profile menu page opened with the "EditeAddress" key hosts the
                // manage-addresses view.
                var p = new ProfileMenuPage("EditeAddress");
                await Application.Current.MainPage.Navigation.PushAsync(p);
                return p;
            });
            Assert.True(FormsPlatform.WaitFor(() => Find<ManageAddressesView>(page) != null), "no address view");
            var view = Find<ManageAddressesView>(page);
            var vm = FormsPlatform.Invoke(() => (ManageAddressesViewModel)view.BindingContext);
            // OtherAddress being set marks the end of loading; home then shows the sign-up
            // address, Tunis.
            Assert.True(FormsPlatform.WaitFor(() => vm.OtherAddress != null));
            Assert.Equal("Tunis", vm.HomeAddress.FullAddress);

            // Work: tap the slot, tap Sousse on the map, submit.
            FormsPlatform.Invoke(() => vm.OpenBottomSheetCommand.Execute(view.FindByName<Frame>("workContainer")));
            // The bottom sheet opens asynchronously, so the map view is waited for; it stays null
            // if it never shows.
            var map = FormsPlatform.WaitFor(() => Find<MapView>(page) != null) ? Find<MapView>(page) : null;
            Assert.NotNull(map);
            // A click on the map at Sousse's coordinates picks the work location.
            FormsPlatform.Invoke(() => Find<Xamarin.Forms.Maps.Map>(map).SendMapClicked(new Xamarin.Forms.Maps.Position(35.83, 10.6)));
            // Lets the map click's handlers finish before Submit reads the picked position.
            FormsPlatform.WaitIdle();
            FormsPlatform.Invoke(() => Find<Button>(map, b => b.Text == Text("Submit")).SendClicked());
            // The work slot leaves its "not defined" placeholder once the submit is accepted.
            Assert.True(FormsPlatform.WaitFor(() => vm.WorkAddress.FullAddress != Text("address_not_defined")));

            FormsPlatform.Invoke(() => vm.ValidateCommand.Execute(null));
            Assert.True(Toasts.WaitFor("Current_address_updated_successfully"), "no success toast");
            var saved = AddressesOf(session, user.Id);
            // The server holds home and then work, in that order, so saved[1] is the work address.
            Assert.Equal(new[] { Server.AddressType.Home, Server.AddressType.Work }, saved.Select(a => a.Type));
            // The latitude is compared to 2 decimals, since the picked position may come back
            // rounded or converted.
            Assert.Equal(35.83, saved[1].Latitude, 2);

            // Home reset: nothing is sent.
            FormsPlatform.Invoke(() => vm.ResetAddressCommand.Execute(view.FindByName<Frame>("residenceContainer")));
            FormsPlatform.Invoke(() => vm.ValidateCommand.Execute(null));
            Assert.True(Toasts.WaitFor("home_add_required"), "no home-required toast");
            Assert.Equal(2, AddressesOf(session, user.Id).Length);
        }
    }

}
