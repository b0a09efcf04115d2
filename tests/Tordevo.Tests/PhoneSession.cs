using System;
using System.Linq;
using System.Text.RegularExpressions;
using Tordevo.API;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// The web server's stand-in and a phone with the app on it, driven as a user drives it.
    /// </summary>
    public sealed class PhoneSession : IDisposable
    {
        public PhoneSession()
        {
            Server = new LiveServer();
            Phone = new Phone.Phone(Server.Url);
        }

        public LiveServer Server { get; }

        public Phone.Phone Phone { get; }

        public string Screen => Phone.Screen;

        /// <summary>
        /// An account made through the API client, with its terms accepted so a login lands on the tabs.
        /// </summary>
        public void AddUser(string userName, string password = "secret1", bool acceptedTerms = true)
        {
            using (var api = new TordevoAPIService())
                Server.SignUp(api, userName, password);
            lock (Server.Store.Lock)
            {
                var account = Server.Store.User(userName);
                account.AcceptedEULA = account.AcceptedPrivacy = account.Over13 = acceptedTerms;
            }
        }

        /// <summary>
        /// The number of the first element on the screen whose line holds the text.
        /// </summary>
        public int Find(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            Assert.True(line != null, $"No element '{text}' on the screen:\n{Screen}");
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        public string Tap(string text) => Phone.Tap(Find(text));

        public string Type(string field, string text) => Phone.Type(Find(field), text);

        /// <summary>
        /// Launches the app and logs in from the login page.
        /// </summary>
        public string LogIn(string userName, string password = "secret1")
        {
            Phone.Launch();
            Type("entry \"Username\"", userName);
            Type("entry \"Password\"", password);
            return Tap("button \"Login\"");
        }

        public void Dispose()
        {
            Phone.Dispose();
            Server.Dispose();
        }
    }
}
