using System.Linq;
using System.Threading.Tasks;
using Tordevo.API;
using Tordevo.Data;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// The first commit's API client against the web server's stand-in: the rules and error paths
    /// the jobs rest on.
    /// </summary>
    public class ServerRulesTests
    {
        private static Post NewPost(string user, string status, string title = "Copper Morning") => new Post
        {
            User = new PublicProfile { UserName = user },
            Status = status,
            Song = new Song { Title = title, Artist = "The Lantern Lights", PlayLink = "https://open.spotify.example/track/x", PreviewLink = "p", CoverArtLink = "c", ExplicitContent = "false" }
        };

        [Fact]
        public async Task WrongPasswordsAndTakenNamesAreRefused()
        {
            using var server = new LiveServer();
            using var api = new TordevoAPIService();
            server.SignUp(api, "alice");
            Assert.False(await api.UserNameAvailableAsync("alice"));
            Assert.True(await api.UserNameAvailableAsync("bob"));
            Assert.False(await api.SignupAsync("alice", "other1", "x@example.com"));
            Assert.False(await api.LoginAsync("alice", "wrong1"));
            Assert.False(api.UserProfile.IsLoggedIn);
            Assert.True(await api.LoginAsync("alice@example.com", "secret1"));
            Assert.True(api.PasswordAcceptableAsync("12345") && !api.PasswordAcceptableAsync("1234") && !api.PasswordAcceptableAsync(new string('x', 16)));
        }

        [Fact]
        public async Task AShortPageEndsTheList()
        {
            using var server = new LiveServer();
            using var api = new TordevoAPIService();
            server.SignUp(api, "alice");
            for (var i = 0; i < 21; i++)
                await api.NewPostAsync(NewPost("alice", "post " + i));
            api.ProfilePostsIndex = 0;
            api.ReachedProfilePostsEnd = false;
            Assert.True(await api.GetPostAsync("alice", true));
            Assert.Equal(20, api.UserPosts.Count);
            Assert.Equal("post 20", api.UserPosts[0].Status);
            Assert.False(api.ReachedProfilePostsEnd);
            api.ProfilePostsIndex += api.LoadMoreIncrement;
            Assert.True(await api.GetPostAsync("alice", true));
            Assert.Equal(21, api.UserPosts.Count);
            Assert.True(api.ReachedProfilePostsEnd);
        }

        [Fact]
        public async Task HiddenPostsAndBlockedUsersLeaveTheFeed()
        {
            using var server = new LiveServer();
            using var api = new TordevoAPIService();
            server.SignUp(api, "bob");
            server.SignUp(api, "carl");
            server.SignUp(api, "alice");
            await api.NewPostAsync(NewPost("bob", "bob one"));
            await api.NewPostAsync(NewPost("bob", "bob two"));
            await api.NewPostAsync(NewPost("carl", "carl one"));
            await api.GetUserProfileAsync("alice");
            await api.FollowUserAsync("alice", new PublicProfile { UserName = "bob" });
            await api.FollowUserAsync("alice", new PublicProfile { UserName = "carl" });
            Assert.True(await api.GetGeneralFeedAsync("alice", true));
            Assert.Equal(3, api.Generalfeed.Count);

            await api.HidePostAsync("alice", api.Generalfeed.First(p => p.Status == "bob two").Id);
            await api.GetHiddenPostAsync("alice");
            await api.BlockUserAsync("alice", "carl");
            await api.GetBlockedUserAsync("alice");
            Assert.True(await api.GetGeneralFeedAsync("alice", true));
            Assert.Equal(new[] { "bob one" }, api.Generalfeed.Select(p => p.Status));
        }

        [Fact]
        public async Task LikesAreReadBackAndTellTheAuthor()
        {
            using var server = new LiveServer();
            using var api = new TordevoAPIService();
            server.SignUp(api, "bob");
            server.SignUp(api, "alice");
            await api.NewPostAsync(NewPost("bob", "like me"));
            await api.GetUserProfileAsync("alice");
            await api.FollowUserAsync("alice", new PublicProfile { UserName = "bob" });
            await api.GetGeneralFeedAsync("alice", true);
            var post = api.Generalfeed.Single();

            await api.CheckLikesAsync("alice", "Home");
            Assert.False(post.LikedByUser);
            Assert.True(await api.AddLikeToPostAsync(post.Id, "alice"));
            Assert.False(await api.AddLikeToPostAsync(post.Id, "alice"));
            await api.CheckLikesAsync("alice", "Home");
            Assert.True(post.LikedByUser);

            Assert.True(await api.GetNotificationsAsync("bob"));
            Assert.Equal(new[] { NotificationType.FollowUser, NotificationType.Like }, api.UserNotifications.Select(n => n.NotifyType).Reverse());
            Assert.All(api.UserNotifications, n => Assert.Equal("alice", n.OtherUserName));
            Assert.True(await api.GetNotificationsAsync("alice"));
            Assert.Empty(api.UserNotifications);
        }

        [Fact]
        public async Task AShareCarriesTheOriginalAuthor()
        {
            using var server = new LiveServer();
            using var api = new TordevoAPIService();
            server.SignUp(api, "bob");
            server.SignUp(api, "alice");
            await api.NewPostAsync(NewPost("bob", "share me"));
            await api.GetUserProfileAsync("alice");
            api.OtherUsersPostsIndex = 0;
            await api.GetOtherUserPostAsync("bob", true);
            var original = api.OtherUserPosts.Single();

            var share = NewPost("alice", original.Status);
            share.SharedUserName = "bob";
            share.SharedProfileImage = "profilepic.png";
            share.OriginalPostId = original.Id;
            Assert.True(await api.SharePostAsync(share));
            var shared = api.UserPosts.Single();
            Assert.Equal("bob", shared.User.UserName);
            Assert.Equal("alice", shared.SharedUserName);
            Assert.Equal(original.Id, shared.OriginalPostId);
            Assert.Equal(1, server.Store.Posts.Single(p => p.Id == original.Id).NumberOfShares);
        }

        [Fact]
        public async Task FollowingChangesTheCountsOnce()
        {
            using var server = new LiveServer();
            using var api = new TordevoAPIService();
            server.SignUp(api, "bob");
            server.SignUp(api, "alice");
            await api.GetUserProfileAsync("alice");
            var bob = new PublicProfile { UserName = "bob" };
            Assert.True(await api.FollowUserAsync("alice", bob));
            Assert.True(await api.FollowUserAsync("alice", bob));
            Assert.Equal("1 Following", ((Profile)api.UserProfile).PublicProfileInfo.Following);
            await api.GetOtherUserProfileAsync("bob");
            Assert.Equal("1 Followers", api.OtherUserProfile.PublicProfileInfo.Followers);
            Assert.True(await api.CheckUserFollowAsync("alice", "bob"));
            Assert.True(api.IsUserFollowed);

            Assert.True(await api.UnfollowUserAsync("alice", bob));
            Assert.Equal("0 Following", api.UserProfile.PublicProfileInfo.Following);
            await api.CheckUserFollowAsync("alice", "bob");
            Assert.False(api.IsUserFollowed);
        }
    }
}
