/*
 * Drives the Profile tab and the pages it opens through a PhoneSession, as a user would. LoggedIn
 * creates the accounts without logging in. Each test first adds data through the API client or the
 * server's Store, then calls LogIn, then taps. Screens are plain text, and the assertions look for
 * fragments of element lines such as button "X" or (image) names. Several tests also read the
 * server's Store afterwards, to show that the app sent the change and did not only display it.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// The Profile tab and the pages it leads to, from the Phone.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>
        /// bob is created before the named user. The caller owns the returned session and must
        /// dispose it; each test holds it in a using declaration.
        /// </summary>
        private static PhoneSession LoggedIn(string userName = "alice")
        {
            var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser(userName);
            return session;
        }

        [Fact]
        public void TheProfileShowsTheUserAndSwitchesItsLists()
        {
            using var session = LoggedIn();
            session.NewPost("alice", "My own post");
            session.Follow("alice", "bob");
            // Each user's playlists and groups are loaded before one of each is created. alice
            // follows bob, so her counts read 0 Followers and 1 Following.
            session.Api(async api =>
            {
                await api.GetPlaylistAsync("alice");
                await api.NewPlaylistAsync("Faves", "alice");
                await api.GetUserGroupListAsync("alice");
                await api.NewGroupAsync("Band", "alice");
            });
            session.LogIn("alice");

            var screen = session.Tap("tab \"profile.png\"");
            Assert.Contains("== ProfilePage ==", screen);
            Assert.Contains("alice", screen);
            Assert.Contains("\"0 Followers\" \"1 Following\"", screen);
            Assert.Contains("(profilepic.png)", screen);
            Assert.Contains("My own post", screen);
            screen = session.Tap("button \"Playlists\"");
            Assert.Contains("\"Faves\"", screen);
            Assert.DoesNotContain("My own post", screen);
            screen = session.Tap("button \"Groups\"");
            Assert.Contains("\"Band\"", screen);

            // Find returns the first element line holding the text. This fragment spans both count
            // labels, so it lands on the counts element and opens the followers page.
            screen = session.Tap("Followers\" \"1 Following\"");
            Assert.Contains("== FollowersPage ==", screen);
            screen = session.Tap("button \"Following\"");
            Assert.Contains("bob", screen);
        }

        [Fact]
        public void APlaylistIsMadeOnceShowsItsSongsAndIsDeleted()
        {
            using var session = LoggedIn();
            // The same song goes into bob's Faves here and later into alice's Faves. The two
            // playlists share a name and a song, and differ only by owner.
            var song = new Data.Song { Title = "Slow River", Artist = "Mira Vale", PlayLink = "spotify:track:x", PreviewLink = "https://previews.musicshare.example/1/x.m4a", CoverArtLink = "c", Provider = 1, ExplicitContent = "false" };
            // bob's playlist of the same name, made first, is left alone by alice's deletes.
            session.Api(async api =>
            {
                await api.GetPlaylistAsync("bob");
                await api.NewPlaylistAsync("Faves", "bob");
                await api.AddSongToPlaylistAsync("Faves", "bob", song);
            });
            session.LogIn("alice");
            session.Tap("tab \"profile.png\"");
            session.Tap("button \"Playlists\"");
            session.Type("Enter New Playlist Name", "Faves");
            // Done on the entry submits the typed name, the way the return key does.
            var screen = session.Phone.Done(session.Find("Enter New Playlist Name"));
            Assert.Contains("\"Faves\"", screen);
            session.Type("Enter New Playlist Name", "Faves");
            screen = session.Phone.Done(session.Find("Enter New Playlist Name"));
            // Submitting the same name a second time raises an alert instead of a second playlist.
            // The store check below proves that only one of alice's Faves exists.
            Assert.Contains("-- alert: New Playlist --", screen);
            session.Phone.Answer("OK");
            Assert.Single(session.Server.Store.PlayLists, p => p.User == "alice" && p.Name == "Faves");

            session.Api(async api =>
            {
                await api.GetPlaylistAsync("alice");
                await api.AddSongToPlaylistAsync("Faves", "alice", song);
                await api.NewPlaylistAsync("Old", "alice");
            });
            // The pull to refresh reloads the list, so the song and the "Old" playlist, both added
            // through the API after login, show up.
            session.Tap("button (search.png)");
            session.Tap("list (pull to refresh)");
            screen = session.Tap("\"Faves\"");
            Assert.Contains("== PlayListContentPage ==", screen);
            Assert.Contains("Slow River", screen);
            session.Tap("button (c)");
            // Tapping the cover art plays the song's preview link, which the phone logs to Output.
            Assert.Contains("[audio] playing https://previews.musicshare.example/1/x.m4a", session.Phone.Output);
            session.Tap("(dropdown.png)");
            screen = session.Phone.Answer("Delete Song");
            Assert.DoesNotContain("Slow River", screen);
            // The song's deletion reaches the server: alice's Faves is still there, but it has no
            // songs.
            Assert.Empty(session.Server.Store.PlayLists.Single(p => p.User == "alice" && p.Name == "Faves").Songs);

            // Closing the content page and choosing "Delete Playlist" from the dropdown removes
            // alice's Faves.
            session.Tap("(closewhite.png)");
            session.Tap("(dropdown.png)");
            session.Phone.Answer("Delete Playlist");
            // "Old" is deleted on another phone first: this one says it could not delete it.
            session.Server.Store.PlayLists.RemoveAll(p => p.Name == "Old");
            // Only bob's Faves and its song remain, so alice's deletes matched on both the user
            // and the name.
            var left = Assert.Single(session.Server.Store.PlayLists);
            Assert.Equal(("bob", "Slow River"), (left.User, left.Songs.Single().Title));
            session.Tap("(dropdown.png)");
            // The app still lists "Old" while the server no longer has it, so deleting it fails
            // and the alert names it.
            Assert.Contains("Old could not be deleted.", session.Phone.Answer("Delete Playlist"));
        }

        [Fact]
        public void AGroupIsMadeAndOpens()
        {
            using var session = LoggedIn();
            session.LogIn("alice");
            session.Tap("tab \"profile.png\"");
            session.Tap("button \"Groups\"");
            session.Type("Enter New Group Name", "Band");
            // On the Groups view, this button submits the typed group name.
            var screen = session.Tap("button (search.png)");
            Assert.Contains("\"Band\"", screen);
            screen = session.Tap("\"Band\"");
            Assert.Contains("== GroupContentPage ==", screen);
            Assert.Contains("Band", screen);
        }

        [Fact]
        public void SettingsSaveTheProfileAndTheExplicitSetting()
        {
            using var session = LoggedIn();
            session.LogIn("alice");
            session.Tap("tab \"profile.png\"");
            session.Tap("(profilepic.png)");
            session.Phone.Answer("Edit Profile");
            session.Type("editor", "My new bio");
            session.Type("Full Name", "Alice Anne Smith");
            session.Type("Email", "new@example.com");
            // Turning the switch sets the account's ExplicitContent to false, as the store check
            // at the end shows.
            session.Tap("switch on");
            var screen = session.Tap("button \"Save\"");
            Assert.Contains("Your profile has been saved.", screen);
            screen = session.Phone.Answer("OK");
            Assert.Contains("My new bio", screen);

            var account = session.Server.Store.User("alice");
            // The full name splits at the first space, so "Alice Anne Smith" gives the first name
            // "Alice" and the last name "Anne Smith".
            Assert.Equal(("Alice", "Anne Smith", "new@example.com", "My new bio", false), (account.FirstName, account.LastName, account.Email, account.Bio, account.ExplicitContent));
        }

        [Fact]
        public void SettingsShareTheAppToggleTestModeAndLogOut()
        {
            using var session = LoggedIn();
            session.LogIn("alice");
            session.Tap("tab \"profile.png\"");
            session.Tap("(profilepic.png)");
            session.Phone.Answer("Edit Profile");
            session.Tap("button \"Share\"");
            Assert.Contains("[share] Share Tordevo:", session.Phone.Output);
            var screen = session.Tap("Test Mode: Off");
            Assert.Contains("Test Mode: On", screen);
            // The element with no label opens the debug page. Back returns to settings before the
            // logout.
            screen = session.Tap("(no label)");
            Assert.Contains("== DebugPage", screen);
            session.Phone.Back();

            session.Tap("button \"Logout\"");
            screen = session.Phone.Answer("Yes");
            Assert.Contains("== LoginPage ==", screen);
            // After logout, the preferences file in the device data folder no longer holds the
            // password key but keeps the test mode setting. A relaunch then stays on the login
            // page.
            var preferences = File.ReadAllText(Path.Combine(session.Server.DeviceData, "preferences.json"));
            Assert.DoesNotContain("LoggedInPassword_Key", preferences);
            Assert.Contains("\"IsTestMode_Key\": \"True\"", preferences);
            screen = session.Phone.Relaunch();
            Assert.Contains("== LoginPage ==", screen);
        }

        [Fact]
        public void APickedPictureIsTurnedAndUploaded()
        {
            using var session = LoggedIn();
            var picture = Path.Combine(session.Server.DeviceData, "me.png");
            // A red 40 by 20 PNG is written into the device data folder, so the photo picker can
            // be answered with its path.
            using (var bitmap = new SKBitmap(40, 20))
            using (var file = File.Create(picture))
            {
                bitmap.Erase(SKColors.Red);
                SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).SaveTo(file);
            }
            session.LogIn("alice");
            session.Tap("tab \"profile.png\"");
            session.Tap("(profilepic.png)");
            var screen = session.Phone.Answer("Edit Profile Picture");
            Assert.Contains("-- photo picker:", screen);
            screen = session.Phone.Answer(picture);
            Assert.Contains("(image picture)", screen);
            // One rotation swaps the sides. The uploaded JPEG must therefore be 20 wide and 40
            // high.
            session.Tap("button \"Rotate\"");
            screen = session.Tap("button \"View\"");
            Assert.Contains("Large", screen);
            screen = session.Tap("button \"Save\"");

            Assert.Contains("== ProfilePage ==", screen);
            var account = session.Server.Store.User("alice");
            Assert.Contains($"({account.ProfilePic})", screen);
            // The upload is stored under the account id plus ".jpeg", and the profile page shows
            // the account's new ProfilePic link.
            using var uploaded = SKBitmap.Decode(session.Server.Store.Images[account.Id + ".jpeg"]);
            Assert.Equal((20, 40), (uploaded.Width, uploaded.Height));
        }
    }
}
