/*
 * Declares the contract for a service that holds a user's session state (connection and ad flags,
 * the signed-in and viewed users' profiles, feeds, playlists, groups, search results and follow
 * lists) along with the operations that act on it. It extends INotifyPropertyChanged, so any
 * implementation has to raise PropertyChanged for the state it exposes. Nearly every operation
 * returns Task<bool>. The exceptions are the two search calls that return APISearchResults and the
 * few synchronous members.
 */
using Tordevo.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;


namespace Tordevo.API
{
    public interface ITordevoAPIService : INotifyPropertyChanged
    {
        bool IsConnected { get; }
        string PushNotificationARN { get; set; }
        bool AdsAreEnabled { get; }

        /// <summary>
        /// UserProfile is typed as the IProfile interface, while CreateUserProfileAsync and
        /// UpdateUserProfileAsync take the concrete Profile. A value read from here therefore needs
        /// a cast to Profile before it can be passed back to them.
        /// </summary>
        IProfile UserProfile { get; }
        List<Post> UserPosts { get; }
        List<PlayList> UserPlayLists { get; }
        List<Group> UserGroups { get; }

        /// <summary>
        /// OtherUserName has a setter, but the other-user profile, posts and playlists beside it
        /// are get-only. Consumers of the interface can name which user is viewed but cannot assign
        /// that user's data directly.
        /// </summary>
        string OtherUserName { get; set; }
        IProfile OtherUserProfile { get; }
        List<Post> OtherUserPosts { get; }
        List<PlayList> OtherUserPlayLists { get; }

        List<Post> Newsfeed { get; }
        List<Post> Groupfeed { get; }
        List<Post> Generalfeed { get; }

        List<Song> SongSearchResults { get; }
        List<Song> SongSearchApple { get; }
        List<Song> SongSearchSpotify { get; }

        Group NewsfeedGroup { get; set; }
        List<PublicProfile> UserSearchResults { get; }

        List<PublicProfile> TopFollowers { get; }
       
        /// <summary>
        /// Unlike the feeds and search results, the notification and follow lists have public
        /// setters, so consumers may replace them wholesale through the interface.
        /// </summary>
        List<Notification> UserNotifications { get; set; }
        List<PublicProfile> UsersIFollow { get; set; }
        List<PublicProfile>UsersFollowMe { get; set; }

        List<PublicProfile> OtherUsersIFollow { get; set; }
        List<PublicProfile> OtherUsersFollowMe { get; set; }
  
        Post NotificationPost { get; }

        HiddenPost UserHiddenPosts { get; }
        BlockedUser UserBlockedUsers { get; }

      
        /// <summary>
        /// LoadMoreIncrement is get-only, so consumers can read the step size but cannot change it.
        /// The eight read-write positions below are each matched by name to one of the eight
        /// Reached...End flags that follow them.
        /// </summary>
        int LoadMoreIncrement { get; }
        int NewsfeedIndex { get; set; }
        int ProfilePostsIndex { get; set; }
        int OtherUsersPostsIndex { get; set; }
        int GroupfeedIndex { get; set; }
        int GeneralfeedIndex { get; set; }
        int NotificationIndex { get; set; }
        int FollowersIndex { get; set; }
        int FollowingIndex { get; set; }
        bool ReachedNewsfeedEnd { get; set; }
        bool ReachedProfilePostsEnd { get; set; }
        bool ReachedOtherUsersPostsEnd { get; set; }
        bool ReachedGroupfeedEnd { get; set; }
        bool ReachedGeneralfeedEnd { get; set; }
        bool ReachedNotificationEnd { get; set; }
        bool ReachedFollowersEnd { get; set; }
        bool ReachedFollowingEnd { get; set; }

        bool IsUserFollowed { get; set; }
        bool IsUserSubscribed { get; set; }


    /// <summary>
    /// Takes and returns the date as a string, so parsing and formatting belong to the
    /// implementation. It has no async counterpart.
    /// </summary>
    string ConvertDateFromUTCToLocal(string utcDate);
        void ResetAPI();

        Task<bool> LoginAsync(string userName, string password);
        Task<bool> UserNameAvailableAsync(string userName);
        /// <summary>
        /// Despite its suffix this returns a plain bool rather than a Task, so callers use the
        /// result directly without await.
        /// </summary>
        bool PasswordAcceptableAsync(string password);
        Task<bool> CreateUserProfileAsync(Profile profile);
        Task<bool> UpdateUserProfileAsync(Profile profile);
        Task<bool> GetUserProfileAsync(string userName);
        Task<bool> GetOtherUserProfileAsync(string userName);
        Task<bool> GetNewsfeedAsync(string userName, bool ExplicitContent);
        Task<bool> SearchSongNameAsync(string songName);
        /// <summary>
        /// Unlike SearchSongNameAsync, this hands an APISearchResults value back to the caller
        /// instead of a bool. The provider is a free string, with no enum constraining its values.
        /// </summary>
        Task<APISearchResults> SearchSongAsync(string songname, string provider);
        Task<bool> SignupAsync(string userName, string password, string email);
        /// <summary>
        /// groupID defaults to null, so callers may omit it. SharePostAsync declares the same
        /// optional parameter.
        /// </summary>
        Task<bool> NewPostAsync(IPost newPost, string groupID = null);
        Task<bool> NewPlaylistAsync(string playListName, string userName);
        Task<bool> AddSongToPlaylistAsync(string playListName, string userName, ISong song);
        Task<bool> GetPostAsync(string userName, bool ExplicitContent);
        Task<bool> GetOtherUserPostAsync(string userName, bool ExplicitContent);
        Task<bool> GetPlaylistAsync(string userName);
        Task<bool> GetOtherUserPlaylistAsync(string userName);
        Task<bool> AddCommentToPostAsync(string postId, string userName, string comment, string profileid);
        Task<bool> AddLikeToPostAsync(string postId, string userName);
        Task<bool> RemovePostAsync(string PostID);
        /// <summary>
        /// Overloaded by EditPostAsync(string, string) further down. A call with one string
        /// argument binds here, and a call with two binds to the other overload.
        /// </summary>
        Task<bool> EditPostAsync(string PostID);

