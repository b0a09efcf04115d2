/*
 * Starts the server app in-process on a loopback port and reads its Store from the service
 * container. It points the app's API base addresses and the device data folder at this instance;
 * Dispose stops the app and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Tordevo.API;
using TordevoServer;

namespace Tordevo.Tests
{
    /// <summary>
    /// The web server's stand-in on a free loopback port, with a fresh device data folder, for one
    /// test.
    /// </summary>
    public sealed class LiveServer : IDisposable
    {
        public WebApplication App { get; }
        public string Url { get; }
        public Store Store { get; }
        public string DeviceData { get; }

        public LiveServer()
        {
            // Port 0 lets the system pick a free port; the real address is read from App.Urls only
            // after StartAsync.
            App = Server.Build(new[] { "--urls", "http://127.0.0.1:0" });
            App.StartAsync().GetAwaiter().GetResult();
            Url = App.Urls.First();
            Store = App.Services.GetRequiredService<Store>();
            DeviceData = Path.Combine(Path.GetTempPath(), "tordevo-test-" + Guid.NewGuid().ToString("N"));
            // The data folder path is set in a process-wide environment variable, and the API
            // bases are static fields.
            Environment.SetEnvironmentVariable("TORDEVO_DEVICE_DATA", DeviceData);
            TordevoAPIStrings.ServerBase = Url;
            TordevoAPIStrings.ServerTestBase = Url;
        }

        /// <summary>
        /// An account with its profile, made as the sign-up pages make it.
        /// </summary>
        public void SignUp(TordevoAPIService api, string userName, string password = "secret1")
        {
            // The account must exist before its profile is created, and each call is waited on
            // synchronously.
            api.SignupAsync(userName, password, userName + "@example.com").GetAwaiter().GetResult();
            var profile = new Data.Profile { FirstName = userName, LastName = "Tester", Email = userName + "@example.com" };
            profile.PublicProfileInfo.UserName = userName;
            api.CreateUserProfileAsync(profile).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            App.StopAsync().GetAwaiter().GetResult();
            App.DisposeAsync().AsTask().GetAwaiter().GetResult();
            // The folder is deleted with its contents, and only if something created it.
            if (Directory.Exists(DeviceData))
                Directory.Delete(DeviceData, true);
        }
    }
}
