// Stand-in for Xamarin.Essentials.Share: the phone's share sheet is not here, so what the app
// shares is printed as one line.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: {request.Text} {request.Uri}".TrimEnd());
            return Task.CompletedTask;
        }
    }
}
