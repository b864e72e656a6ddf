// Stand-in for the Plugin.FirebasePushNotification package (not served here; push is an outside
// service): topic subscriptions are kept and printed to the console; no notification arrives, so
// the notification events are never raised.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        static readonly Lazy<IFirebasePushNotification> current = new Lazy<IFirebasePushNotification>(() => new FirebasePushNotificationManager());

        public static IFirebasePushNotification Current => current.Value;
    }

    public interface IFirebasePushNotification
    {
        event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;

        event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;

        event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationDeleted;

        void Subscribe(string topic);

        void Unsubscribe(string topic);

        void UnsubscribeAll();
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    class FirebasePushNotificationManager : IFirebasePushNotification
    {
        readonly HashSet<string> topics = new HashSet<string>();

        // No notification is ever delivered here, so no handler is kept.
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived { add { } remove { } }

        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened { add { } remove { } }

        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationDeleted { add { } remove { } }

        /// <summary>
        /// Unlike the real plugin, which registers the topic with Firebase Cloud Messaging, this
        /// stub only records the topic in a local set, so no subscription reaches Firebase.
        /// </summary>
        public void Subscribe(string topic)
        {
            lock (topics)
                topics.Add(topic);
            Console.WriteLine($"[Push] subscribed to {topic}");
        }

        public void Unsubscribe(string topic)
        {
            lock (topics)
                topics.Remove(topic);
            Console.WriteLine($"[Push] unsubscribed from {topic}");
        }

        public void UnsubscribeAll()
        {
            lock (topics)
            {
                Console.WriteLine($"[Push] unsubscribed from all topics ({string.Join(", ", topics)})");
                topics.Clear();
            }
        }
    }
}
