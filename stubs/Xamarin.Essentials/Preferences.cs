// Stand-in for Xamarin.Essentials.Preferences: the values live in preferences.json in the
// device's data folder.
using System.Globalization;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly DeviceStore _store = new DeviceStore("preferences.json");

        public static string Get(string key, string defaultValue) => _store.Get(key) ?? defaultValue;

        /// <summary>
        /// Every value is kept here as text, and the bool and int overloads parse it back, giving
        /// the default when the stored text does not parse. The real Xamarin.Essentials Preferences
        /// stores bools and ints as typed platform values instead.
        /// </summary>
        public static bool Get(string key, bool defaultValue) => bool.TryParse(_store.Get(key), out var value) ? value : defaultValue;

        public static int Get(string key, int defaultValue) => int.TryParse(_store.Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        public static void Set(string key, string value) => _store.Set(key, value);

        public static void Set(string key, bool value) => _store.Set(key, value.ToString());

        public static void Set(string key, int value) => _store.Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Remove(string key) => _store.Set(key, null);
    }
}
