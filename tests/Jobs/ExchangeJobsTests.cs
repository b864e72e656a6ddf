using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ChatRoom_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChatRoomPage;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models;
using Host.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using Xunit;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>Jobs where users exchange with each other or with the operator: chat (J15), addresses (J16, J17),
    /// notifications (J18), promotions (J19, J20), client demands (J21-J23), contact us (J33), documents (J34).</summary>
    [Collection("app")]
    public class ExchangeJobsTests
    {
        readonly AppSession session;

        public ExchangeJobsTests(AppSession session) { this.session = session; var w = new System.IO.StreamWriter("/tmp/jobs-c-console.txt", true) { AutoFlush = true }; Console.SetOut(w); } // DEBUG

        /// <summary>A new account, signed in as the sign-up pages leave it (they end the guest mode).</summary>
        async Task<User> SignUpAsync(UserType type, string firstName = "Amel")
        {
            var user = await session.SignUpAsync(type, firstName);
            FormsPlatform.Invoke(() => AppConfigCurrentUser.IsTempAccount = false);
            return user;
        }

        [Fact]
        public async Task ChatMessagesAndImagesReachTheOtherUser()
        {
            var provider = await SignUpAsync(UserType.Provider, "Karim");
            var client = await SignUpAsync(UserType.User);
            await session.Run(() => ProviderServices.OpenChatRoomAsync(false, provider.Id, "Karim Ben Salah", "", provider.PhoneNumber));
            var page = FormsPlatform.WaitForPage<ChatRoomPage>();
            Assert.NotNull(page);
            var vm = FormsPlatform.Invoke(() => (ChatRoom_ViewModel)page.BindingContext);
            Guid roomId;
            lock (session.State.Sync)
                roomId = session.State.ChatRooms.Single(r => r.User1Id == client.Id && r.User2Id == provider.Id).Id;

            // The provider's phone: its own connection to the hub, in the same room.
            var texts = new ConcurrentQueue<ChatTextMessage>();
            var images = new ConcurrentQueue<ChatImageMessage>();
            await using var other = new HubConnectionBuilder().WithUrl(session.Web.Urls.First() + "/v2/hubs/chat").Build();
            other.On<ChatTextMessage>("ReceivedTextMessage", texts.Enqueue);
            other.On<ChatImageMessage>("ReceivedImageMessage", images.Enqueue);
            await other.StartAsync();
            await other.InvokeAsync("JoinChannel", roomId, provider.Id);
            Assert.True(FormsPlatform.WaitFor(() => vm.MessagesList != null && vm._chatController?.IsConnected == true));

            FormsPlatform.Invoke(() => { vm.Message = "  Bonjour Karim "; vm.SendMessageCommend.Execute(null); });
            Assert.True(FormsPlatform.WaitFor(() => texts.Any(m => m.SenderId == client.Id)), "the provider got no text");
            Assert.Equal("Bonjour Karim", texts.Single(m => m.SenderId == client.Id).Content);
            await session.Run(() => vm.SendImageMessageAsync(new byte[] { 1, 2, 3 }));
            Assert.True(FormsPlatform.WaitFor(() => images.Any(m => m.SenderId == client.Id)), "the provider got no image");
            Assert.Equal(new byte[] { 1, 2, 3 }, images.Single(m => m.SenderId == client.Id).Content);

            await other.InvokeAsync("SendTextMessage", roomId, new ChatTextMessage { Content = "Salut", SenderId = provider.Id, RecverId = client.Id });
            await other.InvokeAsync("SendImageMessage", roomId, new ChatImageMessage { Content = new byte[] { 9 }, ContentType = MessageType.Image, SenderId = provider.Id, RecverId = client.Id });
            Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.Invoke(() =>
                vm.MessagesList.Any(m => m.SenderId == provider.Id && m.Content == "Salut")
                && vm.MessagesList.Any(m => m.SenderId == provider.Id && m.Image?.SequenceEqual(new byte[] { 9 }) == true))),
                "the client's room shows no message of the provider");
            lock (session.State.Sync)
                Assert.Equal(4, session.State.ChatRooms.Single(r => r.Id == roomId).Messages.Count);
        }
    }
}
