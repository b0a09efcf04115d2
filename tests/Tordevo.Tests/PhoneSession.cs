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
        /// Runs setup through the first commit's API client, as another phone would.
        /// </summary>
        public void Api(Func<TordevoAPIService, System.Threading.Tasks.Task> action)
        {
            using var api = new TordevoAPIService();
            action(api).GetAwaiter().GetResult();
        }

        public void Follow(string userName, string followed) => Api(async api =>
        {
            await api.GetUserProfileAsync(userName);
            await api.FollowUserAsync(userName, new Data.PublicProfile { UserName = followed });
        });

        /// <summary>
        /// A post of a catalogue-like song by the user, optionally to a group; answers its id.
        /// </summary>
        public string NewPost(string userName, string status, string title = "Slow River", string groupId = null)
        {
            Api(api => api.NewPostAsync(new Data.Post
            {
                User = new Data.PublicProfile { UserName = userName },
                Status = status,
                Song = new Data.Song { Title = title, Artist = "Mira Vale", PlayLink = "spotify:track:x", PreviewLink = "https://previews.musicshare.example/1/x.m4a", CoverArtLink = "https://art.musicshare.example/x.jpg", ExplicitContent = "false" }
            }, groupId));
            lock (Server.Store.Lock)
                return Server.Store.Posts.Last(p => p.UserName == userName).Id;
        }

        /// <summary>
        /// The number of the list row whose cell shows the text.
        /// </summary>
        public int FindRow(string text)
        {
            var row = 0;
            foreach (var line in Screen.Split('\n'))
            {
                var match = Regex.Match(line, @"^\s*\[(\d+)\] row");
                if (match.Success)
                    row = int.Parse(match.Groups[1].Value);
                else if (row > 0 && line.Contains(text))
                    return row;
            }
            Assert.Fail($"No row shows '{text}':\n{Screen}");
            return 0;
        }

        public string TapRow(string text) => Phone.Tap(FindRow(text));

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
