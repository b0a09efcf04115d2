/*
 * Checks the Newsfeed tab from the phone: which posts the home, global and group feeds show, where
 * a new post lands, how far paging loads, ads, and hidden or blocked content. Each test seeds
 * users, posts, follows, groups, likes or blocks through the session or the API before logging in.
 * It then compares the screen text with what was seeded.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// The Newsfeed tab, its group chooser and posting, from the Phone.
    /// </summary>
    public class NewsfeedTests
    {
        /// <summary>
        /// Only posts of followed users appear, with a like made through the API counted. A post
        /// added after login shows after a refresh, above the older one.
        /// </summary>
        [Fact]
        public void TheHomeFeedShowsFollowedPostsWithTheirLikesAndRefreshes()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("carl");
            session.AddUser("alice");
            var liked = session.NewPost("bob", "Listen to this");
            session.NewPost("carl", "Not followed");
            session.Follow("alice", "bob");
            session.Api(api => api.AddLikeToPostAsync(liked, "alice"));

            var screen = session.LogIn("alice");
            Assert.Contains("Listen to this", screen);
            Assert.Contains("(likepurple.png) \"1\"", screen);
            Assert.DoesNotContain("Not followed", screen);

            session.NewPost("bob", "A second one");
            screen = session.Tap("list (pull to refresh)");
            Assert.Contains("A second one", screen);
            // The newer post must appear earlier in the screen text.
            Assert.True(screen.IndexOf("A second one") < screen.IndexOf("Listen to this"));
        }

        /// <summary>
        /// alice follows no one, so bob's post is missing at first. Choosing Global shows it and
        /// sets the title, and choosing Band shows only that group's post with its like.
        /// </summary>
        [Fact]
        public void ChoosingGlobalOrAGroupChangesTheFeedAndItsTitle()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("alice");
            session.NewPost("bob", "Bob's tune");
            string groupId = null;
            session.Api(async api =>
            {
                await api.GetUserGroupListAsync("alice");
                await api.NewGroupAsync("Band", "alice");
                // The group list is loaded again after the group is made, so that UserGroups holds
                // Band and its Id.
                await api.GetUserGroupListAsync("alice");
                groupId = api.UserGroups.Single().Id;
            });
            var bandNews = session.NewPost("alice", "Band news", groupId: groupId);
            session.Api(api => api.AddLikeToPostAsync(bandNews, "alice"));

            var screen = session.LogIn("alice");
            Assert.DoesNotContain("Bob's tune", screen);

            session.Tap("(groupnewsfeed.png)");
            screen = session.TapRow("Global");
            // The regex wants a line reading just Global after the NewsfeedPage header, with no =
            // in between, so the title belongs to this page.
            Assert.Matches(@"NewsfeedPage ==[^=]*\nGlobal\r?\n", screen);
            Assert.Contains("Bob's tune", screen);

            session.Tap("(groupnewsfeed.png)");
            screen = session.TapRow("Band");
            Assert.Contains("Band news", screen);
            Assert.Contains("(likepurple.png) \"1\"", screen);
            Assert.DoesNotContain("Bob's tune", screen);
        }

        /// <summary>
        /// While Jazz Cats is shown, a post sent to Blues Club must leave the shown feed and its
        /// title unchanged and appear only once Blues Club is chosen.
        /// </summary>
        [Fact]
        public void APostToAGroupLeavesTheShownGroupsFeedAsItIs()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            string jazz = null;
            session.Api(async api =>
            {
                await api.GetUserGroupListAsync("alice");
                await api.NewGroupAsync("Jazz Cats", "alice");
                await api.NewGroupAsync("Blues Club", "alice");
                await api.GetUserGroupListAsync("alice");
                jazz = api.UserGroups.Single(g => g.Name == "Jazz Cats").Id;
            });
            session.NewPost("alice", "Jazz news", groupId: jazz);
            session.LogIn("alice");
            session.Tap("(groupnewsfeed.png)");
            session.TapRow("Jazz Cats");

            session.Type("Enter Title or Artist", "copper");
            // Done on the search entry runs the search for "copper", whose results include the
            // Copper Morning row.
            session.Phone.Done(session.Find("Enter Title or Artist"));
            session.TapRow("Copper Morning");
            session.Type("Enter Caption", "Blues only");
            // The group picker on the new post page sends the post to Blues Club, and the last
            // search.png button then posts it.
            session.Tap("(songsearchgroup.png)");
            session.TapRow("Blues Club");
            var post = Regex.Matches(session.Screen, @"\[(\d+)\] button \(search.png\)").Last().Groups[1].Value;
            var screen = session.Phone.Tap(int.Parse(post));

            Assert.Matches(@"NewsfeedPage ==[^=]*\nJazz Cats\r?\n", screen);
            Assert.Contains("Jazz news", screen);
            Assert.DoesNotContain("Blues only", screen);
            session.Tap("(groupnewsfeed.png)");
            screen = session.TapRow("Blues Club");
            Assert.Contains("Blues only", screen);
            Assert.DoesNotContain("Jazz news", screen);
        }

        /// <summary>
        /// With 25 posts seeded, a search with no result shows an empty list and a disabled button.
        /// A post of a found song then lands above the older posts.
        /// </summary>
        [Fact]
        public void APostOfASearchedSongIsAtTheTopOfTheFeed()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            lock (session.Server.Store.Lock)
            {
                // 24 posts go straight into the store; with the one made through NewPost, alice
                // has 25.
                for (var i = 0; i < 24; i++)
                    session.Server.Store.Posts.Add(new TordevoServer.PostRec { Id = "p" + i, UserName = "alice", Status = "post " + i, Date = System.DateTime.UtcNow, Song = new TordevoServer.SongRec { Title = "Slow River", Artist = "Mira Vale", ExplicitContent = "false" } });
            }
            session.NewPost("alice", "An older post");
            session.LogIn("alice");

            session.Type("Enter Title or Artist", "nothing like this");
            var screen = session.Phone.Done(session.Find("Enter Title or Artist"));
            Assert.Contains("== NewPostPage ==", screen);
            Assert.Contains("(empty list)", screen);
            // The screen's last element is the disabled search.png button.
            Assert.EndsWith("(search.png) (disabled)", screen.TrimEnd());
            session.Tap("(search.png)");

            session.Type("Enter Title or Artist", "copper");
            screen = session.Tap("(search.png)");
            Assert.Contains("The Lantern Lights", screen);
            session.TapRow("Copper Morning");
            session.Type("Enter Caption", "Morning tune");
            var post = Regex.Matches(session.Screen, @"\[(\d+)\] button \(search.png\)").Last().Groups[1].Value;
            screen = session.Phone.Tap(int.Parse(post));

            Assert.Contains("== NewsfeedPage ==", screen);
            // FindRow gives row positions, so the new post must sit above the older one.
            Assert.True(session.FindRow("Morning tune") < session.FindRow("An older post"));
            // The feed is reloaded from its first page, and the next page loads again.
            Assert.Equal(26, Regex.Matches(screen, @"\] row").Count);
            // The provider of the song chosen from the search is stored with the post.
            Assert.Equal(2, session.Server.Store.Posts.Single(p => p.Status == "Morning tune").Song.Provider);
        }

        /// <summary>
        /// Three posts with the store's AdsEnabled flag on give exactly one ad among them and a
        /// loaded-ad line in the phone's output.
        /// </summary>
        [Fact]
        public void AdsStandAmongThePostsWhenTheFlagIsOn()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            for (var i = 0; i < 3; i++)
                session.NewPost("alice", "post " + i);
            session.Server.Store.AdsEnabled = true;

            var screen = session.LogIn("alice");
            Assert.Single(Regex.Matches(screen, @"\(ad YOUR_ADMOB_ANDROID_NEWSFEED_UNIT_ID, MediumRectangle"));
            Assert.Contains("[ad] loaded YOUR_ADMOB_ANDROID_NEWSFEED_UNIT_ID", session.Phone.Output);
        }

        /// <summary>
        /// Exactly 25 posts give 25 rows on login and again after choosing Home, so no rows are
        /// repeated or added beyond the posts that exist.
        /// </summary>
        [Fact]
        public void LoadMoreStopsAtTheShortPage()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            lock (session.Server.Store.Lock)
            {
                for (var i = 0; i < 25; i++)
                    session.Server.Store.Posts.Add(new TordevoServer.PostRec { Id = "p" + i, UserName = "alice", Status = "post " + i, Date = System.DateTime.UtcNow, Song = new TordevoServer.SongRec { Title = "Slow River", Artist = "Mira Vale", ExplicitContent = "false" } });
            }

            var screen = session.LogIn("alice");
            Assert.Equal(25, Regex.Matches(screen, @"\] row").Count);
            Assert.Contains("post 0", screen);

            session.Tap("(groupnewsfeed.png)");
            screen = session.TapRow("Home");
            Assert.Equal(25, Regex.Matches(screen, @"\] row").Count);
        }

        /// <summary>
        /// Hiding and blocking go through the API before login, so the first feed already leaves
        /// out the hidden post and carl's post.
        /// </summary>
        [Fact]
        public void HiddenPostsAndBlockedUsersDoNotShow()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("carl");
            session.AddUser("alice");
            var hidden = session.NewPost("bob", "Hide me");
            session.NewPost("bob", "Keep me");
            session.NewPost("carl", "Carl's post");
            session.Follow("alice", "bob");
            session.Follow("alice", "carl");
            session.Api(async api =>
            {
                await api.HidePostAsync("alice", hidden);
                await api.BlockUserAsync("alice", "carl");
            });

            var screen = session.LogIn("alice");
            Assert.Contains("Keep me", screen);
            Assert.DoesNotContain("Hide me", screen);
            Assert.DoesNotContain("Carl's post", screen);
        }
    }
}
