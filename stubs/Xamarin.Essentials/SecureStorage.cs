// Stand-in for Xamarin.Essentials.SecureStorage: the values live in securestorage.json in the
// device's data folder (the phone's keystore is not here).
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly DeviceStore _store = new DeviceStore("securestorage.json");

        public static Task<string> GetAsync(string key) => Task.FromResult(_store.Get(key));

        public static Task SetAsync(string key, string value)
        {
            _store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var found = _store.Get(key) != null;
            _store.Set(key, null);
            return found;
        }
    }
}
