// Stand-in for AndroidX.Core.App notifications, Firebase Messaging and Analytics, and Google
// Mobile Ads on the phone. A shown notification, a logged event and a loaded ad print one line.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            /// <summary>
            /// The icon is thrown away, so a notification without one goes unnoticed here, while
            /// Android refuses to post a notification that has no small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetContentIntent(PendingIntent intent) => this;

            public Notification Build() => _notification;
        }
    }

    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Notification notification) => NotificationManager.Show(id, notification);
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        public RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; }
    }

    /// <summary>
    /// Google Play services hand the app's service a new token and each push message.
    /// </summary>
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string p0)
        {
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        private static readonly FirebaseAnalytics _instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context) => _instance;

        public void SetUserId(string id) => DeviceLog.Print($"[analytics] user {id}");

        /// <summary>
        /// Only the event name is printed and the parameter bundle is ignored, while Firebase
        /// records the parameters with the event.
        /// </summary>
        public void LogEvent(string name, Bundle parameters) => DeviceLog.Print($"[analytics] event {name}");
    }
}

namespace Android.Gms.Ads
{
    public class AdSize
    {
        private readonly string _name;

        private AdSize(string name, int width, int height)
        {
            _name = name;
            Width = width;
            Height = height;
        }

        public static AdSize Banner { get; } = new AdSize("Banner", 320, 50);

        public static AdSize FullBanner { get; } = new AdSize("FullBanner", 468, 60);

        public static AdSize LargeBanner { get; } = new AdSize("LargeBanner", 320, 100);

        public static AdSize Leaderboard { get; } = new AdSize("Leaderboard", 728, 90);

        public static AdSize MediumRectangle { get; } = new AdSize("MediumRectangle", 300, 250);

        public int Width { get; }

        public int Height { get; }

        public override string ToString() => $"{_name} {Width}x{Height}";
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>
    /// The ad network is not here: a loaded ad is a placeholder of its size.
    /// </summary>
    public class AdView : Android.Views.View
    {
        public AdView(Context context) : base(context)
        {
        }

        public string AdUnitId { get; set; }

        public AdSize AdSize { get; set; }

        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request)
        {
            // The load always succeeds at once, even with no unit id or size set; the Google
            // Mobile Ads AdView loads over the network, can fail, and throws if either one is
            // unset.
            IsLoaded = true;
            DeviceLog.Print($"[ad] loaded {AdUnitId} ({AdSize})");
        }
    }
}
