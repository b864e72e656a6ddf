using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Controllers
{
    /// <summary>
    /// The live side of the chat: one SignalR connection to the chat hub at {BaseURI}/hubs/chat,
    /// shared by every room. The hub sends each message back to every connection of the room,
    /// the sender's included, and the receive events are raised on a background thread.
    /// </summary>
    public class ChatController
    {
        private static string HubEndpoint { get; set; } = "/hubs/chat";

        private static ChatController _instance;
        public static ChatController Instance => _instance ?? (_instance = new ChatController());

        private HubConnection _connection;

        public bool IsConnected { get; set; }

        public event EventHandler<ChatTextMessage> OnReceivedTextMessage;
        public event EventHandler<ChatImageMessage> OnReceivedImageMessage;

        private ChatController() { }

        /// <summary>
        /// Builds the connection once; later calls keep it, so the handlers are registered once.
        /// </summary>
        public void Init()
        {
            if (_connection != null)
                return;

            _connection = new HubConnectionBuilder()
                .WithUrl($"{BaseConfig.BaseURI}{HubEndpoint}")
                .Build();

            _connection.On<ChatTextMessage>("ReceivedTextMessage", msg => OnReceivedTextMessage?.Invoke(this, msg));
            _connection.On<ChatImageMessage>("ReceivedImageMessage", msg => OnReceivedImageMessage?.Invoke(this, msg));

            _connection.Closed += ex =>
            {
                IsConnected = false;
                return Task.CompletedTask;
            };
        }

        /// <summary>
        /// Starts the connection unless it is already up. Its caller does not catch, so a failure
        /// is tracked here and leaves IsConnected false.
        /// </summary>
        public async Task ConnectAsync()
        {
            try
            {
                if (_connection.State == HubConnectionState.Disconnected)
                    await _connection.StartAsync();

                IsConnected = _connection.State == HubConnectionState.Connected;
            }
            catch (Exception ex)
            {
                IsConnected = false;
                TrackServices.TrackException(ex, nameof(ChatController), nameof(ConnectAsync));
            }
        }

        public async Task JoinChannelAsync(Guid chatRoomId, Guid userId)
            => await _connection.InvokeAsync("JoinChannel", chatRoomId, userId);

        public async Task SendTextMessageAsync(Guid chatRoomId, ChatTextMessage msg)
            => await _connection.InvokeAsync("SendTextMessage", chatRoomId, msg);

        public async Task SendImageMessageAsync(Guid chatRoomId, ChatImageMessage msg)
            => await _connection.InvokeAsync("SendImageMessage", chatRoomId, msg);

        public async Task DisconnectAsync()
        {
            if (_connection != null)
                await _connection.StopAsync();

            IsConnected = false;
        }
    }
}
