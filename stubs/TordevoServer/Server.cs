// Stand-in for the app's web server: every path of TordevoAPIStrings that the app calls, each a
// POST with a form body, answered in the wire format the client reads. A login gives the client a
// session cookie, which tells whose playlists a removal acts on.
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace TordevoServer
{
    public static class Server
    {
        private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { PropertyNamingPolicy = null };

        /// <summary>
        /// Builds the server on the given command line (e.g. --urls http://127.0.0.1:5080).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var catalogue = JsonSerializer.Deserialize<List<SongRec>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json")));
            foreach (var song in catalogue)
            {
                var slug = Regex.Replace(song.Title.ToLowerInvariant(), "[^a-z0-9]+", "-");
                song.PlayLink = song.Provider == 2 ? $"https://music.apple.example/album/{slug}" : $"https://open.spotify.example/track/{slug}";
                song.PreviewLink = song.NoPreview ? "" : $"https://previews.musicshare.example/{song.Provider}/{slug}.m4a";
                song.CoverArtLink = $"https://art.musicshare.example/{slug}.jpg";
            }
            var store = new Store(catalogue);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            Map(app, store);
            Sns.Map(app, store);
            app.MapGet("/images/{name}", (string name) =>
            {
                lock (store.Lock)
                    return store.Images.TryGetValue(name, out var bytes) ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound();
            });
            return app;
        }

        private static IResult Json(object value) => Results.Text(JsonSerializer.Serialize(value, _json), "application/json");

        private static void Post(WebApplication app, string path, Func<IFormCollection, HttpRequest, IResult> handler, Store store)
        {
            app.MapPost(path, async (HttpRequest request) =>
            {
                var form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
                lock (store.Lock)
                    return handler(form, request);
            });
        }

        private static int Index(IFormCollection f) => int.TryParse(f["index"], out var i) ? i : 0;

        private static SongRec FormSong(IFormCollection f) => new SongRec
        {
            Title = f["song[Title]"],
            Artist = f["song[Artist]"],
            PlayLink = f["song[PlayLink]"],
            PreviewLink = f["song[PreviewLink]"],
            CoverArtLink = f["song[CoverArtLink]"],
            Provider = ProviderOf(f["song[PlayLink]"]),
            ExplicitContent = f["explicitcontent"]
        };

        /// <summary>
        /// The client sends no provider with a post: it is read off the play link.
        /// </summary>
        private static int ProviderOf(string link) => link != null && (link.Contains("apple") || link.Contains("itunes")) ? 2 : 1;

        private static void Map(WebApplication app, Store s)
        {
            void P(string path, Func<IFormCollection, IResult> handler) => Post(app, path, (f, r) => handler(f), s);

            #region Account

            Post(app, "/login", (f, request) =>
            {
                var a = s.Find(f["email"]);
                if (a == null || a.Password != f["password"])
                    return Results.Unauthorized();
                var token = Guid.NewGuid().ToString("N");
                s.Sessions[token] = a.UserName;
                request.HttpContext.Response.Cookies.Append("session", token);
                return Results.Ok("Logged in");
            }, s);
            P("/signup", f =>
            {
                string name = f["username"], email = f["email"];
                if (string.IsNullOrEmpty(name) || s.Find(name) != null || (!string.IsNullOrEmpty(email) && s.Find(email) != null))
                    return Results.Conflict("User exists");
                s.Accounts.Add(new Account { Id = s.NewId(), UserName = name, Email = email, Password = f["password"] });
                return Results.Ok("Signed up");
            });
            P("/check_username", f => s.User(f["UserName"]) == null ? Results.Ok("Available") : Results.Conflict("Taken"));
            P("/reset_password", f => s.Find(f["email"]) != null ? Results.Ok("Reset sent") : Results.NotFound("No user"));
            P("/change_password", f =>
            {
                var a = s.User(f["username"]);
                if (a == null)
                    return Results.NotFound("No user");
                a.Password = f["newPassword"];
                return Results.Ok("Changed");
            });

            #endregion

            #region Profile

            IResult SaveProfile(IFormCollection f, bool isNew)
            {
                var a = s.User(f["username"]);
                if (a == null)
                    return Results.NotFound("No user");
                a.FirstName = f["firstname"];
                a.LastName = f["lastname"];
                a.Phone = f["phone"];
                a.Bio = f["bio"];
                if (!string.IsNullOrEmpty(f["email"]))
                    a.Email = f["email"];
                if (isNew)
                    a.AcceptedEULA = a.AcceptedPrivacy = a.Over13 = false;
                return Results.Ok("Saved");
            }
            P("/new_profile", f => SaveProfile(f, true));
            P("/update_profile", f => SaveProfile(f, false));
            P("/get_profile", f =>
            {
                var a = s.User(f["username"]);
                return a == null ? Results.NotFound("No user") : Json(s.ProfileDoc(a));
            });
            P("/update_followers_count", f => s.User(f["username"]) == null ? Results.NotFound("No user") : Results.Ok("Updated"));
            Post(app, "/uploadimage", (f, request) =>
            {
                var a = s.User(f["username"]);
                var file = f.Files.GetFile("file");
                if (a == null || file == null)
                    return Results.BadRequest("Failed");
                using var bytes = new MemoryStream();
                file.CopyTo(bytes);
                var name = a.Id + ".jpeg";
                s.Images[name] = bytes.ToArray();
                a.ProfilePic = $"{request.Scheme}://{request.Host}/images/{name}?v={DateTime.UtcNow.Ticks}";
                return Results.Ok("Uploaded");
            }, s);
            foreach (var (path, field) in new[] { ("/update_EULA", "AcceptedEULA"), ("/update_Privacy", "AcceptedPrivacy"), ("/update_Over13", "Over13"), ("/update_explicit_setting", "explicitenabled") })
            {
                P(path, f =>
                {
                    var a = s.User(f["username"]);
                    if (a == null || !bool.TryParse(f[field], out var value))
                        return Results.BadRequest("Failed");
                    switch (field)
                    {
                        case "AcceptedEULA": a.AcceptedEULA = value; break;
                        case "AcceptedPrivacy": a.AcceptedPrivacy = value; break;
                        case "Over13": a.Over13 = value; break;
                        default: a.ExplicitContent = value; break;
                    }
                    return Results.Ok("Updated");
                });
            }

            #endregion

            #region Posts

            P("/get_posts", f =>
            {
                string name = f["username"];
                var posts = s.Feed(p => string.IsNullOrEmpty(name) || p.UserName == name, f["explicitcontent"]);
                return Json(Store.Page(posts, Index(f)).Select(s.PostDoc));
            });
            P("/get_newsfeed", f =>
            {
                string name = f["username"];
                var followed = s.Follows.Where(e => e.Follower == name).Select(e => e.Followed).ToHashSet();
                var posts = s.Feed(p => p.UserName == name || followed.Contains(p.UserName), f["explicitcontent"]);
                return Json(Store.Page(posts, Index(f)).Select(s.PostDoc));
            });
            P("/get_single_post", f =>
            {
                var post = s.Posts.FirstOrDefault(p => p.Id == f["postid"]);
                return post == null ? Results.NotFound("No post") : Json(s.PostDoc(post));
            });
            IResult NewPost(IFormCollection f, bool share)
            {
                string name = f["name"], groupId = f["groupid"];
                if (s.User(name) == null)
                    return Results.NotFound("No user");
                var post = new PostRec
                {
                    Id = s.NewId(),
                    UserName = name,
                    Status = f["status"],
                    Time = f["time"],
                    Song = FormSong(f),
                    Date = DateTime.UtcNow,
                    GroupPost = !string.IsNullOrEmpty(groupId)
                };
                var group = s.Groups.FirstOrDefault(g => g.Id == groupId);
                group?.PostIds.Add(post.Id);
                if (share)
                {
                    var original = s.Posts.FirstOrDefault(p => p.Id == f["originalpostid"]);
                    post.OriginalPostId = f["originalpostid"];
                    post.OriginalUserName = f["originalusername"];
                    post.ShareProfileImage = f["pic"];
                    if (original != null)
                        original.NumberOfShares++;
                    s.Posts.Add(post);
                    s.Notify(post.OriginalUserName, name, "Share Post", original ?? post);
                }
                else
                {
                    s.Posts.Add(post);
                    s.NotifyTagged(post.Status, name, post);
                }
                return Results.Ok("Posted");
            }
            P("/new_post", f => NewPost(f, false));
            P("/new_post_share", f => NewPost(f, true));
            P("/edit_post", f =>
            {
                var post = s.Posts.FirstOrDefault(p => p.Id == f["postid"]);
                if (post == null)
                    return Results.NotFound("No post");
                if (f.ContainsKey("status"))
                    post.Status = f["status"];
                return Results.Ok("Edited");
            });
            P("/remove_post", f =>
            {
                string id = f["postid"];
                if (s.Posts.RemoveAll(p => p.Id == id) == 0)
                    return Results.NotFound("No post");
                s.Groups.ForEach(g => g.PostIds.Remove(id));
                return Results.Ok("Removed");
            });
            P("/search_post", f => Json(s.Posts.Where(p => (p.Status ?? "").Contains(f["searchdata"].ToString(), StringComparison.OrdinalIgnoreCase)).Select(s.PostDoc)));

            #endregion

            #region Likes and comments

            P("/add_post_like", f =>
            {
                var post = s.Posts.FirstOrDefault(p => p.Id == f["postid"]);
                string name = f["username"];
                if (post == null)
                    return Results.NotFound("No post");
                if (post.Likes.Contains(name))
                    return Results.Text("Already Liked", statusCode: 403);
                post.Likes.Add(name);
                s.Notify(post.UserName, name, "Add Like", post);
                return Results.Ok("Liked");
            });
            P("/remove_post_like", f =>
            {
                var post = s.Posts.FirstOrDefault(p => p.Id == f["postid"]);
                if (post == null || !post.Likes.Remove(f["username"]))
                    return Results.NotFound("Not Liked");
                return Results.Ok("Removed");
            });
            P("/check_likes", f =>
            {
                var post = s.Posts.FirstOrDefault(p => p.Id == f["postid"]);
                if (post == null)
                    return Results.NotFound("No post");
                return post.Likes.Contains(f["username"]) ? Results.Text("Already Liked", statusCode: 403) : Results.Text("Not Liked");
            });
            P("/add_post_comment", f =>
            {
                var post = s.Posts.FirstOrDefault(p => p.Id == f["postid"]);
                string name = f["username"];
                if (post == null)
                    return Results.NotFound("No post");
                post.Comments.Add(new CommentRec { Id = s.NewId(), Text = f["comment"], UserName = name, ProfileId = f["profileid"] });
                s.Notify(post.UserName, name, "Add Comment", post);
                s.NotifyTagged(f["comment"], name, post);
                return Results.Ok("Commented");
            });

            #endregion

            #region Playlists

            P("/new_playlist", f =>
            {
                string name = f["name"], user = f["user"];
                if (string.IsNullOrEmpty(name) || s.PlayLists.Any(p => p.User == user && p.Name == name))
                    return Results.Conflict("Playlist exists");
                s.PlayLists.Add(new PlayListRec { Id = s.NewId(), User = user, Name = name });
                return Results.Ok("Created");
            });
            P("/add_song", f =>
            {
                var list = s.PlayLists.FirstOrDefault(p => p.User == f["user"] && p.Name == f["playlistname"]);
                if (list == null)
                    return Results.NotFound("No playlist");
                list.Songs.Add(new SongRec
                {
                    Title = f["title"],
                    Artist = f["artist"],
                    PlayLink = f["PlayLink"],
                    PreviewLink = f["PreviewLink"],
                    CoverArtLink = f["CoverArtLink"],
                    Provider = int.TryParse(f["provider"], out var provider) ? provider : ProviderOf(f["PlayLink"]),
                    ExplicitContent = f["explicitcontent"]
                });
                return Results.Ok("Added");
            });
            P("/get_playlists", f => Json(s.PlayLists.Where(p => p.User == f["username"]).Select(p => new
            {
                _id = p.Id,
                __v = 0,
                PlayList = new { p.User, p.Name, comment = new string[0], Songs = p.Songs.Select(s.SongDoc) }
            })));
            Post(app, "/remove_song", (f, request) =>
            {
                var list = s.PlayLists.FirstOrDefault(p => p.User == s.SessionUser(request) && p.Name == f["playlistname"]);
                var song = list?.Songs.FirstOrDefault(x => x.Title == f["title"] && x.Artist == f["artist"] && x.PlayLink == f["playlink"] && x.PreviewLink == f["previewlink"]);
                if (song == null)
                    return Results.NotFound("No song");
                list.Songs.Remove(song);
                return Results.Ok("Removed");
            }, s);
            Post(app, "/remove_playlist", (f, request) => s.PlayLists.RemoveAll(p => p.User == s.SessionUser(request) && p.Name == f["playlistname"]) > 0
                ? Results.Ok("Removed") : Results.NotFound("No playlist"), s);

            #endregion

            #region Groups

            P("/get_groups", f =>
            {
                string name = f["username"];
                return Json(s.Groups.Where(g => g.Users.Contains(name) || g.Admins.Contains(name)).Select(g => new
                {
                    _id = g.Id,
                    __v = 0,
                    Group = new { GroupName = g.Name, GroupPic = (string)null, GroupUsers = g.Users, g.PostIds, Admin = g.Admins }
                }));
            });
            P("/new_group", f =>
            {
                string name = f["groupname"], admin = f["admin"];
                if (string.IsNullOrEmpty(name) || s.Groups.Any(g => g.Name == name))
                    return Results.Conflict("Group exists");
                var group = new GroupRec { Id = s.NewId(), Name = name };
                group.Users.Add(admin);
                group.Admins.Add(admin);
                s.Groups.Add(group);
                return Results.Ok("Created");
            });
            P("/remove_group", f => s.Groups.RemoveAll(g => g.Name == f["groupname"]) > 0 ? Results.Ok("Removed") : Results.NotFound("No group"));
            P("/add_user_to_group", f =>
            {
                var group = s.Groups.FirstOrDefault(g => g.Name == f["groupname"]);
                string user = f["user"];
                if (group == null || s.User(user) == null)
                    return Results.NotFound("No group");
                if (!group.Users.Contains(user))
                {
                    group.Users.Add(user);
                    s.Notify(user, group.Admins.FirstOrDefault(), "Added to Group");
                }
                return Results.Ok("Added");
            });
            P("/remove_user_from_group", f =>
            {
                var group = s.Groups.FirstOrDefault(g => g.Name == f["groupname"]);
                if (group == null || !group.Users.Remove(f["user"]))
                    return Results.NotFound("No member");
                group.Admins.Remove(f["user"]);
                return Results.Ok("Removed");
            });
            P("/add_post_to_groups", f =>
            {
                var group = s.Groups.FirstOrDefault(g => g.Id == f["groupid"]);
                if (group == null || s.Posts.All(p => p.Id != f["postid"]))
                    return Results.NotFound("No group");
                if (!group.PostIds.Contains(f["postid"]))
                    group.PostIds.Add(f["postid"]);
                return Results.Ok("Added");
            });
            P("/remove_post_from_group", f =>
            {
                var group = s.Groups.FirstOrDefault(g => g.Id == f["groupid"]);
                return group != null && group.PostIds.Remove(f["postid"]) ? Results.Ok("Removed") : Results.NotFound("No post");
            });
            P("/get_group_posts", f =>
            {
                var group = s.Groups.FirstOrDefault(g => g.Id == f["groupid"]);
                var posts = group == null ? new List<PostRec>() : s.Feed(p => group.PostIds.Contains(p.Id), null).ToList();
                return posts.Count == 0 ? Results.Text("No Post list") : Json(posts.Select(s.PostDoc));
            });

            #endregion

            #region Follow and subscribe

            P("/follow_user", f =>
            {
                string name = f["username"], other = f["userifollow"];
                if (s.User(name) == null || s.User(other) == null || name == other)
                    return Results.NotFound("No user");
                if (!s.Follows.Contains((name, other)))
                {
                    s.Follows.Add((name, other));
                    s.Notify(other, name, "Follow");
                }
                return Results.Ok("Followed");
            });
            P("/unfollow_user", f => s.Follows.Remove((f["username"], f["userifollow"])) ? Results.Ok("Unfollowed") : Results.NotFound("Not followed"));
            P("/check_user_following", f => Results.Text(s.Follows.Contains((f["username"], f["followusername"])) ? "true" : "no"));
            P("/get_users_i_follow", f =>
            {
                string name = f["username"];
                var page = Store.Page(Enumerable.Reverse(s.Follows).Where(e => e.Follower == name).Select(e => s.User(e.Followed)), Index(f));
                return Json(new
                {
                    _id = s.User(name)?.Id,
                    Following = new
                    {
                        UserName = name,
                        ProfilePic = s.Pic(name) ?? "profilepic.png",
                        UserIFollow = page.Select(a => new { _id = a.Id, a.UserName, ProfilePic = a.ProfilePic ?? "profilepic.png" })
                    }
                });
            });
            P("/get_users_follow_me", f =>
            {
                string name = f["username"];
                var page = Store.Page(Enumerable.Reverse(s.Follows).Where(e => e.Followed == name).Select(e => s.User(e.Follower)), Index(f));
                return Json(page.Select(a => new { a.UserName, ProfilePic = a.ProfilePic ?? "profilepic.png" }));
            });
            P("/get_top_followers", f => Json(s.Accounts.OrderByDescending(a => s.FollowerCount(a.UserName)).Take(Store.PageSize)
                .Select(a => new { _id = a.Id, user = new { username = a.UserName, profile_pic = a.ProfilePic ?? "profilepic.png", Followers = s.FollowerCount(a.UserName).ToString() } })));
            P("/add_new_subscribed", f =>
            {
                if (s.User(f["subscribedname"]) == null)
                    return Results.NotFound("No user");
                s.Subscriptions.Add((f["username"], f["subscribedname"]));
                return Results.Ok("Subscribed");
            });
            P("/check_subscribed", f => Results.Text(s.Subscriptions.Contains((f["username"], f["checkuser"])) ? "true" : "no"));
            P("/remove_subscribed_user", f => s.Subscriptions.Remove((f["username"], f["removeuser"])) ? Results.Ok("Removed") : Results.NotFound("Not subscribed"));

            #endregion

            #region Notifications

            P("/get_notifications", f =>
            {
                string name = f["username"];
                var list = s.Notifications.TryGetValue(name, out var all) ? all : new List<NotificationRec>();
                return Json(new
                {
                    _id = s.User(name)?.Id,
                    __v = 0,
                    UserName = name,
                    Notifications = Store.Page(list, Index(f)).Select(n => new { _id = n.Id, n.OtherUser, n.NotifyType, n.PostID, DateCreated = Store.Iso(n.Date), n.PostPic, n.ProfilePic })
                });
            });

            #endregion

            #region Moderation

            List<string> ListOf(Dictionary<string, List<string>> lists, string user) =>
                lists.TryGetValue(user, out var list) ? list : lists[user] = new List<string>();
            P("/hide_post", f =>
            {
                var list = ListOf(s.Hidden, f["username"]);
                if (!list.Contains(f["postid"]))
                    list.Add(f["postid"]);
                return Results.Ok("Hidden");
            });
            P("/get_hidden_post", f =>
            {
                string name = f["username"];
                return Json(new { _id = s.User(name)?.Id, Hidden = new { UserName = name, Posts = ListOf(s.Hidden, name).Select(id => new { _id = id, PostId = id }) } });
            });
            P("/add_block", f =>
            {
                var list = ListOf(s.Blocked, f["username"]);
                if (s.User(f["blockuser"]) == null)
                    return Results.NotFound("No user");
                if (!list.Contains(f["blockuser"]))
                    list.Add(f["blockuser"]);
                return Results.Ok("Blocked");
            });
            P("/get_block_data", f =>
            {
                string name = f["username"];
                return Json(new { _id = s.User(name)?.Id, Blocked = new { UserName = name, BlockedUsers = ListOf(s.Blocked, name).Select(u => new { _id = s.User(u)?.Id, UserName = u }) } });
            });
            P("/remove_block", f => ListOf(s.Blocked, f["username"]).Remove(f["blockuser"]) ? Results.Ok("Removed") : Results.NotFound("Not blocked"));
            P("/flag_post", f =>
            {
                if (s.Posts.All(p => p.Id != f["postid"]))
                    return Results.NotFound("No post");
                s.Flags.Add((f["username"], f["postid"], f["flagreason"], f["postuser"]));
                return Results.Ok("Flagged");
            });

            #endregion

            #region Ads and push

            P("/get_ads", f => Json(new { _id = "ads", AdsEnabled = new { ads = s.AdsEnabled, account = "stand-in" } }));
            P("/update_Ads", f =>
            {
                if (!bool.TryParse(f["AdsEnabled"], out var enabled))
                    return Results.BadRequest("Failed");
                s.AdsEnabled = enabled;
                return Results.Ok("Updated");
            });
            P("/new_arn", f =>
            {
                var a = s.User(f["username"]);
                if (a == null)
                    return Results.NotFound("No user");
                a.Arn = f["endpoint"];
                return Results.Ok("Saved");
            });

            #endregion

            #region Song and user search

            IEnumerable<SongRec> Songs(IFormCollection f, int provider)
            {
                string text = f["songname"];
                if (string.IsNullOrWhiteSpace(text))
                    return new List<SongRec>();
                return s.Catalogue.Where(x => (provider == 0 || x.Provider == provider)
                    && (x.Title.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase) || x.Artist.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase)));
            }
            P("/search", f => Json(Songs(f, 0).Select(s.SongDoc)));
            P("/search_song", f =>
            {
                string provider = f["provider"];
                if (provider != "apple" && provider != "spotify")
                    return Results.BadRequest("Failed: unknown provider");
                return Json(Songs(f, provider == "apple" ? 2 : 1).Select(s.SongDoc));
            });
            P("/search_username", f =>
            {
                string text = f["username"];
                var found = string.IsNullOrWhiteSpace(text) ? new List<Account>() : s.Accounts.Where(a => a.UserName.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
                return Json(found.Select(a => new { _id = a.Id, User = new { a.UserName, FavoriteSong = (string)null, profile_pic = a.ProfilePic } }));
            });

            #endregion
        }
    }
}
