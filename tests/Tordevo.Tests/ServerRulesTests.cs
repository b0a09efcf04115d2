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
    }
}
