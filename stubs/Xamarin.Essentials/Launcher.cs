// Stand-in for Xamarin.Essentials.Launcher: the phone's browser is not here, so the opened
// address is printed as one line.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));

        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[launcher] open {uri}");
            return Task.CompletedTask;
        }
    }
}
