// Stand-in for Mono.Android's Android.App and Android.Content: contexts, activities, services,
// intents and notifications on the phone.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";

        private static readonly Dictionary<string, object> _services = new Dictionary<string, object>();

        /// <summary>
        /// The phone has a browser and no other app that views links: http and https open in it,
        /// any other scheme finds no activity.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            var scheme = intent.Data?.Scheme;
            if (intent.Action == Intent.ActionView && scheme != "http" && scheme != "https")
                throw new ActivityNotFoundException($"No Activity found to handle {intent}");
            DeviceLog.Print($"[activity] started {intent}" + (scheme == "http" || scheme == "https" ? " in the browser" : ""));
        }

        public object GetSystemService(string name)
        {
            // Any name other than NotificationService gives null here, where Android returns the
            // matching system service.
            if (!_services.TryGetValue(name, out var service) && name == NotificationService)
                _services[name] = service = new Android.App.NotificationManager();
            return service;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x04000000
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; }

        public Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public override string ToString() => Component != null ? $"{Component.Name}" : $"VIEW {Data}";
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Android.App
{
    using Android.Content;

    public class Application : Context
    {
        /// <summary>
        /// The app's own context, set when the phone starts the app.
        /// </summary>
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        public virtual void OnBackPressed()
        {
        }

        internal void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void Start() => OnStart();

        internal void Resume() => OnResume();

        internal void Pause() => OnPause();

        internal void Stop() => OnStop();
    }

    public class Service : Context
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public class PendingIntent
    {
        private PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        public Intent Intent { get; }

        /// <summary>
        /// context, requestCode and flags are ignored here. On Android, the request code tells
        /// apart pending intents made for equal intents, and OneShot lets a pending intent be sent
        /// only once.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public class Notification
    {
        internal string ChannelId;
        internal string Title;
        internal string Text;
    }

    public enum NotificationImportance
    {
        Low = 2,
        Default = 3,
        High = 4
    }

    public class NotificationChannel
    {
        /// <summary>
        /// The importance is dropped here; an Android channel keeps it, and it decides how
        /// intrusively the channel's notifications are shown.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }
    }

    /// <summary>
    /// A notification is shown only on a channel the app has made (Android 8 and later).
    /// </summary>
    public class NotificationManager
    {
        private static readonly HashSet<string> _channels = new HashSet<string>();

        public void CreateNotificationChannel(NotificationChannel channel) => _channels.Add(channel.Id);

        internal static void Show(int id, Notification notification)
        {
            if (!_channels.Contains(notification.ChannelId ?? ""))
            {
                DeviceLog.Print($"[notification] not shown: no channel '{notification.ChannelId}'");
                return;
            }
            DeviceLog.Print($"[notification] {notification.Title}: {notification.Text}");
        }
    }
}
