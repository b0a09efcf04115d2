// Stand-in for the app's web server: the state it keeps, in memory, and the JSON shapes the
// app's client reads (Tordevo.API/src/ServerData).
using System.Text.RegularExpressions;

namespace TordevoServer
{
    public class Account
    {
        public string Id, UserName, Email, Password, FirstName, LastName, Phone, Bio, ProfilePic, Arn;
        public bool AcceptedEULA, AcceptedPrivacy, Over13, ExplicitContent = true;
    }

    public class SongRec
    {
        public string Title { get; set; }
        public string Artist { get; set; }
        public string PlayLink { get; set; }
        public string PreviewLink { get; set; }
        public string CoverArtLink { get; set; }
        public int Provider { get; set; }
        public string ExplicitContent { get; set; }
        public bool NoPreview { get; set; }
    }

    public class CommentRec
    {
        public string Id, Text, UserName, ProfileId;
    }

    public class PostRec
    {
        public string Id, UserName, Status, Time, OriginalPostId = "", OriginalUserName = "", ShareProfileImage = "";
        public SongRec Song;
        public DateTime Date;
        public bool GroupPost;
        public int NumberOfShares;
        public List<CommentRec> Comments = new List<CommentRec>();
        public List<string> Likes = new List<string>();
    }

    public class PlayListRec
    {
        public string Id, User, Name;
        public List<SongRec> Songs = new List<SongRec>();
    }

    public class GroupRec
    {
        public string Id, Name;
        public List<string> Users = new List<string>(), Admins = new List<string>(), PostIds = new List<string>();
    }

    public class NotificationRec
    {
        public string Id, OtherUser, NotifyType, PostID, PostPic, ProfilePic;
        public DateTime Date;
    }

    public class Store
    {
        public const int PageSize = 20;
        private int _nextId;

        public readonly object Lock = new object();
        public readonly List<Account> Accounts = new List<Account>();
        /// <summary>Session cookie → the user who logged in with it.</summary>
        public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        /// <summary>Follow edges (follower, followed), newest last.</summary>
        public readonly List<(string Follower, string Followed)> Follows = new List<(string, string)>();
        public readonly HashSet<(string User, string Subscribed)> Subscriptions = new HashSet<(string, string)>();
        public readonly List<PostRec> Posts = new List<PostRec>();
        public readonly List<PlayListRec> PlayLists = new List<PlayListRec>();
        public readonly List<GroupRec> Groups = new List<GroupRec>();
        public readonly Dictionary<string, List<NotificationRec>> Notifications = new Dictionary<string, List<NotificationRec>>();
        public readonly Dictionary<string, List<string>> Hidden = new Dictionary<string, List<string>>();
        public readonly Dictionary<string, List<string>> Blocked = new Dictionary<string, List<string>>();
        public readonly List<(string User, string PostId, string Reason, string PostUser)> Flags = new List<(string, string, string, string)>();
        public readonly Dictionary<string, byte[]> Images = new Dictionary<string, byte[]>();
        public readonly Dictionary<string, (string Token, bool Enabled)> Endpoints = new Dictionary<string, (string, bool)>();
        public readonly List<SongRec> Catalogue;
        public bool AdsEnabled;

        public Store(List<SongRec> catalogue)
        {
            Catalogue = catalogue;
        }

        public string NewId() => (++_nextId).ToString("x24");

        public Account Find(string nameOrEmail) =>
            Accounts.FirstOrDefault(a => a.UserName == nameOrEmail || (!string.IsNullOrEmpty(a.Email) && a.Email == nameOrEmail));

        public Account User(string userName) => Accounts.FirstOrDefault(a => a.UserName == userName);

        /// <summary>
        /// The user whose login gave the request's session cookie, or null.
        /// </summary>
        public string SessionUser(HttpRequest request) =>
            request.Cookies.TryGetValue("session", out var token) && Sessions.TryGetValue(token, out var user) ? user : null;

        public string Pic(string userName) => User(userName)?.ProfilePic;

        public int FollowerCount(string userName) => Follows.Count(f => f.Followed == userName);

        public int FollowingCount(string userName) => Follows.Count(f => f.Follower == userName);

        public static string Iso(DateTime date) => date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

        public static List<T> Page<T>(IEnumerable<T> items, int index) => items.Skip(index).Take(PageSize).ToList();

        /// <summary>
        /// Tells <paramref name="user"/> what <paramref name="actor"/> did; never of one's own action.
        /// </summary>
        public void Notify(string user, string actor, string type, PostRec post = null)
        {
            if (user == actor || User(user) == null)
                return;
            if (!Notifications.TryGetValue(user, out var list))
                Notifications[user] = list = new List<NotificationRec>();
            list.Insert(0, new NotificationRec
            {
                Id = NewId(),
                OtherUser = actor,
                NotifyType = type,
                PostID = post?.Id,
                PostPic = post?.Song?.CoverArtLink,
                ProfilePic = type == "Added to Group" ? null : Pic(actor),
                Date = DateTime.UtcNow
            });
        }

        /// <summary>
        /// A "Tagged User" notification for each @name in the text that names a user.
        /// </summary>
        public void NotifyTagged(string text, string actor, PostRec post)
        {
            foreach (var name in Regex.Matches(text ?? "", @"@([\w.\-]+)").Select(m => m.Groups[1].Value).Distinct())
                Notify(name, actor, "Tagged User", post);
        }

        public object ProfileDoc(Account a) => new
        {
            _id = a.Id,
            __v = 0,
            user = new
            {
                username = a.UserName,
                email = a.Email,
                a.FirstName,
                a.LastName,
                a.Phone,
                a.Bio,
                profile_pic = a.ProfilePic,
                Followers = FollowerCount(a.UserName).ToString(),
                Following = FollowingCount(a.UserName).ToString(),
                a.AcceptedEULA,
                a.AcceptedPrivacy,
                a.Over13,
                a.ExplicitContent
            }
        };

        public object SongDoc(SongRec s) => s == null ? null : new
        {
            s.Title,
            s.Artist,
            s.PlayLink,
            s.PreviewLink,
            s.CoverArtLink,
            s.Provider,
            s.ExplicitContent
        };

        public object PostDoc(PostRec p) => new
        {
            _id = p.Id,
            __v = 0,
            profile_pic = Pic(p.UserName),
            Post = new
            {
                status = p.Status,
                time = p.Time,
                username = p.UserName,
                comment = p.Comments.Select(c => new { _id = c.Id, comment = c.Text, username = c.UserName, profileimage = Pic(c.UserName), profileid = c.ProfileId }),
                likes = p.Likes.Select((u, i) => new { _id = p.Id + i, username = u }),
                song = SongDoc(p.Song),
                date = Iso(p.Date),
                profileimage = Pic(p.UserName),
                grouppost = p.GroupPost,
                originalpostid = p.OriginalPostId,
                originalusername = p.OriginalUserName,
                shareprofileimage = p.ShareProfileImage,
                numberofshares = p.NumberOfShares
            }
        };

        /// <summary>
        /// Posts newest first; with explicit content off, posts of explicit songs are left out.
        /// </summary>
        public IEnumerable<PostRec> Feed(Func<PostRec, bool> filter, string explicitContent) =>
            Enumerable.Reverse(Posts).Where(filter)
                 .Where(p => explicitContent != "false" || p.Song?.ExplicitContent != "true");
    }
}
