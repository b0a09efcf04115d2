/*
 * Runs the API client directly against a LiveServer, with no phone, to pin down paging and the
 * answers the client's calls give. NewPost builds a post with a fixed song, and each test signs up
 * alice before making calls. The paging test resets the client's paging state by hand before the
 * first page, then advances the index the way loading more does.
 */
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
        public async Task AShortPageEndsTheList()
        {
            using var server = new LiveServer();
            using var api = new TordevoAPIService();
            server.SignUp(api, "alice");
            for (var i = 0; i < 21; i++)
                await api.NewPostAsync(NewPost("alice", "post " + i));
            // Paging state is reset first, so the first request starts at the top.
            api.ProfilePostsIndex = 0;
            api.ReachedProfilePostsEnd = false;
            // 21 posts make a first page of 20, newest first ("post 20"), which does not yet reach
            // the end. Advancing by LoadMoreIncrement fetches the one post left. That short page
            // sets ReachedProfilePostsEnd.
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
        public async Task AnswersSayWhatTheServerDidAndAnotherClientsEndKeepsTheSession()
        {
            using var server = new LiveServer();
            using var api = new TordevoAPIService();
            using var other = new TordevoAPIService();
            server.SignUp(api, "alice");
            await api.NewPostAsync(NewPost("alice", "first"));
            var post = server.Store.Posts[0].Id;
            Assert.True(await api.AddCommentToPostAsync(post, "alice", "Nice", "id"));
            Assert.True(await api.CheckLikesAsync("alice", new Post { Id = post }));
            Assert.True(await api.GetBlockedUserAsync("alice"));

            Assert.True(await api.LoginAsync("alice", "secret1"));
            await api.GetPlaylistAsync("alice");
            await api.NewPlaylistAsync("Mix", "alice");
            var song = NewPost("alice", "").Song;
            // Adding to a playlist that does not exist answers false, and nothing is added.
            Assert.False(await api.AddSongToPlaylistAsync("Gone", "alice", song));
            Assert.True(await api.AddSongToPlaylistAsync("Mix", "alice", song));
            Assert.Single(api.UserPlayLists.Single(p => p.Name == "Mix").Songs);
            // Disposing a second client does not end this client's session: the playlist deletion
            // below still succeeds and empties the Store.
            other.Dispose();
            Assert.True(await api.RemovePlaylistAsync("Mix"));
            Assert.Empty(server.Store.PlayLists);
        }
    }
}
