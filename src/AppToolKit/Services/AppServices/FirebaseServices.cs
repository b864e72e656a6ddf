/*
 * Wraps the Firebase push-notification plugin. Subscribe and Unsubscribe build a topic string from
 * an enum value, with a Guid appended when one is given, and pass it to the plugin's shared
 * instance. Init attaches handlers for received, opened and deleted notifications. Plugin errors
 * are caught and sent to TrackServices instead of being thrown, except in UnsubscribeAll. Each
 * call to Init adds another set of handlers.
 */
using Plugin.FirebasePushNotification;
using System;

namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    public static class FirebaseServices
    {
        /// <summary>
        /// The default id is Guid.Empty, so Subscribe(x) and Subscribe(x, Guid.Empty) reach the
        /// same topic. A non-empty id is appended in its 36-character hyphenated form directly
        /// after the type name, with no separator.
        /// </summary>
        public static void Subscribe(FirebaseNotifListenType type, Guid id = new Guid())
        {
            try
            {
                var typeS = type.ToString();

                // new Guid() equals Guid.Empty, so the event is logged only for id-specific
                // topics.
                if (id != new Guid())
                {
                    typeS += id;

                    TrackServices.TrackEvent("Subscribing the firebase notificatino room: " + typeS, nameof(FirebaseServices), nameof(Subscribe));
                }

                CrossFirebasePushNotification.Current.Subscribe(typeS);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(FirebaseServices), nameof(Subscribe));
            }
        }

        /// <summary>
        /// Builds the same topic name as Subscribe and unsubscribes the device from it.
        /// </summary>
        public static void Unsubscribe(FirebaseNotifListenType type, Guid id = new Guid())
        {
            try
            {
                var typeS = type.ToString();

                // This must build the name exactly as Subscribe does, or the device stays
                // subscribed to the topic Subscribe created.
                if (id != new Guid())
                {
                    typeS += id;

                    TrackServices.TrackEvent("Subscribing the firebase notificatino room: " + typeS, nameof(FirebaseServices), nameof(Subscribe));
                }

                CrossFirebasePushNotification.Current.Unsubscribe(typeS);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(FirebaseServices), nameof(Unsubscribe));
            }
        }

        /// <summary>
        /// This method has no try/catch, so plugin exceptions reach the caller.
        /// </summary>
        public static void UnsubscribeAll()
        {
            CrossFirebasePushNotification.Current.UnsubscribeAll();
        }

        /// <summary>
        /// Handlers are registered in this order. If one registration throws, the later ones are
        /// skipped and the exception is only tracked.
        /// </summary>
        public static void Init()
        {
            try
            {
                OnNotificationReceived();

                OnNotificationOpened();

                OnNotificationDeleted();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(FirebaseServices), nameof(Init));
            }
        }

        static void OnNotificationReceived()
        {
            CrossFirebasePushNotification.Current.OnNotificationReceived += (object sender, FirebasePushNotificationDataEventArgs args) =>
            {
            };

        }

        static void OnNotificationOpened()
        {
            CrossFirebasePushNotification.Current.OnNotificationOpened += (object sender, FirebasePushNotificationResponseEventArgs args) =>
            {
                try
                {
                   var idval = args.Data["actionNotificationId"] as String;

                    // The explicit cast throws on a non-string value, and a missing key throws at
                    // lookup. Both end in the catch below.
                    var id = (string)args.Data["actionNotificationId"];

                    // The case labels are NotificationConstId members, which C# requires to be
                    // constants.
                    switch (id)
                    {
                        case NotificationConstId.NOTIFICATION_CHAT:
                            {
                                break;
                            }

                        case NotificationConstId.NOTIFICATION_CLIENT_DEMAND:
                            {
                                break;
                            }

                        case NotificationConstId.NOTIFICATION_PROMO:
                            {
                                break;
                            }

                        default:
                            break;
                    }



                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(FirebaseServices), nameof(OnNotificationOpened));
                }
            };
        }

        static void OnNotificationDeleted()
        {
            CrossFirebasePushNotification.Current.OnNotificationDeleted += (object sender, FirebasePushNotificationDataEventArgs args) =>
            {

            };
        }
    }
}
