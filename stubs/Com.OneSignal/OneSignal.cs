// Stand-in for the Com.OneSignal package, which no registry here serves: only the members NewApp calls.
using System.Collections.Generic;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    /// <summary>
    /// Keeps the notification handlers set up by StartInit ... EndInit. No push service is reached:
    /// a notification arrives only through RaiseNotificationOpened or RaiseNotificationReceived.
    /// </summary>
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        // Kept as a platform would keep them; nothing here shows a notification by itself.
        string appId;
        OSInFocusDisplayOption inFocusDisplaying;
        NotificationOpened opened;
        NotificationReceived received;

        public Builder StartInit(string appId)
        {
            return new Builder(this, appId);
        }

        /// <summary>
        /// Hands a notification the user opened to the handler EndInit kept, if any.
        /// </summary>
        public void RaiseNotificationOpened(OSNotificationOpenedResult result)
        {
            opened?.Invoke(result);
        }

        /// <summary>
        /// Hands a notification that arrived to the handler EndInit kept, if any.
        /// </summary>
        public void RaiseNotificationReceived(OSNotification notification)
        {
            received?.Invoke(notification);
        }

        /// <summary>
        /// Collects the settings; EndInit makes them OneSignal's.
        /// </summary>
        public class Builder
        {
            readonly OneSignal owner;
            readonly string appId;
            NotificationOpened opened;
            NotificationReceived received;
            OSInFocusDisplayOption display = OSInFocusDisplayOption.InAppAlert;

            internal Builder(OneSignal owner, string appId)
            {
                this.owner = owner;
                this.appId = appId;
            }

            public Builder HandleNotificationOpened(NotificationOpened handler)
            {
                opened = handler;
                return this;
            }

            public Builder HandleNotificationReceived(NotificationReceived handler)
            {
                received = handler;
                return this;
            }

            public Builder InFocusDisplaying(OSInFocusDisplayOption option)
            {
                display = option;
                return this;
            }

            public void EndInit()
            {
                owner.appId = appId;
                owner.inFocusDisplaying = display;
                owner.opened = opened;
                owner.received = received;
            }
        }
    }
}

namespace Com.OneSignal.Abstractions
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void NotificationReceived(OSNotification notification);

    /// <summary>
    /// How a notification that arrives while the app is in front is shown.
    /// </summary>
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    /// <summary>
    /// A notification the user opened.
    /// </summary>
    public class OSNotificationOpenedResult
    {
        public OSNotification notification = new OSNotification();
    }

    /// <summary>
    /// A received notification.
    /// </summary>
    public class OSNotification
    {
        public OSNotificationPayload payload = new OSNotificationPayload();
    }

    /// <summary>
    /// What a notification carries; additionalData holds the sender's key/value pairs.
    /// </summary>
    public class OSNotificationPayload
    {
        public Dictionary<string, object> additionalData = new Dictionary<string, object>();
    }
}
