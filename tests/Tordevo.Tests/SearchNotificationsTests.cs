/*
 * Covers the Search and Notifications tabs and the pages for other users' profiles, driving a
 * PhoneSession. Each test builds its users, follows, posts and groups through PhoneSession helpers
 * or the API client before alice logs in. Some tests change the server's Store directly, sometimes
 * under its lock, to set up notifications, remove posts or set a bio. The test then checks that
 * the screen and the Store agree.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// The Search and Notifications tabs and other users' profiles, from the Phone.
    /// </summary>
    public class SearchNotificationsTests
    {
        [Fact]
        public void SearchListsTopFollowersAndFoundUsersAndOpensTheirProfile()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("bobby");
            session.AddUser("alice");
            session.Follow("alice", "bobby");
            session.LogIn("alice");

            var screen = session.Tap("tab \"generalsearch.png\"");
            // bobby has one follower and bob none, and bobby must be listed first. The quote after
            // bob means "\"bob\"" does not match inside "\"bobby\"".
            Assert.True(screen.IndexOf("\"bobby\"") < screen.IndexOf("\"bob\""));

            session.Type("Search for a User", "zzz");
            screen = session.Tap("button (search.png)");
            Assert.Contains("(empty list)", screen);

            // "BOB" in capitals finds both bob and bobby, so the user search ignores case. Exactly
            // two rows must appear.
            session.Type("Search for a User", "BOB");
            screen = session.Phone.Done(session.Find("Search for a User"));
            Assert.Equal(2, Regex.Matches(screen, @"\] row").Count);
            screen = session.Tap("\"bobby\"");
            Assert.Contains("== OtherUsersProfilePage ==", screen);
            Assert.Contains("bobby Tester", screen);
        }

        [Fact]
        public void NotificationsTellWhatOthersDidAndOpenThePostOrTheUser()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("alice");
            // The setup leaves alice five notifications: a follow, a like, a comment, a group add,
            // and finally a tag from bob's post mentioning @alice.
            var post = session.NewPost("alice", "Alice's song");
            session.Follow("bob", "alice");
            session.Api(async api =>
            {
                await api.GetUserProfileAsync("bob");
                await api.AddLikeToPostAsync(post, "bob");
                await api.AddCommentToPostAsync(post, "bob", "Nice one", api.UserProfile.PublicProfileInfo.ProfileId);
                await api.GetUserGroupListAsync("bob");
                await api.NewGroupAsync("Band", "bob");
                await api.AddUserToGroupAsync("Band", new Data.PublicProfile { UserName = "alice" });
            });
            session.NewPost("bob", "Hey @alice");
            session.LogIn("alice");

            var screen = session.Tap("tab \"notifications.png\"");
            foreach (var message in new[] { "Tagged you in a post", "You have been added to a group", "Commented on your post", "Liked your post", "Followed you" })
                Assert.Contains(message, screen);
            // Notifications are newest first: the tag, made last, sits above the follow, made
            // first.
            Assert.True(screen.IndexOf("Tagged you") < screen.IndexOf("Followed you"));

            session.AddUser("carl");
            session.Follow("carl", "alice");
            screen = session.Tap("list (pull to refresh)");
            // carl's follow only shows after the pull to refresh, which brings the list to six
            // rows.
            Assert.Equal(6, Regex.Matches(screen, @"\] row").Count);

            // FindRow returns the number of the row header. Here the element two numbers after the
            // header opens the post; in the "Followed you" row below, the element one after opens
            // the user.
            screen = session.Phone.Tap(session.FindRow("Liked your post") + 2);
            Assert.Contains("== FullPostPage ==", screen);
            Assert.Contains("Alice's song", screen);
            session.Phone.Back();
            // Once the post is deleted from the Store, tapping the comment notification leaves the
            // phone on the notifications page.
            lock (session.Server.Store.Lock)
                session.Server.Store.Posts.RemoveAll(p => p.Id == post);
            screen = session.Phone.Tap(session.FindRow("Commented on your post") + 2);
            Assert.Contains("== NotificationsPage ==", screen);
            screen = session.Phone.Tap(session.FindRow("Followed you") + 1);
            Assert.Contains("== OtherUsersProfilePage ==", screen);
        }

        [Fact]
        public void NotificationsLoadMoreUpToTheEnd()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            lock (session.Server.Store.Lock)
            {
                // Twenty-five follow notifications are added under the Store's lock. A matching
                // account for each notifier is added after the loop.
                for (var i = 0; i < 25; i++)
                    session.Server.Store.Notify("alice", "user" + i, "Follow");
            }
            session.Server.Store.Accounts.AddRange(Enumerable.Range(0, 25).Select(i => new TordevoServer.Account { Id = "u" + i, UserName = "user" + i }));
            session.LogIn("alice");

            var screen = session.Tap("tab \"notifications.png\"");
            // All 25 "Followed you" lines must be on screen, so the list has to keep loading to
            // its end.
            Assert.Equal(25, Regex.Matches(screen, "Followed you").Count);
        }

        [Fact]
        public void AnotherUsersProfileFollowsUnfollowsAndShowsTheirFollowers()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("carl");
            session.AddUser("alice");
            session.NewPost("bob", "Bob's song");
            session.Follow("carl", "bob");
            session.Api(async api =>
            {
                await api.GetPlaylistAsync("bob");
                await api.NewPlaylistAsync("Bob's list", "bob");
            });
            // The bio is set straight in the Store, so the profile page must load it from the
            // server.
            session.Server.Store.User("bob").Bio = "Plays bass";
            session.LogIn("alice");
            session.Tap("tab \"generalsearch.png\"");

            var screen = session.Tap("\"bob\"");
            Assert.Contains("bob Tester", screen);
            Assert.Contains("Plays bass", screen);
            Assert.Contains("Bob's song", screen);
            // carl follows bob, so bob's profile starts at 1 follower. alice's follow raises it to
            // 2 and adds exactly one ("alice", "bob") pair.
            Assert.Contains("\"1 Followers\" \"0 Following\"", screen);
            Assert.Contains("(follow.png)", screen);

            screen = session.Tap("(follow.png)");
            Assert.Contains("\"2 Followers\"", screen);
            Assert.Contains("(following.png)", screen);
            Assert.Single(session.Server.Store.Follows, f => f == ("alice", "bob"));

            screen = session.Tap("button \"Playlists\"");
            Assert.Contains("\"Bob's list\"", screen);

            screen = session.Tap("\"2 Followers\"");
            Assert.Contains("== OtherFollowersPage ==", screen);
            Assert.Contains("\"alice\"", screen);
            Assert.Contains("\"carl\"", screen);
            session.Tap("(closewhite.png)");

            // Tapping the following icon again unfollows, which drops the count back to 1 and
            // removes the pair.
            screen = session.Tap("(following.png)");
            Assert.Contains("\"1 Followers\"", screen);
            Assert.DoesNotContain(("alice", "bob"), session.Server.Store.Follows);
        }

        [Fact]
        public void TheSafetyMenuSubscribesAndBlocks()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("alice");
            session.NewPost("bob", "Bob's song");
            session.Follow("alice", "bob");
            var screen = session.LogIn("alice");
            Assert.Contains("Bob's song", screen);
            session.Tap("tab \"generalsearch.png\"");
            session.Tap("\"bob\"");

            session.Tap("(safetymenuprofile.png)");
            session.Phone.Answer("Subscribe");
            // Subscribing is stored as an (alice, bob) pair, and the menu then offers
            // "Unsubscribe".
            Assert.Contains(("alice", "bob"), session.Server.Store.Subscriptions);
            screen = session.Tap("(safetymenuprofile.png)");
            Assert.Contains("\"Unsubscribe\"", screen);
            session.Phone.Answer("Block this User");
            screen = session.Phone.Answer("Yes");

            // Blocking returns the phone to the search page and records bob in alice's blocked
            // list. Bob's post then no longer appears in the newsfeed.
            Assert.Contains("== SearchPage ==", screen);
            Assert.Contains("bob", session.Server.Store.Blocked["alice"]);
            screen = session.Tap("tab \"newsfeed.png\"");
            Assert.DoesNotContain("Bob's song", screen);
        }
    }
}
