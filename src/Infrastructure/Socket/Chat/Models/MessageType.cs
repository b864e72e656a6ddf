namespace Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models
{
    /// <summary>
    /// Content kind of a chat message.
    /// </summary>
    public enum MessageType
    {
        Text,
        Image,
        Localisation
    }
}