        Task<bool> SearchPostAsync(string SearchData);
        Task<bool> UpdateProfilePicAsync(IPublicProfile publicProfile, Stream picstream);
        Task<APISearchResults> SearchUserNameAsync(string userName);

        Task<bool> GetUserGroupListAsync(string userName);
        Task<bool> GetGroupAsync(string userName);
        Task<bool> NewGroupAsync(string groupName, string adminName);
        Task<bool> RemoveGroupAsync(string groupName);
        Task<bool> AddUserToGroupAsync(string groupName, IPublicProfile userName);
        Task<bool> RemoveUserFromGroupAsync(string groupName, IPublicProfile userName);
        Task<bool> EditPostAsync(string postId, string newStatus);

        Task<bool> DeletePostAsync(string postId);
        Task<bool> ResetPasswordAsync(string UserEmail);
        Task<bool> ChangePasswordAsync(string UserName, string newPassword);
        Task<bool> RenamePlaylistAsync(string PlaylistNewName);
        Task<bool> RemoveSongPlaylistAsync(string PlaylistName, string Title, string Artist, string Playlink, string Previewlink);
        Task<bool> RemovePlaylistAsync(string PlaylistName);
        /// <summary>
        /// The two overloads differ only in the second parameter, a string feedName or a Post, and
        /// the compiler picks one by the argument's static type. Because string and Post are
        /// unrelated types, a bare null literal there would not compile as ambiguous.
        /// </summary>
        Task<bool> CheckLikesAsync(string UserName, string feedName);
        Task<bool> CheckLikesAsync(string UserName, Post post);
        Task<bool> RemovePostLikeAsync(string PostId, string UserName);

        /// <summary>
        /// otherUser defaults to false when omitted. The interface keeps separate UsersIFollow and
        /// OtherUsersIFollow lists, and likewise separate lists for followers, but declares only
        /// one fetch method per direction, with this flag as the extra parameter.
        /// </summary>
        Task<bool> GetUsersIFollowAsync(string userName, bool otherUser = false);

        Task<bool> GetUsersFollowMeAsync(string userName, bool otherUser = false);

        Task<bool> FollowUserAsync(string userName, PublicProfile userIFollow);
        Task<bool> UnfollowUserAsync(string userName, PublicProfile userIFollow);
        Task<bool> AddPostToGroupsAsync(string GroupID, string PostId);
        Task<bool> GetGroupPostsAsync(string GroupId);
        Task<bool> RemovePostFromGroupAsync(string GroupId, string PostId);
        Task<bool> GetSinglePostAsync(string PostId);

        Task<bool> GetNotificationsAsync(string UserName);
        Task<bool> GetGeneralFeedAsync(string UserName, bool ExplicitContent);
        Task<bool> SharePostAsync(IPost newPost, string groupID = null);
        Task<bool> UpdateEULAAsync(string UserName, string EULAStatus);
        Task<bool> UpdatePrivacyAsync(string UserName, string PrivacyStatus);
        Task<bool> UpdateArnEndPointAsync(string UserName);
        Task<bool> UpdateOver13Async(string UserName, string Over13Status);
        Task<bool> UpdateAdsAsync(string UserName);
        Task<bool> GetAdsAsync();
        Task<bool> UpdateFollowersCountAsync(string UserName);
        Task<bool> HidePostAsync(string UserName, string PostID);
        Task<bool> GetHiddenPostAsync(string UserName);
        Task<bool> BlockUserAsync(string UserName, string BlockUser);
        Task<bool> GetBlockedUserAsync(string UserName);
        Task<bool> RemoveBlockUserAsync(string UserName, string BlockUser);
        Task<bool> UpdateExplicitSettingAsync(string UserName, bool ExplicitSetting);
        Task<bool> FlagPostAsync(IPost FlaggedPost, string Username, string FlagReason);

        Task<bool> CheckUserFollowAsync(string UserName, string FollowUserName);
        Task<bool> GetTopFollowersAsync();

        /// <summary>
        /// These three lack the Async suffix used elsewhere but still return Task&lt;bool&gt; and
        /// are awaited like the rest.
        /// </summary>
        Task<bool> AddNewSubscribedUser(string UserName, PublicProfile SubscribedUser);
        Task<bool> CheckIfSubscribed(string UserName, string OtherUserName);
        Task<bool> RemoveSubscribedUser(string UserName, string SubscribedUserName);
    }
}
