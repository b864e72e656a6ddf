namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    /// <summary>
    /// Values of "actionNotificationId" in a push payload; the server sends the same strings.
    /// </summary>
    public static class NotificationConstId
    {
        public const string NOTIFICATION_CHAT = "NOTIFICATION_CHAT";
        public const string NOTIFICATION_CLIENT_DEMAND = "NOTIFICATION_CLIENT_DEMAND";
        public const string NOTIFICATION_PROMO = "NOTIFICATION_PROMO";
    }
}
