/*
 * Event data carrying a title and a message for notification events.
 */
using System;
namespace Bridario.MobileApp.Client.ClientApp.Models
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
