// Stand-in for the phone: starts the app's launcher activity, hands the app's messaging service
// its Firebase token and push messages, and carries out a user's actions, waiting after each until
// the app is idle. The Phone (stubs/Phone) calls it with text only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using Android.App;
using Android.Runtime;
using Firebase.Messaging;
using Xamarin.Forms.Platform.Android;

namespace Android.StandIn
{
    public static class PhoneDevice
    {
        private static Assembly _app;
        private static Activity _activity;
        private static string _message;

        private static MainThread Main => MainThread.Current;

        private static PhonePlatform Platform => PhonePlatform.Current;

        private static Assembly Load(string name) =>
            AssemblyLoadContext.GetLoadContext(typeof(PhoneDevice).Assembly).LoadFromAssemblyName(new AssemblyName(name));

        private static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("TORDEVO_DEVICE_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "tordevo-device");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Starts the activity of the app's assembly marked MainLauncher; on the app's first launch
        /// Google Play services then hand its messaging service a new token.
        /// </summary>
        public static string Launch(string appAssembly)
        {
            _app = Load(appAssembly);
            MainThread.Current = new MainThread();
            NetworkActivity.Watch();
            PhonePlatform.Current = new PhonePlatform();
            Application.Context = new Application();
            var launcher = _app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException($"{appAssembly} has no activity marked MainLauncher.");
            Main.Send(_ =>
            {
                _activity = (Activity)Activator.CreateInstance(launcher);
                _activity.Create(null);
                _activity.Start();
                _activity.Resume();
            }, null);
            // The token is written to a file in the data folder before it is delivered, so only
            // the first launch for that folder gets OnNewToken, and this token is never renewed
            // afterwards.
            var tokenFile = Path.Combine(DataFolder, "firebase-token");
            if (!File.Exists(tokenFile))
            {
                var token = "stand-in-token-" + Guid.NewGuid().ToString("N");
                File.WriteAllText(tokenFile, token);
                Messaging(service => service.OnNewToken(token));
            }
            return Settle();
        }

        private static void Messaging(Action<FirebaseMessagingService> deliver)
        {
            var type = _app.GetTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract);
            // Each delivery creates a new service instance and is posted to the main thread,
            // unlike Firebase, which calls OnMessageReceived on a background thread; an app with
            // no messaging service gets nothing.
            if (type != null)
                Main.Post(_ => deliver((FirebaseMessagingService)Activator.CreateInstance(type)), null);
        }

        /// <summary>
        /// Waits until nothing is queued on the main thread, no request is out, and the app's
        /// handlers have finished or wait for the user (a dialog, the photo picker), for a little while.
        /// </summary>
        private static void WaitIdle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            var stable = 0;
            while (stable < 3 && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(15);
                var waiting = Main.Operations == 0 || Platform.HasDialog || IsPicking;
                stable = Main.IsIdle && waiting && NetworkActivity.InFlight == 0 ? stable + 1 : 0;
            }
        }

        private static string Settle()
        {
            WaitIdle();
            for (var i = 0; i < 20 && Main.Invoke(() => Platform.Refresh()); i++)
                WaitIdle();
            var message = _message;
            _message = null;
            return (message != null ? message + Environment.NewLine : "") + Screen;
        }

        public static string Screen
        {
            get
            {
                var screen = Main.Invoke(() => Platform.Screen);
                var picking = (string)Picker.GetProperty("PendingRequest").GetValue(null);
                return picking == null ? screen : screen + $"-- photo picker: {picking} (answer with the path of a picture, or back) --" + Environment.NewLine;
            }
        }

        /// <summary>
        /// Xamarin.Essentials' photo picker, which asks the phone's user for a picture file.
        /// </summary>
        private static Type Picker => Load("Xamarin.Essentials").GetType("Xamarin.Essentials.MediaPicker");

        private static bool IsPicking => Picker.GetProperty("PendingRequest").GetValue(null) != null;

        /// <summary>
        /// One action as a user types it: type N TEXT, done N, tap N, answer TEXT, back, sleep,
        /// resume, push TEXT, offline, online. Answers the screen after it.
        /// </summary>
        public static string Act(string line)
        {
            var parts = (line ?? "").Trim().Split(new[] { ' ' }, 3);
            var verb = parts[0].ToLowerInvariant();
            string Rest(int from) => string.Join(" ", parts.Skip(from));
            int Number() => int.TryParse(parts.ElementAtOrDefault(1), out var n) ? n : throw new InvalidOperationException($"'{verb}' needs an element number.");
            try
            {
                if (IsPicking && (verb == "type" || verb == "done" || verb == "tap"))
                    throw new InvalidOperationException("The photo picker is open: answer with the path of a picture, or press back.");
                switch (verb)
                {
                    case "type": Main.Send(_ => Platform.Type(Number(), parts.ElementAtOrDefault(2) ?? ""), null); break;
                    case "done": Main.Send(_ => Platform.Done(Number()), null); break;
                    case "tap": Main.Send(_ => Platform.Tap(Number()), null); break;
                    case "answer": Main.Send(_ => Answer(Rest(1)), null); break;
                    case "back": Main.Send(_ => Back(), null); break;
                    case "sleep": Main.Send(_ => { _activity.Pause(); _activity.Stop(); }, null); break;
                    // Coming back here calls only Start and Resume, whereas Android calls
                    // OnRestart before OnStart for a stopped activity.
                    case "resume": Main.Send(_ => { _activity.Start(); _activity.Resume(); }, null); break;
                    case "push": Messaging(service => service.OnMessageReceived(new RemoteMessage(new Dictionary<string, string> { ["message"] = Rest(1) }))); break;
                    case "offline": SetNetwork("None"); break;
                    case "online": SetNetwork("Internet"); break;
                    case "":
                        break;
                    default:
                        throw new InvalidOperationException($"Unknown action '{verb}'. Actions: type N TEXT, done N, tap N, answer TEXT, back, sleep, resume, push TEXT, offline, online, quit.");
                }
            }
            catch (Exception ex)
            {
                _message = "! " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException.Message : ex.Message);
            }
            return Settle();
        }

        private static void Answer(string text)
        {
            if (Platform.HasDialog)
                Platform.Answer(text);
            else if (IsPicking)
                Picker.GetMethod("Answer").Invoke(null, new object[] { text });
            else
                throw new InvalidOperationException("Nothing on the screen asks for an answer.");
        }

        private static void Back()
        {
            if (!Platform.HasDialog && IsPicking)
                Picker.GetMethod("Answer").Invoke(null, new object[] { null });
            else
                Platform.Back();
        }

        /// <summary>
        /// The phone's network comes or goes; Xamarin.Essentials' Connectivity reports it.
        /// </summary>
        private static void SetNetwork(string access)
        {
            var connectivity = Load("Xamarin.Essentials").GetType("Xamarin.Essentials.Connectivity");
            var method = connectivity.GetMethod("SetNetworkAccess");
            var value = Enum.Parse(method.GetParameters()[0].ParameterType, access);
            Main.Send(_ => method.Invoke(null, new[] { value }), null);
            DeviceLog.Print($"[phone] network {(access == "None" ? "off" : "on")}");
        }

        public static void Quit()
        {
            if (_activity == null)
                return;
            Main.Send(_ =>
            {
                _activity.Pause();
                _activity.Stop();
                Platform.Unload();
            }, null);
            Main.Stop();
            _activity = null;
        }
    }
}
