/*
 * Tests the pages for choosing a target: a playlist for a post's song, and a group for a follower.
 * WithPlaylistAndGroup sets the scene. bob posts "Glass Harbour" and bob and alice follow each
 * other. alice gets the playlist Faves and the group Band, then logs in and lands on the newsfeed.
 * Each test opens a selection page from a dropdown, picks a row with TapRow, confirms the alert,
 * and checks both the app's pages and the server's Store.
 */
using System.Linq;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// Adding a song to a playlist and a user to a group, from the Phone.
    /// </summary>
    public class SelectTests
    {
        private static PhoneSession WithPlaylistAndGroup()
        {
            var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("alice");
            session.NewPost("bob", "Bob's song", title: "Glass Harbour");
            session.Follow("alice", "bob");
            session.Follow("bob", "alice");
            session.Api(async api =>
            {
                await api.GetPlaylistAsync("alice");
                await api.NewPlaylistAsync("Faves", "alice");
                await api.GetUserGroupListAsync("alice");
                await api.NewGroupAsync("Band", "alice");
            });
            session.LogIn("alice");
            return session;
        }

        [Fact]
        public void APostsSongIsAddedToTheChosenPlaylist()
        {
            using var session = WithPlaylistAndGroup();
            // The first dropdown on the newsfeed belongs to bob's post, which alice sees because
            // she follows him.
            session.Tap("(dropdown.png)");
            var screen = session.Phone.Answer("Add Song to Playlist");
            Assert.Contains("== SelectPlayListPage ==", screen);
            screen = session.TapRow("Faves");
            Assert.Contains("Glass Harbour was added to Faves.", screen);
            screen = session.Phone.Answer("OK");
            Assert.Contains("== NewsfeedPage ==", screen);

            // Only alice's Faves exists, so Single finds it, and it must hold the one song.
            Assert.Equal("Glass Harbour", session.Server.Store.PlayLists.Single().Songs.Single().Title);
            session.Tap("tab \"profile.png\"");
            session.Tap("button \"Playlists\"");
            session.Tap("list (pull to refresh)");
            screen = session.Tap("\"Faves\"");
            Assert.Contains("Glass Harbour", screen);
        }

        [Fact]
        public void AFollowerIsAddedToAGroupTheUserAdministers()
        {
            using var session = WithPlaylistAndGroup();
            session.Api(async api =>
            {
                await api.GetUserGroupListAsync("bob");
                await api.NewGroupAsync("Bob's own", "bob");
            });
            session.Tap("tab \"profile.png\"");
            // The fragment opens the followers page; bob is listed there because he follows alice.
            session.Tap("Followers\"");
            session.Tap("(dropdown.png)");
            var screen = session.Phone.Answer("Add to Group");
            Assert.Contains("== SelectGroupPage ==", screen);
            // bob's own group is not offered, since alice does not run it; only Band is.
            Assert.DoesNotContain("Bob's own", screen);
            screen = session.TapRow("Band");
            Assert.Contains("bob was added to Band.", screen);
            session.Phone.Answer("OK");
            session.Tap("(closewhite.png)");

            session.Tap("button \"Groups\"");
            screen = session.Tap("\"Band\"");
            Assert.Contains("== GroupContentPage ==", screen);
            Assert.Contains("bob", screen);
            // Adding bob to the group also leaves him an "Added to Group" notification on the
            // server.
            Assert.Contains(session.Server.Store.Notifications["bob"], n => n.NotifyType == "Added to Group");
        }
    }
}
