// Stand-in for the phone itself: what a user would see of the app's side effects (a notification,
// a started activity, a played preview, a loaded ad) is printed as one line each.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// What the phone shows or plays outside the app's screen, as lines of text.
    /// </summary>
    internal static class DeviceLog
    {
        public static void Print(string line) => Console.WriteLine(line);
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Resource ids are compiled into the app here, so there is nothing to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.OS
{
    /// <summary>
    /// An activity's saved state; the app keeps none.
    /// </summary>
    public class Bundle
    {
    }
}

namespace Android.Util
{
    /// <summary>
    /// The phone's log; the app imports the namespace but writes nothing to it.
    /// </summary>
    public static class Log
    {
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public byte A { get; }

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString ?? "");

        public string Scheme => _text.Contains(':') ? _text.Substring(0, _text.IndexOf(':')).ToLowerInvariant() : null;

        public override string ToString() => _text;
    }
}
