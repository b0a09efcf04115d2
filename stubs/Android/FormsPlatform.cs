// Stand-in for Xamarin.Forms' Android platform: Forms.Init, the activity that loads the app, the
// phone's main thread and the platform services Xamarin.Forms asks for.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(SystemResourcesProvider))]

namespace Xamarin.Forms
{
    public static class Forms
    {
        internal static Context Context { get; private set; }

        /// <summary>
        /// Gives Xamarin.Forms the phone's platform services and registers the renderers and
        /// dependencies the app's assemblies export.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            // Only renderer and cell exports are registered here; Xamarin.Forms' Android Init also
            // registers exported image-source handlers and fonts, so those are never found in this
            // stub.
            Context = activity;
            if (MainThread.Current == null)
                MainThread.Current = new MainThread();
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute) });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The phone's main thread: work posted to it runs one item at a time, in order.
    /// </summary>
    internal sealed class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread _thread;
        private int _pending;
        private int _operations;

        public MainThread()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static MainThread Current { get; set; }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>
        /// Nothing is queued or running.
        /// </summary>
        public bool IsIdle => Volatile.Read(ref _pending) == 0;

        /// <summary>
        /// The async void methods started on this thread (the app's commands and handlers) that
        /// have not finished yet.
        /// </summary>
        public int Operations => Volatile.Read(ref _operations);

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    DeviceLog.Print($"[app error] {ex.GetType().Name}: {ex.Message}");
                    Console.Error.WriteLine(ex);
                }
                finally
                {
                    Interlocked.Decrement(ref _pending);
                }
            }
        }

        /// <summary>
        /// Work posted after the app's process ended is dropped.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            try
            {
                _queue.Add((d, state));
            }
            catch (InvalidOperationException)
            {
                Interlocked.Decrement(ref _pending);
            }
        }

        public bool IsStopped => _queue.IsAddingCompleted;

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(s =>
            {
                try
                {
                    d(s);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    done.Set();
                }
            }, state);
            done.Wait();
            if (error != null)
                throw new TargetInvocationException(error);
        }

        public override SynchronizationContext CreateCopy() => this;

        public T Invoke<T>(Func<T> func)
        {
            T result = default(T);
            Send(_ => result = func(), null);
            return result;
        }

        public void Stop() => _queue.CompleteAdding();
    }

    /// <summary>
    /// The app's HTTP requests that have not been answered yet, known by their activities; a
    /// request that started before the phone was watching is not counted.
    /// </summary>
    internal sealed class NetworkActivity : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static readonly ConcurrentDictionary<System.Diagnostics.Activity, bool> _inFlight = new ConcurrentDictionary<System.Diagnostics.Activity, bool>();
        private static IDisposable _subscription;

        public static int InFlight => _inFlight.Count;

        public static void Watch()
        {
            if (_subscription == null)
                _subscription = DiagnosticListener.AllListeners.Subscribe(new NetworkActivity());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            var activity = System.Diagnostics.Activity.Current;
            if (activity == null)
                return;
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                _inFlight[activity] = true;
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                _inFlight.TryRemove(activity, out _);
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }

    internal sealed class PhoneTicker : Ticker
    {
        private Timer _timer;

        protected override void EnableTimer() =>
            _timer = new Timer(_ => MainThread.Current.Post(s => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The screen size and scale are fixed here and never change. Xamarin.Forms reads them from
        /// the device's display metrics, including after the phone is rotated.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    internal sealed class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainThread.Current.IsCurrent;

        /// <summary>
        /// This stub always reports dark. Xamarin.Forms on Android follows the system's night-mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Dark;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainThread.Current.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker();

        public Assembly[] GetAssemblies() => AssemblyLoadContext.GetLoadContext(typeof(PlatformServices).Assembly).Assemblies.ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using var md5 = MD5.Create();
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Android's text sizes in scaled pixels.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Body:
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            var response = await client.GetAsync(uri, cancellationToken);
            return await response.Content.ReadAsStreamAsync();
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>
        /// This stub only prints a line. Xamarin.Forms starts an ACTION_VIEW intent for the uri, so
        /// no browser opens here.
        /// </summary>
        public void OpenUriAction(Uri uri) => DeviceLog.Print($"[activity] started VIEW {uri} in the browser");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            var main = MainThread.Current;
            timer = new Timer(_ =>
            {
                if (main.IsStopped)
                    timer.Dispose();
                else
                    main.Post(s =>
                    {
                        if (!callback())
                            timer.Dispose();
                    }, null);
            }, null, interval, interval);
        }

        public void QuitApplication() => DeviceLog.Print("[phone] the app quit");

        /// <summary>
        /// Every view measures as zero by zero here. Xamarin.Forms measures the element through its
        /// native renderer.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>
    /// The app's own storage: a folder in the temp dir, as a phone clears its cache.
    /// </summary>
    internal sealed class AppStorage : IIsolatedStorageFile
    {
        private static readonly string _root = Path.Combine(Path.GetTempPath(), "tordevo-app-storage");

        private static string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// This stub returns an empty dictionary. Xamarin.Forms' Android provider fills it with the
        /// Device.Styles text styles, so a style looked up by one of those keys is not found here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The activity that shows a Xamarin.Forms application.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application _application;
        private bool _started;
        private bool _paused;

        internal Application FormsApplication => _application;

        protected void LoadApplication(Application application)
        {
            _application = application;
            PhonePlatform.Current.Load(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (!_paused)
            {
                _paused = true;
                _application?.SendSleep();
            }
        }

        /// <summary>
        /// The page on top handles the back button (a modal page pops itself); at the root the
        /// app goes to the background.
        /// </summary>
        public override void OnBackPressed()
        {
            var page = PhonePlatform.Current.TopPage;
            if (page != null && page.SendBackButtonPressed())
                return;
            DeviceLog.Print("[phone] the app went to the background");
            Pause();
            Stop();
        }
    }
}
