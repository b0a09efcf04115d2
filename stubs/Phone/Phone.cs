// Stand-in for the user's hand on the phone. Each launch of the app runs in an assembly load
// context of its own, as a new process would on a phone, so a relaunch starts from nothing but
// what the device stored (preferences, secure storage, the Firebase token).
using System.Reflection;
using System.Runtime.Loader;
using System.Text;

namespace Phone
{
    public sealed class Phone : IDisposable
    {
        private const string AppAssembly = "Tordevo.App.Droid";
        private readonly string _server;
        private readonly bool _echo;
        private readonly StringBuilder _output = new StringBuilder();
        private TextWriter _console;
        private Type _device;

        /// <param name="server">The web server, e.g. http://127.0.0.1:5080.</param>
        /// <param name="echo">Print what the device shows outside the app (notifications, intents) as it happens.</param>
        public Phone(string server, bool echo = false)
        {
            _server = server.TrimEnd('/');
            _echo = echo;
        }

        /// <summary>
        /// The screen after the last action.
        /// </summary>
        public string Screen { get; private set; }

        /// <summary>
        /// The lines the device printed since the app was launched: notifications, started
        /// activities, previews played, ads loaded, review requests.
        /// </summary>
        public string Output
        {
            get
            {
                lock (_output)
                    return _output.ToString();
            }
        }

        /// <summary>
        /// Starts the app as its launcher icon would.
        /// </summary>
        public string Launch()
        {
            var process = new AppProcess();
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_SNS", _server + "/sns/");
            var strings = process.LoadFromAssemblyName(new AssemblyName("Tordevo.API")).GetType("Tordevo.API.TordevoAPIStrings");
            strings.GetField("ServerBase").SetValue(null, _server);
            strings.GetField("ServerTestBase").SetValue(null, _server);
            _device = process.LoadFromAssemblyName(new AssemblyName("Mono.Android")).GetType("Android.StandIn.PhoneDevice");
            if (_console == null)
            {
                _console = Console.Out;
                Console.SetOut(new Tee(this));
            }
            return Screen = (string)Call("Launch", AppAssembly);
        }

        /// <summary>
        /// One action as typed at the prompt (type N TEXT, done N, tap N, answer TEXT, back, sleep,
        /// resume, push TEXT, offline, online); answers the screen after it.
        /// </summary>
        public string Act(string action) => Screen = (string)Call("Act", action);

        public string Type(int element, string text) => Act($"type {element} {text}");

        public string Done(int element) => Act($"done {element}");

        public string Tap(int element) => Act($"tap {element}");

        public string Answer(string text) => Act($"answer {text}");

        public string Back() => Act("back");

        public string Sleep() => Act("sleep");

        public string Resume() => Act("resume");

        public string Push(string message) => Act($"push {message}");

        public string Offline() => Act("offline");

        public string Online() => Act("online");

        /// <summary>
        /// Ends the app's process.
        /// </summary>
        public void Quit()
        {
            if (_device != null)
                Call("Quit");
            _device = null;
        }

        /// <summary>
        /// Ends the app and starts it again in the same phone.
        /// </summary>
        public string Relaunch()
        {
            Quit();
            return Launch();
        }

        public void Dispose()
        {
            Quit();
            if (_console != null)
                Console.SetOut(_console);
            _console = null;
        }

        private object Call(string method, params object[] arguments)
        {
            if (_device == null)
                throw new InvalidOperationException("The app is not running.");
            try
            {
                return _device.GetMethod(method).Invoke(null, arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw ex.InnerException;
            }
        }

        private sealed class Tee : TextWriter
        {
            private readonly Phone _phone;

            public Tee(Phone phone)
            {
                _phone = phone;
            }

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value)
            {
                lock (_phone._output)
                    _phone._output.Append(value);
                if (_phone._echo)
                    _phone._console.Write(value);
            }

            public override void Write(string value)
            {
                lock (_phone._output)
                    _phone._output.Append(value);
                if (_phone._echo)
                    _phone._console.Write(value);
            }
        }

        /// <summary>
        /// The app's own assemblies and libraries, loaded afresh for each launch; the framework's
        /// are shared.
        /// </summary>
        private sealed class AppProcess : AssemblyLoadContext
        {
            public AppProcess() : base("app-" + Guid.NewGuid().ToString("N"))
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                if (name.Name.StartsWith("System.") || name.Name.StartsWith("Microsoft.") || name.Name == "netstandard" || name.Name == "Phone")
                    return null;
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
