using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Tordevo.Data;
using System.Net;
using Newtonsoft.Json;
using Tordevo.API.ServerData;
using System.ComponentModel;
using Xamarin.Essentials;
using System.IO;
using System.Linq;
using System.Globalization;
using Tordevo.API;

/// <summary>
/// The Tordevo API namespace supports all HTTP communication between the Tordevo mobile app and the Tordevo cloud web
/// server.  The web server contains for database, media, and user authentication support.
/// </summary>
namespace Tordevo.API
{
    /// <summary>
    /// The Tordevo API service supports all data transmission to and from the Tordevo web server.  It contains functionality
    /// for all major Tordevo components including user profile, authentication, posting, playlists, groups, comments, push
    /// notifications, searching, and privacy support.
    /// </summary>
    public class TordevoAPIService : TordevoHttpClient, ITordevoAPIService, INotifyPropertyChanged
    {
        #region Private Variables

        private bool _isConnected;
        private bool _adsAreEnabled;

        /// <summary>
        /// Read from preferences once, when the instance is created. It is empty when nothing was
        /// ever stored, and setting the property does not write back to preferences.
        /// </summary>
        private string _pushARN = Preferences.Get("PushNotificationsARN_Key", "");

        private IProfile _userProfile;
        private List<Post> _userPosts;
        private List<PlayList> _userPlaylists;
        private List<Group> _userGroups;
        private string _otherUserName;
        private IProfile _otherUserProfile;
        private List<Post> _otherUserPosts;
        private List<PlayList> _otherUserPlayLists;
        private List<Post> _newsfeed;
        private List<Post> _groupfeed;
        private List<Post> _generalfeed;
        private List<Song> _songSearchResults;
        private List<Song> _songSearchApple;
        private List<Song> _songSearchSpotify;
        private Group _newsfeedGroup;
        private List<PublicProfile> _userSearchResults;
        private List<PublicProfile> _topFollowers;
        private List<Notification> _userNotifications;
        private Post _notificationPost;
        /// <summary>
        /// Follow lists, hidden posts and blocked users start non-null, so the feed filters and
        /// list copies work before the first fetch.
        /// </summary>
        private List<PublicProfile> _usersIFollow = new List<PublicProfile>();
        private List<PublicProfile> _usersFollowMe = new List<PublicProfile>();
        private List<PublicProfile> _otherUsersIFollow = new List<PublicProfile>();
        private List<PublicProfile> _otherUsersFollowMe = new List<PublicProfile>();
        private HiddenPost _userHiddenPosts = new HiddenPost();
        private BlockedUser _userBlockedUsers = new BlockedUser();

        private int _newsfeedIndex;
        private int _profilePostsIndex;
        private int _otherUsersPostsIndex;
        private int _groupfeedIndex;
        private int _generalfeedIndex;
        private int _notificationIndex;
        private int _followersIndex;
        private int _followingIndex;

        private bool _reachedNewsfeedEnd;
        private bool _reachedProfilePostsEnd;
        private bool _reachedOtherUsersPostsEnd;
        private bool _reachedGroupfeedEnd;
        private bool _reachedGeneralfeedEnd;
        private bool _reachedNotificationEnd;
        private bool _reachedFollowersEnd;
        private bool _reachedFollowingEnd;

        /// <summary>
        /// The page size. A page shorter than this marks the end of its list.
        /// </summary>
        private readonly int _loadMoreIncrement = 20;

        private bool _isUserFollowed;
        private bool _isUserSubscribed;

        private List<string> _tempGenreData;
        private readonly ServerPlayList tempPlaylist = new ServerPlayList();
        private readonly ServerProfile tempProfile = new ServerProfile();
        private readonly ServerUserList tempUserList = new ServerUserList();
        private readonly ServerGroup tempGroup = new ServerGroup();

        #endregion

        /// <summary>
        /// Constructor for API service
        /// </summary>
        public TordevoAPIService()
        {
            //Inital model structures
            UserProfile = new Profile();

            //Setup Http client requests
            if (Preferences.Get("IsTestMode_Key", false))
            {
                // Test mode is read once, at construction. Changing the preference later does not
                // move this instance to the other server.
                Client.BaseAddress = new Uri(TordevoAPIStrings.ServerTestBase);
            }
            else
            {
                Client.BaseAddress = new Uri(TordevoAPIStrings.ServerBase);
            }
            // Every request gets ten seconds. A slower reply throws TaskCanceledException, and
            // each method's catch turns that into a false result. HttpClient refuses changes to
            // BaseAddress and Timeout once it has sent a request, so both are set here, before any
            // call.
            Client.Timeout = new TimeSpan(0, 0, 10);

            //Subscribe to connectivity changes
            if (Connectivity.NetworkAccess == NetworkAccess.ConstrainedInternet || Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // IsConnected starts false and becomes true only for full or constrained internet.
                // The handler below keeps it current from then on.
                IsConnected = true;
            }
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            UserHiddenPosts = new HiddenPost();
        }

        //Fired when connectivity changed
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Constrained internet counts as connected. None, Local and Unknown all count as
            // disconnected.
            if (e.NetworkAccess == NetworkAccess.ConstrainedInternet || e.NetworkAccess == NetworkAccess.Internet)
            {
                IsConnected = true;
            }
            else
            {
                IsConnected = false;
            }
        }

        /// <summary>
        /// Is the device connected to the internet
        /// </summary>
        public bool IsConnected
        {
            get => _isConnected;
            private set
            {
                // The equality guard stops repeated events when connectivity reports the same
                // state twice.
                if(_isConnected != value)
                {
                    _isConnected = value;
                    NotifyPropertyChanged("IsConnected");
                }
            }
        }

        /// <summary>
        /// The ARN string used for Amazon APN push notifications
        /// </summary>
        public string PushNotificationARN
        {
            get => _pushARN;
            set 
            {
                if (_pushARN != value)
                {
                    _pushARN = value;
                    NotifyPropertyChanged("PushNotificationARN");
                }
            }
        }

        /// <summary>
        /// Are ads enabled in the app.  This flag is stored on the server to make it easy to turn on/off ads
        /// in leau of a database.
        /// </summary>
        public bool AdsAreEnabled
        {
            get => _adsAreEnabled;
            private set
            {
                if (_adsAreEnabled != value)
                {
                    _adsAreEnabled = value;
                    NotifyPropertyChanged("AdsAreEnabled");
                }
            }
        }

        /// <summary>
        /// The full user profile
        /// </summary>
        public IProfile UserProfile
        {
            get => _userProfile;
            private set
            {
                // Unlike the flag properties, the profile and list setters raise the event on
                // every assignment, even of the same object.
                _userProfile = value;
                NotifyPropertyChanged("UserProfile");
            }
        }

        /// <summary>
        /// The posts created by the user
        /// </summary>
        public List<Post> UserPosts
        {
            get => _userPosts;
            private set
            {
                _userPosts = value;
                NotifyPropertyChanged("UserPosts");
            }
        }

        /// <summary>
        /// The playlists created by the user
        /// </summary>
        public List<PlayList> UserPlayLists
        {
            get => _userPlaylists;
            private set
            {
                _userPlaylists = value;
                NotifyPropertyChanged("UserPlayLists");
            }
        }

        /// <summary>
        /// List of groups the user is in or created
        /// </summary>
        public List<Group> UserGroups
        {
            get => _userGroups;
            set
            {
                _userGroups = value;
                NotifyPropertyChanged("UserGroups");
            }
        }

        /// <summary>
        /// The other profile name
        /// </summary>
        public string OtherUserName
        {
            get => _otherUserName;
            set
            {
                _otherUserName = value;
                NotifyPropertyChanged("OtherUserName");
            }
        }

        /// <summary>
        /// The other user's profile.  This is the profile when viewing other user's pages.
        /// </summary>
        public IProfile OtherUserProfile
        {
            get => _otherUserProfile;
            private set
            {
                _otherUserProfile = value;
                NotifyPropertyChanged("OtherUserProfile");
            }
        }

        /// <summary>
        /// Posts for the other user's profile
        /// </summary>
        public List<Post> OtherUserPosts
        {
            get => _otherUserPosts;
            private set
            {
                _otherUserPosts = value;
                NotifyPropertyChanged("OtherUserPosts");
            }
        }

        /// <summary>
        /// The other user's playlist
        /// </summary>
        public List<PlayList> OtherUserPlayLists
        {
            get => _otherUserPlayLists;
            private set
            {
                _otherUserPlayLists = value;
                NotifyPropertyChanged("OtherUserPlayLists");
            }
        }

        /// <summary>
        /// List of all posts in the newsfeed
        /// </summary>
        public List<Post> Newsfeed
        {
            get => _newsfeed;
            private set
            {
                _newsfeed = value;
                NotifyPropertyChanged("Newsfeed");
            }
        }

        /// <summary>
        /// List of found song posts
        /// </summary>
        public List<Song> SongSearchResults 
        {
            get => _songSearchResults;
            private set
            {
                _songSearchResults = value;
                NotifyPropertyChanged("SongSearchResults");
            }
        }

        /// <summary>
        /// List of found song from Apple Music
        /// </summary>
        public List<Song> SongSearchApple
        {
            get => _songSearchApple;
            private set
            {
                _songSearchApple = value;
                NotifyPropertyChanged("SongSearchApple");
            }
        }

        /// <summary>
        /// List of found songs from Spotify
        /// </summary>
        public List<Song> SongSearchSpotify
        {
            get => _songSearchSpotify;
            private set
            {
                _songSearchSpotify = value;
                NotifyPropertyChanged("SongSearchSpotify");
            }
        }

        /// <summary>
        /// Store the current selected group
        /// </summary>
        public Group NewsfeedGroup
        {
            get => _newsfeedGroup;
            set
            {
                // Every assignment starts a fetch, even assigning the same group again. ResetAPI's
                // new Group() starts one too.
                _newsfeedGroup = value;
                NotifyPropertyChanged("NewsfeedGroup");
                //Call to update feed
                FetchGroupFeed();
            }
        }

        /// <summary>
        /// Feftch the current group feed based on the selected group
        /// </summary>
        private async void FetchGroupFeed()
        {
            // This is async void. The NewsfeedGroup setter returns before it finishes and cannot
            // await it or see its errors. When selections overlap, whichever fetch completes last
            // decides the feed contents.
            if(NewsfeedGroup != null)
            {
                // The Home entry is recognised by its name together with an empty Id. It loads the
                // general feed, and CheckLikesAsync maps "Home" to Generalfeed.
                if (NewsfeedGroup.Name == "Home" && NewsfeedGroup.Id == "")
                {
                    await GetGeneralFeedAsync(UserProfile.PublicProfileInfo.UserName, UserProfile.AllowExplicitContent);
                    await CheckLikesAsync(UserProfile.PublicProfileInfo.UserName, "Home");
                }
                else if (NewsfeedGroup.Name != "Global" || NewsfeedGroup.Id != "")
                {
                    await GetGroupPostsAsync(NewsfeedGroup.Id);
                    await CheckLikesAsync(UserProfile.PublicProfileInfo.UserName, NewsfeedGroup.Name);
                }
            }
        }

        /// <summary>
        /// List of posts from the current selected group feed.
        /// </summary>
        public List<Post> Groupfeed
        {
            get => _groupfeed;
            private set
            {
                _groupfeed = value;
                NotifyPropertyChanged("Groupfeed");
            }
        }

        /// <summary>
        /// List of all posts in the general feed
        /// </summary>
        public List<Post> Generalfeed
        {
            get => _generalfeed;
            private set
            {
                _generalfeed = value;
                NotifyPropertyChanged("Generalfeed");
            }
        }

        /// <summary>
        /// The list of found profile users based on a user search
        /// </summary>
        public List<PublicProfile> UserSearchResults
        {
            get => _userSearchResults;
            private set
            {
                _userSearchResults = value;
                NotifyPropertyChanged("UserSearchResults");
            }
        }

        /// <summary>
        /// List of the most followed users
        /// </summary>
        public List<PublicProfile> TopFollowers 
        { 
            get => _topFollowers;
            private set
            {
                _topFollowers = value;
                NotifyPropertyChanged("TopFollowers");
            }
        }

        /// <summary>
        /// List of user notifications
        /// </summary>
        public List<Notification> UserNotifications
        {
            get => _userNotifications;
            set
            {
                _userNotifications = value;
                NotifyPropertyChanged("UserNotifications");
            }
        }

        /// <summary>
        /// List of users I follow
        /// </summary>
        public List<PublicProfile> UsersIFollow
        {
            get => _usersIFollow;
            set
            {
                _usersIFollow = value;
                NotifyPropertyChanged("UsersIFollow");
            }
        }

        /// <summary>
        /// list of users who follow me
        /// </summary>
        public List<PublicProfile> UsersFollowMe
        {
            get => _usersFollowMe;
            set
            {
                _usersFollowMe = value;
                NotifyPropertyChanged("UsersFollowMe");
            }
        }

        /// <summary>
        /// List of users I follow based on other user profile
        /// </summary>
        public List<PublicProfile> OtherUsersIFollow
        {
            get => _otherUsersIFollow;
            set
            {
                _otherUsersIFollow = value;
                NotifyPropertyChanged("OtherUsersIFollow");
            }
        }

        /// <summary>
        /// List of users who follow me based on the other user profile
        /// </summary>
        public List<PublicProfile> OtherUsersFollowMe
        {
            get => _otherUsersFollowMe;
            set
            {
                _otherUsersFollowMe = value;
                NotifyPropertyChanged("OtherUsersFollowMe");
            }
        }

        /// <summary>
        /// For user notifications, store clicked post so it can be sent to the view from the 
        /// view model with the navigation event.
        /// </summary>
        public Post NotificationPost
        {
            get => _notificationPost;
            private set
            {
                _notificationPost = value;
                NotifyPropertyChanged("NotificationPost");
            }
        }

        /// <summary>
        /// Store the user's hidden posts
        /// </summary>
        public HiddenPost UserHiddenPosts
        {
            get => _userHiddenPosts;
            private set
            {
                _userHiddenPosts = value;
                NotifyPropertyChanged("UserHiddenPosts");
            }
        }

        /// <summary>
        /// Store the blocked users for the user
        /// </summary>
        public BlockedUser UserBlockedUsers
        {
            get => _userBlockedUsers;
            private set
            {
                _userBlockedUsers = value;
                NotifyPropertyChanged("UserBlockedUsers");
            }
        }

        #region Paging

        /// <summary>
        /// The amount to load more based on paging data
        /// </summary>
        public int LoadMoreIncrement
        {
            get => _loadMoreIncrement;
        }

        /// <summary>
        /// The starting point or index for the newsfeed
        /// </summary>
        public int NewsfeedIndex
        {
            // Sent to the server as the start offset. Index 0 means refresh, where the fetched
            // page replaces the list; any other value appends it.
            get => _newsfeedIndex; 
            set
            {
                _newsfeedIndex = value;
                NotifyPropertyChanged("NewsfeedIndex");
            }
        }

        /// <summary>
        /// The starting point or index for the user's profile posts
        /// </summary>
        public int ProfilePostsIndex
        {
            get => _profilePostsIndex;
            set
            {
                _profilePostsIndex = value;
                NotifyPropertyChanged("ProfilePostsIndex");
            }
        }

        /// <summary>
        /// The starting point or index for the other user's posts
        /// </summary>
        public int OtherUsersPostsIndex
        {
            get => _otherUsersPostsIndex;
            set
            {
                _otherUsersPostsIndex = value;
                NotifyPropertyChanged("OtherUsersPostsIndex");
            }
        }

        /// <summary>
        /// The starting point or index for the general feed
        /// </summary>
        public int GeneralfeedIndex
        {
            get => _generalfeedIndex;
            set
            {
                _generalfeedIndex = value;
                NotifyPropertyChanged("GeneralfeedIndex");
            }
        }

        /// <summary>
        /// The starting point or index for the group feed
        /// </summary>
        public int GroupfeedIndex
        {
            get => _groupfeedIndex;
            set
            {
                _groupfeedIndex = value;
                NotifyPropertyChanged("GroupfeedIndex");
            }
        }

        /// <summary>
        /// The starting point or index for notifications
        /// </summary>
        public int NotificationIndex
        {
            get => _notificationIndex;
            set
            {
                _notificationIndex = value;
                NotifyPropertyChanged("NotificationIndex");
            }
        }

        /// <summary>
        /// The starting point or index for followers
        /// </summary>
        public int FollowersIndex
        {
            get => _followersIndex;
            set
            {
                _followersIndex = value;
                NotifyPropertyChanged("FollowersIndex");
            }
        }

        /// <summary>
        /// The starting point or index for following
        /// </summary>
        public int FollowingIndex
        {
            get => _followingIndex;
            set
            {
                _followingIndex = value;
                NotifyPropertyChanged("FollowingIndex");
            }
        }

        /// <summary>
        /// Flag which determines if the end of the newsfeed has been reached
        /// </summary>
        public bool ReachedNewsfeedEnd
        {
            // The guard raises the event only on a real change, so setting true again on later
            // short pages stays silent.
            get => _reachedNewsfeedEnd;
            set
            {
                if(_reachedNewsfeedEnd != value)
                {
                    _reachedNewsfeedEnd = value;
                    NotifyPropertyChanged("ReachedNewsfeedEnd");
                }
            }
        }

        /// <summary>
        /// Flag which determines if the end of the user's post has been reached in the profile
        /// </summary>
        public bool ReachedProfilePostsEnd
        {
            get => _reachedProfilePostsEnd;
            set
            {
                if (_reachedProfilePostsEnd != value)
                {
                    _reachedProfilePostsEnd = value;
                    NotifyPropertyChanged("ReachedProfilePostsEnd");
                }
            }
        }

        /// <summary>
        /// Flag which determines if the end of the user's post have been reached for the other user
        /// </summary>
        public bool ReachedOtherUsersPostsEnd
        {
            get => _reachedOtherUsersPostsEnd;
            set
            {
                if (_reachedOtherUsersPostsEnd != value)
                {
                    _reachedOtherUsersPostsEnd = value;
                    NotifyPropertyChanged("ReachedOtherUsersPostsEnd");
                }
            }
        }

        /// <summary>
        /// Flag which determines if the end of the group feed has been reached
        /// </summary>
        public bool ReachedGroupfeedEnd
        {
            get => _reachedGroupfeedEnd;
            set
            {
                if (_reachedGroupfeedEnd != value)
                {
                    _reachedGroupfeedEnd = value;
                    NotifyPropertyChanged("ReachedGroupfeedEnd");
                }
            }
        }

        /// <summary>
        /// Flag which determines if the end of the general feed has been reached
        /// </summary>
        public bool ReachedGeneralfeedEnd
        {
            get => _reachedGeneralfeedEnd;
            set
            {
                if (_reachedGeneralfeedEnd != value)
                {
                    _reachedGeneralfeedEnd = value;
                    NotifyPropertyChanged("ReachedGeneralfeedEnd");
                }
            }
        }

        /// <summary>
        /// Flag which determines if the end of the notifications has been reached
        /// </summary>
        public bool ReachedNotificationEnd
        {
            get => _reachedNotificationEnd;
            set
            {
                if (_reachedNotificationEnd != value)
                {
                    _reachedNotificationEnd = value;
                    NotifyPropertyChanged("ReachedNotificationEnd");
                }
            }
        }

        /// <summary>
        /// Flag which determines if the end of followers has been reached
        /// </summary>
        public bool ReachedFollowersEnd
        {
            get => _reachedFollowersEnd;
            set
            {
                if (_reachedFollowersEnd != value)
                {
                    _reachedFollowersEnd = value;
                    NotifyPropertyChanged("ReachedFollowersEnd");
                }
            }
        }

        /// <summary>
        /// Flag which determines if the end of following has been reached
        /// </summary>
        public bool ReachedFollowingEnd
        {
            get => _reachedFollowingEnd;
            set
            {
                if (_reachedFollowingEnd != value)
                {
                    _reachedFollowingEnd = value;
                    NotifyPropertyChanged("ReachedFollowingEnd");
                }
            }
        }
        #endregion

        /// <summary>
        /// Store if the current user is followed.  Useful in the other user's profile page.
        /// </summary>
        public bool IsUserFollowed
        {
            get => _isUserFollowed;
            set
            {
                if (_isUserFollowed != value)
                {
                    _isUserFollowed = value;
                    NotifyPropertyChanged("IsUserFollowed");
                }
            }
        }

        /// <summary>
        /// Store if the current user is subscribed
        /// </summary>
        public bool IsUserSubscribed
        {
            get => _isUserSubscribed;
            set
            {
                if (_isUserSubscribed != value)
                {
                    _isUserSubscribed = value;
                    NotifyPropertyChanged("IsUserSubscribed");
                }
            }
        }

        /// <summary>
        /// Store and retrieve temporary genre data
        /// </summary>
        public List<string> TempGenreData
        {
            get => _tempGenreData;
            set
            {
                // This compares references, so assigning the same list instance again raises no
                // event.
                if(_tempGenreData != value)
                {
                    _tempGenreData = value;
                    NotifyPropertyChanged("TempGenreData");
                }
            }
        }

        /// <summary>
        /// Reset the front end API to a clean state
        /// </summary>
        public void ResetAPI()
        {
            // Pending requests are cancelled first. Their awaits then throw into each method's
            // catch, so a fetch still waiting for its response ends without writing old data over
            // the cleared lists.
            Client.CancelPendingRequests();
            // Not cleared here: paging indexes and end flags, UserHiddenPosts, UserBlockedUsers,
            // SongSearchApple, SongSearchSpotify, TopFollowers, OtherUsersIFollow,
            // OtherUsersFollowMe, IsUserFollowed, IsUserSubscribed, TempGenreData and
            // AdsAreEnabled.
            UserProfile = new Profile();
            UserPosts = new List<Post>();
            UserPlayLists = new List<PlayList>();
            UserGroups = new List<Group>();
            OtherUserName = "";
            OtherUserProfile = new Profile();
            OtherUserPosts = new List<Post>();
            OtherUserPlayLists = new List<PlayList>();
            Newsfeed = new List<Post>();
            Groupfeed = new List<Post>();
            Generalfeed = new List<Post>();
            SongSearchResults = new List<Song>();
            // Through its setter, this assignment also starts a group feed fetch.
            NewsfeedGroup = new Group();
            UserSearchResults = new List<PublicProfile>();
            UserNotifications = new List<Notification>();
            UsersIFollow = new List<PublicProfile>();
            UsersFollowMe = new List<PublicProfile>();
            NotificationPost = new Post();
        }

        /// <summary>
        /// Convert a given UTC date time to local
        /// </summary>
        /// <param name="utcDate">Date time in UTC</param>
        /// <returns>Return a date time in local time only formatted as {MM/dd/yyyy}</returns>
        public string ConvertDateFromUTCToLocal(string utcDate)
        {
            // The fixed positions expect text shaped like yyyy-MM-ddTHH:mm:ss: year at 0–3, month
            // 5–6, day 8–9, hour 11–12, minute 14–15, second 17–18. Any separator character works,
            // but the text needs at least 19 characters.
            int year = Convert.ToInt32(utcDate.Substring(0, 4));
            int month = Convert.ToInt32(utcDate.Substring(5, 2));
            int day = Convert.ToInt32(utcDate.Substring(8, 2));
            int hour = Convert.ToInt32(utcDate.Substring(11, 2));
            int min = Convert.ToInt32(utcDate.Substring(14, 2));
            int sec = Convert.ToInt32(utcDate.Substring(17, 2));

            // The DateTime gets Kind Unspecified, and ToLocalTime treats Unspecified as UTC. That
            // is what shifts server time to device time, so the date can move by a day: 23:30 UTC
            // on a device at UTC+2 falls on the next local day.
            DateTime thisUTCTime = new DateTime(year, month, day, hour, min, sec);
            DateTime thisLocalTime = thisUTCTime.ToLocalTime();
            // Date.ToString() follows the current culture. The returned text is whatever comes
            // before the first space, which is the culture's short date pattern.
            string fullDateTime = thisLocalTime.Date.ToString();
            int indexOfWs = fullDateTime.IndexOf(" ");
            return fullDateTime.Substring(0, indexOfWs);
        }

        /// <summary>
        /// Validate the user login information in the local TordevoState with credentials on the Tordevo web server
        /// </summary>
        /// <returns></returns>
        public async Task<bool> LoginAsync(string userName, string password)
        {
            //True/False flag
            bool returnFlag = false;

            //Post the login request
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("email", userName),
                new KeyValuePair<string, string>("password", password),
            });

            // Only the status code decides the outcome; the body is read but never inspected.
            try
            {
                //Process the results
                HttpResponseMessage loginResult = await Client.PostAsync(TordevoAPIStrings.LoginEndPoint, content);
                string resultContent = await loginResult.Content.ReadAsStringAsync();
                if (loginResult.IsSuccessStatusCode)
                {
                    //Credentials passed and login is true
                    UserProfile.IsLoggedIn = true;
                }
                else
                {
                    // A rejected login replaces the profile, dropping any data loaded for an
                    // earlier user. An exception leaves the profile untouched.
                    UserProfile = new Profile();
                }

                // The result mirrors the profile's login flag.
                returnFlag = UserProfile.IsLoggedIn;
            }
            catch
            {
                returnFlag = false;
            }

            return returnFlag;
        }

        /// <summary>
        /// Check for available user name for sign up process.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> UserNameAvailableAsync(string userName)
        {
            bool result = false;
            //Post the user name check request
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("UserName", userName),
            });

            try
            {
                //Process the results
                HttpResponseMessage checkUserNameResult = await Client.PostAsync(TordevoAPIStrings.CheckUsernameEndPoint, content);
                string resultContent = await checkUserNameResult.Content.ReadAsStringAsync();
                // Only 200 OK means the name is available. Other success codes, such as 201 or
                // 204, are treated as taken.
                if (checkUserNameResult.StatusCode == HttpStatusCode.OK)
                {
                    //Username available
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Check if the password is acceptable
        /// </summary>
        /// <returns></returns>
        public bool PasswordAcceptableAsync(string password)
        {
            //Create return flag that rejects by defualt.
            bool returnFlag = false; 

            //Check if your password meets the requirements
            if(password.Length >= 5 && password.Length <= 15)
            {
                // Lengths 5 through 15 inclusive pass: 4 fails, 5 and 15 pass, 16 fails. Content
                // is not checked, and a null password throws NullReferenceException.
                returnFlag = true;
            }

            return returnFlag;
        }

        /// <summary>
        /// Create a new user profile with server.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public async Task<bool> CreateUserProfileAsync(Profile profile)
        {
            bool result = false;
            // gender, weblink and pic_body are sent as empty fields, because FormUrlEncodedContent
            // encodes null values as empty strings. The invariant culture keeps "/" literal
            // whatever the device culture.
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", profile.PublicProfileInfo.UserName),
                new KeyValuePair<string, string>("phone", profile.Phone),
                new KeyValuePair<string, string>("gender", null),
                new KeyValuePair<string, string>("firstname", profile.FirstName),
                new KeyValuePair<string, string>("lastname", profile.LastName),
                new KeyValuePair<string, string>("email", profile.Email),
                new KeyValuePair<string, string>("weblink", null),
                new KeyValuePair<string, string>("pic_body", null),
                new KeyValuePair<string, string>("date", DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("bio", profile.Bio)
            });

            try
            {
                //Post the new profile request
                HttpResponseMessage checkUserNameResult = await Client.PostAsync(TordevoAPIStrings.NewProfileEndPoint, content);
                // On success only the login flag changes. The local profile fields are not taken
                // from the argument.
                if (checkUserNameResult.IsSuccessStatusCode)
                {
                    //Username available
                    result = true;

                    //Update local user profile data, this is a full, new profile
                    UserProfile.IsLoggedIn = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Update all user profile values with a new profile class.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public async Task<bool> UpdateUserProfileAsync(Profile profile)
        {
            bool result = false;
            // This sends the same field set as CreateUserProfileAsync. The date field carries
            // today's local date.
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", profile.PublicProfileInfo.UserName),
                new KeyValuePair<string, string>("phone", profile.Phone),
                new KeyValuePair<string, string>("gender", null),
                new KeyValuePair<string, string>("firstname", profile.FirstName),
                new KeyValuePair<string, string>("lastname", profile.LastName),
                new KeyValuePair<string, string>("email", profile.Email),
                new KeyValuePair<string, string>("weblink", null),
                new KeyValuePair<string, string>("pic_body", null),
                new KeyValuePair<string, string>("date", DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("bio", profile.Bio)
            });

            try
            {
                //Post the new profile request
                HttpResponseMessage checkUserNameResult = await Client.PostAsync(TordevoAPIStrings.UpdateProfileEndPoint, content);

                if (checkUserNameResult.IsSuccessStatusCode)
                {
                    //Profile updated!
                    result = true;

                    //Update local user profile data, exchange model for profile now contains the updated user profile data
                    UserProfile = profile;
                    // On success, the passed profile becomes UserProfile and is marked logged in.
                    // A failure leaves the old profile in place.
                    UserProfile.IsLoggedIn = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get the user profile from the Tordevo Cloud API service.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetUserProfileAsync(string userName)
        {
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName)
            });

            try
            {
                //Get the User Profile
                HttpResponseMessage getProfileResult = await Client.PostAsync(TordevoAPIStrings.GetProfileEndPoint, content);
                string resultContent = await getProfileResult.Content.ReadAsStringAsync();
                // The whole profile is replaced by the deserialized one. A failed status leaves
                // the old profile.
                if (getProfileResult.IsSuccessStatusCode)
                {
                    //Profile returned, convert from server
                    UserProfile = tempProfile.DeSerializeServerProfile(resultContent);
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get the user profile from the Tordevo Cloud API service.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetOtherUserProfileAsync(string userName)
        {
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName)
            });

            try
            {
                //Get the User Profile
                HttpResponseMessage getProfileResult = await Client.PostAsync(TordevoAPIStrings.GetProfileEndPoint, content);
                string resultContent = await getProfileResult.Content.ReadAsStringAsync();
                if (getProfileResult.IsSuccessStatusCode)
                {
                    //Profile returned, convert from server
                    Profile tempUserProfile = tempProfile.DeSerializeServerProfile(resultContent);
                    //Update OtherUserProfile variables (like image)
                    OtherUserName = userName;
                    // The name is set before the profile, so handlers of the profile change
                    // already see the matching OtherUserName.
                    OtherUserProfile = tempUserProfile;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get the newsfeed data from the server for the end user.
        /// </summary>
        /// <param name="userName">The user's user name</param>
        /// <returns>True for successful, otherwise false</returns>
        public async Task<bool> GetNewsfeedAsync(string userName, bool ExplicitContent)
        {
            //Local variables
            bool result = false;

            //The end point requires the following post values:
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName),
                new KeyValuePair<string, string>("index", NewsfeedIndex.ToString()),
                new KeyValuePair<string, string>("explicitcontent", ExplicitContent.ToString().ToLower())
            });

            // The explicit flag is sent as lower-case "true" or "false", because bool.ToString
            // gives "True" or "False".
            try
            {
                //Post the feed request
                HttpResponseMessage getPostResult = await Client.PostAsync(TordevoAPIStrings.GetPostEndPoint, content);
                string resultContent = await getPostResult.Content.ReadAsStringAsync();
                if (getPostResult.IsSuccessStatusCode)
                {
                    //Posts returned, convert from server
                    List<ServerPost> tempPostList = JsonConvert.DeserializeObject<List<ServerPost>>(resultContent);
                    List<Post> posts = new List<Post>();
                    // End detection counts the raw server page, before hidden, blocked and null
                    // posts are dropped. A page of 20 keeps paging open, and a page of 13 marks
                    // the end. Nothing in this method sets the flag back to false; only the public
                    // setter can.
                    if(tempPostList.Count < LoadMoreIncrement)
                    {
                        ReachedNewsfeedEnd = true;
                    }
                    //Cycle through the Post list and convert server data
                    foreach (ServerPost post in tempPostList)
                    {
                        //Add posts unless they are in the block list or hidden list
                        if (post.Post != null && !UserHiddenPosts.PostIds.Contains(post._id) && !UserBlockedUsers.BlockedUsers.Contains(post.Post.username))
                        {
                            // Hidden posts are matched on the server _id. Blocked users are
                            // matched on post.username, which for a share is the sharer, not the
                            // original author.
                            Post newPost = new Post()
                            {
                                Id = post._id,
                                Status = post.Post.status,
                                DateCreated = "",
                                TimeCreated = new DateTime(),
                            };

                            //Check date for null or format errors from UTC
                            if(post.Post.date.Length >= 10)
                            {
                                // The length test only screens out short text.
                                // ConvertDateFromUTCToLocal reads up to index 18, and a null date
                                // throws here and ends the fetch.
                                newPost.DateCreated = ConvertDateFromUTCToLocal(post.Post.date);
                                // TimeCreated is parsed separately, with the current culture. Text
                                // without a zone marker keeps Kind Unspecified and is not shifted
                                // to local time.
                                newPost.TimeCreated = DateTime.Parse(post.Post.date);
                            }
                            newPost.GroupPost = post.Post.grouppost;

                            PublicProfile profile = new PublicProfile();
                            if (!String.IsNullOrEmpty(post.Post.username))
                            {
                                //For shared posts, the username and orignial username are different.  check and see which one is available.
                                if (!String.IsNullOrEmpty(post.Post.originalusername))
                                {
                                    // For a share, originalusername is the author shown on the
                                    // post. The sharer's username goes to SharedUserName further
                                    // down.
                                    profile.UserName = post.Post.originalusername;
                                }
                                else
                                {
                                    profile.UserName = post.Post.username;
                                }
                            }
                            else
                            {
                                profile.UserName = "Tordevo User";
                            }
                            //For posts with a profile picture or group image.
                            if (!String.IsNullOrEmpty(post.Post.profileimage))
                            {
                                //Remove default image, set it to an available picture in the resources
                                //as there is no default image on the server
                                if (post.Post.profileimage.Contains("/.jpeg"))
                                {
                                    // A link with no file name before ".jpeg" names no picture, so
                                    // the bundled image is used. This test runs before the
                                    // shareprofileimage test and wins over it.
                                    profile.PictureLink = "profilepic.png";
                                }
                                else if(!String.IsNullOrEmpty(post.Post.shareprofileimage))
                                {
                                    // For a share, the header picture comes from
                                    // shareprofileimage, and the post's own profileimage moves to
                                    // SharedProfileImage further down.
                                    profile.PictureLink = post.Post.shareprofileimage;
                                }
                                else
                                {
                                    profile.PictureLink = post.Post.profileimage;
                                }
                            }
                            else
                            {
                                //Default no image, set it to an available picture in the resources
                                //as there is no default image on the server
                                profile.PictureLink = "profilepic.png";
                            }

                            //get the like count for the post
                            newPost.NumberOfLikes = post.Post.likes.Count;

                            //Convert Server comments to IComment
                            List<IComment> commentList = new List<IComment>();
                            // post.Post.comment and post.Post.likes must both be present. A
                            // missing one throws, and the catch drops the whole page, not just
                            // this post.
                            foreach(ServerPost.Comment_Srv comment in post.Post.comment)
                            {
                                if(comment.comment == null)
                                {
                                    // A null comment text is replaced on the server object itself,
                                    // so Content is never null.
                                    comment.comment = "";
                                }
                                commentList.Add(new Comment() {
                                    User = comment.username,
                                    Content = comment.comment,
                                    ProfileImage = comment.profileimage,
                                    ProfileId = comment.profileid,
                                });
                            }
                            newPost.Comments = commentList;

                            newPost.NumberOfShares = post.Post.numberofshares;

                            //Create ISong from server
                            Song song = new Song();
                            if (post.Post.song != null)
                            {
                                song.CoverArtLink = post.Post.song.CoverArtLink;
                                song.PlayLink = post.Post.song.PlayLink;
                                song.PreviewLink = post.Post.song.PreviewLink;
                                song.Artist = post.Post.song.Artist;
                                song.Title = post.Post.song.Title;
                                song.Provider = post.Post.song.Provider;

                                // Only Provider 2 takes the first label. Every other value,
                                // including an unset one, falls to the second.
                                if(song.Provider == 2)
                                {
                                    song.ProviderName = "Apple Music";
                                }
                                else
                                {
                                    song.ProviderName = "Spotify";
                                }

                                // A song without an explicit flag is stored as the string "false".
                                // A post without a song still gets an empty Song, so newPost.Song
                                // is never null.
                                if (post.Post.song.ExplicitContent != null)
                                {
                                    song.ExplicitContent = post.Post.song.ExplicitContent;
                                }
                                else
                                {
                                    song.ExplicitContent = "false";
                                }
                            }
                            newPost.Song = song;

                            //Add final converted user profile
                            newPost.User = profile;

                            //For posts that are shared, the shared status requires the original post id AND the shared user name associated with it
                            //so it can be marked accordingly in the die, check the original usernamework
                            if (!String.IsNullOrEmpty(post.Post.originalpostid))
                            {
                                // In the newsfeed, a share is recognised by a non-empty
                                // originalpostid. The sharer's name stored here is what the
                                // marking pass below compares with the current user.
                                newPost.SharedUserName = post.Post.username;
                            }
                            else
                            {
                                newPost.SharedUserName = post.Post.originalusername;
                            }

                            //Share profile image again
                            if (!String.IsNullOrEmpty(post.Post.shareprofileimage))
                            {
                                // When shareprofileimage is set, the post's own profileimage,
                                // which is the sharer's, is kept as SharedProfileImage.
                                newPost.SharedProfileImage = post.Post.profileimage;
                            }
                            else
                            {
                                newPost.SharedProfileImage = post.Post.shareprofileimage;
                            }

                            //It's possible this is a share post, so get the original post id which is not part of IPost from the server, has to be added manually
                            newPost.OriginalPostId = post.Post.originalpostid;


                            //Add Post to the local feed
                            posts.Add(newPost);
                        }
                    }

                    //If scrolled to 0 index, that is a pull to refresh on the newsfeed.  Fully load the feed via the web API.
                    //If not index 0, then the newsfeed was scoll for more data, load up the new content.
                    if (NewsfeedIndex == 0)
                    {
                        Newsfeed = posts;
                    }
                    else
                    {
                        // A new list is built, rather than adding to Newsfeed in place, so the
                        // setter runs and raises the change event. Example: with 40 posts held and
                        // a page of 20 that has 2 hidden posts, the feed grows to 58.
                        List<Post> tempPosts = new List<Post>();
                        foreach(Post temp in Newsfeed)
                        {
                            tempPosts.Add(temp);
                        }
                        tempPosts.AddRange(posts);
                        Newsfeed = tempPosts;
                    }

                    //Cycle through the newsfeed and make sure the user sharing a post is updated properly for already shared
                    //posts.
                    List<string> postIds = new List<string>();
                    //Get the post id of all posts in the feed shared by the current user
                    foreach(Post thisPost in Newsfeed)
                    {
                        // Marking takes two passes. The first collects the original ids of posts
                        // this user shared; the second flags those originals. If share B has
                        // OriginalPostId A and SharedUserName equal to the user's name, post A
                        // gets SharedByUser. Only the first post with each id is flagged, and
                        // earlier pages are checked again on every load.
                        if(thisPost.SharedUserName == UserProfile.PublicProfileInfo.UserName)
                        {
                            postIds.Add(thisPost.OriginalPostId);
                        }
                    }
                    //Check if the current post id is in the existing post id list
                    foreach(string postId in postIds)
                    {
                        foreach (Post newfeedPost in Newsfeed)
                        {
                            if(newfeedPost.Id == postId)
                            {
                                newfeedPost.SharedByUser = true;
                                break;
                            }
                        }
                    }

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Search the Tordevo Cloud API service for a valid song name
        /// </summary>
        /// <param name="songName">The song name to search</param>
        /// <returns></returns>
        public async Task<bool> SearchSongNameAsync(string songName)
        {
            //Return flag
            bool result = false;

            //Post request
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("songname", songName)
            });

            try
            {
                //Send the request using the http client
                HttpResponseMessage searchResult = await Client.PostAsync(TordevoAPIStrings.SearchEndPoint, content);
                string resultContent = await searchResult.Content.ReadAsStringAsync();

                //Check if successful or not
                if(searchResult.IsSuccessStatusCode)
                {
                    //Found song list
                    //Posts returned, convert from server
                    SongSearchResults = JsonConvert.DeserializeObject<List<Song>>(resultContent);
                    // Labels are set after SongSearchResults is assigned. Listeners reacting to
                    // that change may still see ProviderName unset. A "null" body deserializes to
                    // null, and this loop then throws into the catch.
                    foreach(Song song in SongSearchResults)
                    {
                        if(song.Provider == 2)
                        {
                            song.ProviderName = "Apple Music";
                        }
                        else
                        {
                            song.ProviderName = "Spotify";
                        }
                    }
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Search the Tordevo Cloud API service for a valid song name
        /// </summary>
        /// <param name="songName">The song name to search</param>
        /// <returns></returns>
        public async Task<APISearchResults> SearchSongAsync(string songname, string provider)
        {
            //Return flag
            APISearchResults result = new APISearchResults();

            //Post request
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("songname", songname),
                new KeyValuePair<string, string>("provider", provider)
            });

            try
            {
                //Send the request using the http client
                HttpResponseMessage searchResult = await Client.PostAsync(TordevoAPIStrings.SearchSongEndPoint, content);
                string resultContent = await searchResult.Content.ReadAsStringAsync();

                //Check if successful or not
                if (searchResult.IsSuccessStatusCode)
                {
                    //Found song list.  Convert based on song search from Apple or Spotify
                    if(provider == TordevoAPIStrings.ProviderApple)
                    {
                        // Here the label comes from the requested provider, not from each song's
                        // Provider field. A provider matching neither constant leaves the result
                        // at its defaults and stores nothing.
                        SongSearchApple = JsonConvert.DeserializeObject<List<Song>>(resultContent);

                        foreach(Song song in SongSearchApple)
                        {
                            song.ProviderName = "Apple Music";
                        }

                        // An empty result reports both flags false, the same as a failed request.
                        if (SongSearchApple.Count == 0)
                        {
                            result.ResultsAreFound = false;
                            result.IsSuccessful = false;
                        }
                        else
                        {
                            result.ResultsAreFound = true;
                            result.IsSuccessful = true;
                        }
                    }
                    //Found song list
                    else if(provider == TordevoAPIStrings.ProviderSpotify)
                    {
                        SongSearchSpotify = JsonConvert.DeserializeObject<List<Song>>(resultContent);

                        foreach (Song song in SongSearchSpotify)
                        {
                            song.ProviderName = "Spotify";
                        }

                        if (SongSearchSpotify.Count == 0)
                        {
                            result.ResultsAreFound = false;
                            result.IsSuccessful = false;
                        }
                        else
                        {
                            result.ResultsAreFound = true;
                            result.IsSuccessful = true;
                        }
                    }
                }
                else
                {
                    //Reset the search store value if the search failed
                    result.IsSuccessful = false;
                    result.ReturnCode = resultContent;
                    // Only a failure body containing "Failed" clears that provider's list and sets
                    // ResultsAreFound to false. Other failures keep the previous results.
                    if (resultContent.Contains("Failed"))
                    {
                        //Clear out the list
                        if(provider == TordevoAPIStrings.ProviderApple)
                        {
                            SongSearchApple = new List<Song>();
                        }
                        else if(provider == TordevoAPIStrings.ProviderSpotify)
                        {
                            SongSearchSpotify = new List<Song>();
                        }
                        result.ResultsAreFound = false;
                    }
                }
            }
            catch
            {
                // An exception returns a fresh result with an empty ReturnCode, and the stored
                // lists are left as they were.
                result = new APISearchResults()
                {
                    IsSuccessful = false,
                    ResultsAreFound = false,
                    ReturnCode = "",
                };
            }

            return result;
        }

        /// <summary>
        /// Process a user signup request and transfer the data to the Tordevo Cloud API service.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public async Task<bool> SignupAsync(string userName, string password, string email)
        {
            //Return flag
            bool result = false;

            //The end point requires the following post values:
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName),
                new KeyValuePair<string, string>("password", password),
                new KeyValuePair<string, string>("email", email)
            });

            //Send the post request
            HttpResponseMessage signupResult = await Client.PostAsync(TordevoAPIStrings.SignupEndPoint, content);
            // There is no try here, so a timeout or network error reaches the caller as an
            // exception, not as false.
            if(signupResult.IsSuccessStatusCode)
            {
                //Success;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Send new post data to the Tordevo Cloud API web server
        /// </summary>
        /// <param name="newPost"></param>
        /// <returns></returns>
        public async Task<bool> NewPostAsync(IPost newPost, string groupID = null)
        {
            //Local variables
            bool result = false;

            //The end point requires the following post values:
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("groupid", groupID),
                new KeyValuePair<string, string>("name", newPost.User.UserName),
                new KeyValuePair<string, string>("date", (DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture))),
                new KeyValuePair<string, string>("time", DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("song[Title]", newPost.Song.Title),
                new KeyValuePair<string, string>("song[Artist]", newPost.Song.Artist),
                new KeyValuePair<string, string>("song[PlayLink]", newPost.Song.PlayLink),
                new KeyValuePair<string, string>("song[PreviewLink]", newPost.Song.PreviewLink),
                new KeyValuePair<string, string>("song[CoverArtLink]", newPost.Song.CoverArtLink),
                new KeyValuePair<string, string>("status", newPost.Status),
                new KeyValuePair<string, string>("explicitcontent", newPost.Song.ExplicitContent),
            });

            // A null groupID is sent as an empty groupid field, because FormUrlEncodedContent
            // encodes a null value as an empty string. Date and time come from the device's local
            // clock, formatted with the invariant culture so the separators stay literal.
            try
            {
                //Process the results
                HttpResponseMessage newPostResult = await Client.PostAsync(TordevoAPIStrings.NewPostEndPoint, content);
                string resultContent = await newPostResult.Content.ReadAsStringAsync();

                //Send the post request to the server
                if (newPostResult.IsSuccessStatusCode)
                {
                    //Success;
                    result = true;

                    //Update local posts
                    if (groupID == null)
                    {
                        // These refreshes use the current paging indexes. With a non-zero index
                        // the fetched page is appended, not used to replace the list. Their own
                        // failures do not change this method's result, which is already true.
                        await GetPostAsync(UserProfile.PublicProfileInfo.UserName, UserProfile.AllowExplicitContent);
                        await GetGeneralFeedAsync(UserProfile.PublicProfileInfo.UserName, UserProfile.AllowExplicitContent);
                        await GetNewsfeedAsync("", UserProfile.AllowExplicitContent);
                    }
                    else if (groupID == NewsfeedGroup?.Id)
                    {
                        // A group post refreshes only Groupfeed, and only when that group is shown.
                        await GetGroupPostsAsync(groupID);
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Create a new playlist for the current user via the Tordevo Cloud API web server.
        /// </summary>
        /// <param name="playListName"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public async Task<bool> NewPlaylistAsync(string playListName, string userName)
        {
            //Local variables
            bool result = false;

            //The end point requires the following post values:
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("name", playListName),
                new KeyValuePair<string, string>("user", userName),
                new KeyValuePair<string, string>("songlist", "Song Title, Artist, PlayLink, PreviewLink, CoverArtLink"),
                new KeyValuePair<string, string>("length", "1")
            });

            try
            {
                //Check in the playlist already exists locally
                bool playlistExists = false;
                // Duplicate names are checked only against the local list, case-sensitively. A
                // duplicate returns false without sending a request. UserPlayLists must be loaded,
                // because a null list throws into the catch.
                foreach (PlayList pl in UserPlayLists)
                {
                    //Check if playlist already exists based on name
                    if (playListName == pl.Name)
                    {
                        playlistExists = true;
                        break;
                    }
                }

                if(!playlistExists)
                {
                    //Process the results
                    HttpResponseMessage newPlaylistResult = await Client.PostAsync(TordevoAPIStrings.NewPlaylistEndPoint, content);
                    string resultContent = await newPlaylistResult.Content.ReadAsStringAsync();
                    //Send the post request to the server

                    if (newPlaylistResult.IsSuccessStatusCode)
                    {
                        //Add the new playlist to the local playlist collection
                        List<PlayList> playlists = new List<PlayList>();
                        foreach (PlayList pl in UserPlayLists)
                        {
                            playlists.Add(pl);
                        }
                        //Create and add the new playlist
                        PlayList newPlaylist = new PlayList()
                        {
                            Name = playListName,
                            User = UserProfile.PublicProfileInfo
                        };
                        // The local entry gets only a name and an owner. Songs is not set, which
                        // is why AddSongToPlaylistAsync creates the list when it is null.
                        playlists.Add(newPlaylist);
                        UserPlayLists = playlists;

                        //Success;
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        public async Task<bool> AddSongToPlaylistAsync(string playListName, string userName, ISong song)
        {
            //Local variables
            bool result = false;

            //The end point requires the following post values:
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("playlistname", playListName),
                new KeyValuePair<string, string>("user", userName),
                new KeyValuePair<string, string>("title", song.Title),
                new KeyValuePair<string, string>("artist", song.Artist),
                new KeyValuePair<string, string>("PlayLink", song.PlayLink),
                new KeyValuePair<string, string>("PreviewLink", song.PreviewLink),
                new KeyValuePair<string, string>("CoverArtLink", song.CoverArtLink),
                new KeyValuePair<string, string>("provider", song.Provider.ToString()),
                new KeyValuePair<string, string>("explicitcontent", song.ExplicitContent.ToString().ToLower()),
            });

            // There is no try here: a timeout or network error reaches the caller as an exception,
            // and the local list is not touched; nor is it when the server refuses the song.
            HttpResponseMessage AddSongToPlaylistResult = await Client.PostAsync(TordevoAPIStrings.AddSongToPlaylistEndPoint, content);
            string resultContent = await AddSongToPlaylistResult.Content.ReadAsStringAsync();
            if (!AddSongToPlaylistResult.IsSuccessStatusCode)
            {
                return result;
            }
            result = true;

            //Update local playlist data
            foreach (PlayList pl in UserPlayLists)
            {
                // The first playlist with that name gets the song, added in place. UserPlayLists
                // is not reassigned, so no change event is raised.
                if(pl.Name == playListName)
                {
                    //Create songs null object if it doesn't exist
                    if (pl.Songs == null)
                    {
                        pl.Songs = new List<ISong>();
                    }

                    //Add the song
                    pl.Songs.Add(song);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Get all posts posted to the Tordevo Cloud API web server.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetPostAsync(string userName, bool ExplicitContent)
        {
            //Local variables
            bool result = false;

            //Create buffer to send to the endpoing to get the user's posts
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName),
                new KeyValuePair<string, string>("index", ProfilePostsIndex.ToString()),
                new KeyValuePair<string, string>("explicitcontent", ExplicitContent.ToString().ToLower())
            });

            try
            {
                //Process the results
                HttpResponseMessage getPostResult = await Client.PostAsync(TordevoAPIStrings.GetPostEndPoint, content);
                string resultContent = await getPostResult.Content.ReadAsStringAsync();
                if (getPostResult.IsSuccessStatusCode)
                {
                    //Posts returned, convert from server
                    List<ServerPost> tempPostList = JsonConvert.DeserializeObject<List<ServerPost>>(resultContent);
                    List<Post> posts = new List<Post>();
                    // As with the newsfeed, the raw page size decides the end. A page of 20 with 5
                    // posts from other users adds 15 posts but keeps paging open.
                    if (tempPostList.Count < LoadMoreIncrement)
                    {
                        ReachedProfilePostsEnd = true;
                    }

                    //Cycle through the Post list and convert server data
                    foreach (ServerPost post in tempPostList)
                    {
                        // On top of the hidden and blocked filters, only entries whose username
                        // equals the requested user are kept. For a share, username is the sharer,
                        // so the user's shares of other people's posts stay in the list.
                        if (post.Post != null && !UserHiddenPosts.PostIds.Contains(post._id) && !UserBlockedUsers.BlockedUsers.Contains(post.Post.username) && post.Post.username == userName)
                        {
                            Post newPost = new Post()
                            {
                                Id = post._id,
                                Status = post.Post.status,
                                DateCreated = "",
                                TimeCreated = new DateTime(),
                            };

                            //Check date for null or format errors from UTC
                            if (post.Post.date.Length >= 10)
                            {
                                newPost.DateCreated = ConvertDateFromUTCToLocal(post.Post.date);
                                newPost.TimeCreated = DateTime.Parse(post.Post.date);
                            }

                            newPost.GroupPost = post.Post.grouppost;

                            PublicProfile profile = new PublicProfile();
                            if (!String.IsNullOrEmpty(post.Post.username))
                            {
                                //For shared posts, the username and orignial username are different.  check and see which one is available.
                                if (!String.IsNullOrEmpty(post.Post.originalusername))
                                {
                                    profile.UserName = post.Post.originalusername;
                                }
                                else
                                {
                                    profile.UserName = post.Post.username;
                                }
                            }
                            else
                            {
                                profile.UserName = "Tordevo User";
                            }
                            //For posts with a profile picture or group image.
                            if (!String.IsNullOrEmpty(post.Post.profileimage))
                            {
                                //Remove default image, set it to an available picture in the resources
                                //as there is no default image on the server
                                if (post.Post.profileimage.Contains("/.jpeg"))
                                {
                                    profile.PictureLink = "profilepic.png";
                                }
                                else if (!String.IsNullOrEmpty(post.Post.shareprofileimage))
                                {
                                    profile.PictureLink = post.Post.shareprofileimage;
                                }
                                else
                                {
                                    profile.PictureLink = post.Post.profileimage;
                                }
                            }
                            else
                            {
                                //Default no image, set it to an available picture in the resources
                                //as there is no default image on the server
                                profile.PictureLink = "profilepic.png";
                            }

                            //get the like count for the post
                            newPost.NumberOfLikes = post.Post.likes.Count;

                            //Convert Server comments to IComment
                            List<IComment> commentList = new List<IComment>();
                            foreach (ServerPost.Comment_Srv comment in post.Post.comment)
                            {
                                if (comment.comment == null)
                                {
                                    comment.comment = "";
                                }
                                commentList.Add(new Comment()
                                {
                                    User = comment.username,
                                    Content = comment.comment,
                                    ProfileImage = comment.profileimage,
                                    ProfileId = comment.profileid
                                });
                            }
                            newPost.Comments = commentList;

                            newPost.NumberOfShares = post.Post.numberofshares;

                            //Create ISong from server
                            Song song = new Song();
                            if (post.Post.song != null)
                            {
                                song.CoverArtLink = post.Post.song.CoverArtLink;
                                song.PlayLink = post.Post.song.PlayLink;
                                song.PreviewLink = post.Post.song.PreviewLink;
                                song.Artist = post.Post.song.Artist;
                                song.Title = post.Post.song.Title;
                                song.Provider = post.Post.song.Provider;

                                if (song.Provider == 2)
                                {
                                    song.ProviderName = "Apple Music";
                                }
                                else
                                {
                                    song.ProviderName = "Spotify";
                                }

                                if (post.Post.song.ExplicitContent != null)
                                {
                                    song.ExplicitContent = post.Post.song.ExplicitContent;
                                }
                                else
                                {
                                    song.ExplicitContent = "false";
                                }
                            }
                            newPost.Song = song;

                            //Add final converted user profile
                            newPost.User = profile;

                            //For posts that are shared, the shared status requires the original post id AND the shared user name associated with it
                            //so it can be marked accordingly in the die, check the original usernamework
                            if (!String.IsNullOrEmpty(post.Post.originalusername))
                            {
                                // In this list, a share is recognised by a non-empty
                                // originalusername, and the sharer's name goes to SharedUserName.
                                newPost.SharedUserName = post.Post.username;
                            }
                            else
                            {
                                newPost.SharedUserName = post.Post.originalusername;
                            }

                            //Share profile image again
                            if (!String.IsNullOrEmpty(post.Post.shareprofileimage))
                            {
                                newPost.SharedProfileImage = post.Post.profileimage;
                            }
                            else
                            {
                                newPost.SharedProfileImage = post.Post.shareprofileimage;
                            }

                            //It's possible this is a share post, so get the original post id which is not part of IPost from the server, has to be added manually
                            newPost.OriginalPostId = post.Post.originalpostid;

                            //Add Post to the local feed
                            posts.Add(newPost);
                        }

                    }

                    //If scrolled to 0 index, that is a pull to refresh on the profile.  Fully load the feed via the web API.
                    //If not index 0, then the newsfeed was scoll for more data, load up the new content.
                    if (ProfilePostsIndex == 0)
                    {
                        UserPosts = posts;
                    }
                    else
                    {
                        // Appending through a new list makes the setter raise the change event.
                        // With index 0, the page replaces UserPosts instead.
                        List<Post> tempPosts = new List<Post>();
                        foreach (Post temp in UserPosts)
                        {
                            tempPosts.Add(temp);
                        }
                        tempPosts.AddRange(posts);
                        UserPosts = tempPosts;
                    }
    
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get posts from third party sharing, basically global pusts
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetOtherUserPostAsync(string userName, bool ExplicitContent)
        {
            //Local variables
            bool result = false;

            //Create buffer to send to the endpoing to get the user's posts
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName),
                new KeyValuePair<string, string>("index", OtherUsersPostsIndex.ToString()),
                new KeyValuePair<string, string>("explicitcontent", ExplicitContent.ToString().ToLower())
            });

            try
            {
                //Process the results
                HttpResponseMessage getPostResult = await Client.PostAsync(TordevoAPIStrings.GetPostEndPoint, content);
                string resultContent = await getPostResult.Content.ReadAsStringAsync();
                if (getPostResult.IsSuccessStatusCode)
                {
                    //Posts returned, convert from server
                    List<ServerPost> tempPostList = JsonConvert.DeserializeObject<List<ServerPost>>(resultContent);
                    List<Post> posts = new List<Post>();
                    // This is the same conversion as GetPostAsync, paged by OtherUsersPostsIndex
                    // and stored in OtherUserPosts. The end test again counts the unfiltered page.
                    if (tempPostList.Count < LoadMoreIncrement)
                    {
                        ReachedOtherUsersPostsEnd = true;
                    }
                    //Cycle through the Post list and convert server data
                    foreach (ServerPost post in tempPostList)
                    {
                        // Only posts whose username matches the viewed user are kept, which
                        // includes that user's shares.
                        if (post.Post != null && !UserHiddenPosts.PostIds.Contains(post._id) && !UserBlockedUsers.BlockedUsers.Contains(post.Post.username) && post.Post.username == userName)
                        {
                            Post newPost = new Post()
                            {
                                Id = post._id,
                                Status = post.Post.status,
                                DateCreated = "",
                                TimeCreated = new DateTime(),
                            };

                            //Check date for null or format errors from UTC
                            if (post.Post.date.Length >= 10)
                            {
                                newPost.DateCreated = ConvertDateFromUTCToLocal(post.Post.date);
                                newPost.TimeCreated = DateTime.Parse(post.Post.date);
                            }

                            newPost.GroupPost = post.Post.grouppost;

                            PublicProfile profile = new PublicProfile();
                            if (!String.IsNullOrEmpty(post.Post.username))
                            {
                                //For shared posts, the username and orignial username are different.  check and see which one is available.
                                if (!String.IsNullOrEmpty(post.Post.originalusername))
                                {
                                    profile.UserName = post.Post.originalusername;
                                }
                                else
                                {
                                    profile.UserName = post.Post.username;
                                }
                            }
                            else
                            {
                                profile.UserName = "Tordevo User";
                            }
                            //For posts with a profile picture or group image.
                            if (!String.IsNullOrEmpty(post.Post.profileimage))
                            {
                                //Remove default image, set it to an available picture in the resources
                                //as there is no default image on the server
                                if (post.Post.profileimage.Contains("/.jpeg"))
                                {
                                    profile.PictureLink = "profilepic.png";
                                }
                                else if (!String.IsNullOrEmpty(post.Post.shareprofileimage))
                                {
                                    profile.PictureLink = post.Post.shareprofileimage;
                                }
                                else
                                {
                                    profile.PictureLink = post.Post.profileimage;
                                }
                            }
                            else
                            {
                                //Default no image, set it to an available picture in the resources
                                //as there is no default image on the server
                                profile.PictureLink = "profilepic.png";
                            }

                            //get the like count for the post
                            newPost.NumberOfLikes = post.Post.likes.Count;

                            //Convert Server comments to IComment
                            List<IComment> commentList = new List<IComment>();
                            foreach (ServerPost.Comment_Srv comment in post.Post.comment)
                            {
                                if (comment.comment == null)
                                {
                                    comment.comment = "";
                                }
                                commentList.Add(new Comment()
                                {
                                    User = comment.username,
                                    Content = comment.comment,
                                    ProfileImage = comment.profileimage,
                                    ProfileId = comment.profileid
                                });
                            }
                            newPost.Comments = commentList;

                            newPost.NumberOfShares = post.Post.numberofshares;

                            //Create ISong from server
                            Song song = new Song();
                            if (post.Post.song != null)
                            {
                                song.CoverArtLink = post.Post.song.CoverArtLink;
                                song.PlayLink = post.Post.song.PlayLink;
                                song.PreviewLink = post.Post.song.PreviewLink;
                                song.Artist = post.Post.song.Artist;
                                song.Title = post.Post.song.Title;
                                song.Provider = post.Post.song.Provider;

                                if (song.Provider == 2)
                                {
                                    song.ProviderName = "Apple Music";
                                }
                                else
                                {
                                    song.ProviderName = "Spotify";
                                }

                                if (post.Post.song.ExplicitContent != null)
                                {
                                    song.ExplicitContent = post.Post.song.ExplicitContent;
                                }
                                else
                                {
                                    song.ExplicitContent = "false";
                                }
                            }
                            newPost.Song = song;

                            //Add final converted user profile
                            newPost.User = profile;

                            //For posts that are shared, the shared status requires the original post id AND the shared user name associated with it
                            //so it can be marked accordingly in the die, check the original usernamework
                            if (!String.IsNullOrEmpty(post.Post.originalusername))
                            {
                                newPost.SharedUserName = post.Post.username;
                            }
                            else
                            {
                                newPost.SharedUserName = post.Post.originalusername;
                            }

                            //Share profile image again
                            if (!String.IsNullOrEmpty(post.Post.shareprofileimage))
                            {
                                newPost.SharedProfileImage = post.Post.profileimage;
                            }
                            else
                            {
                                newPost.SharedProfileImage = post.Post.shareprofileimage;
                            }

                            //It's possible this is a share post, so get the original post id which is not part of IPost from the server, has to be added manually
                            newPost.OriginalPostId = post.Post.originalpostid;


                            //Add Post to the local feed
                            posts.Add(newPost);
                        }
                    }

                    //If scrolled to 0 index, that is a pull to refresh on the other's profile.  Fully load the feed via the web API.
                    //If not index 0, then the newsfeed was scoll for more data, load up the new content.
                    if (OtherUsersPostsIndex == 0)
                    {
                        OtherUserPosts = posts;
                    }
                    else
                    {
                        // With a non-zero index, OtherUserPosts must already hold a list; a null
                        // list throws into the catch.
                        List<Post> tempPosts = new List<Post>();
                        foreach (Post temp in OtherUserPosts)
                        {
                            tempPosts.Add(temp);
                        }
                        tempPosts.AddRange(posts);
                        OtherUserPosts = tempPosts;
                    }

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get all playlist items for the user belonging to the Tordevo Cloud API web server.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetPlaylistAsync(string userName)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName)
            });

            try
            {
                //Process the results
                HttpResponseMessage getPlaylistResult = await Client.PostAsync(TordevoAPIStrings.GetPlayListEndPoint, content);
                string resultContent = await getPlaylistResult.Content.ReadAsStringAsync();

                //Send the post request to the server
                if (getPlaylistResult.IsSuccessStatusCode)
                {
                    // This assignment and the one after the loop each raise a change event.
                    UserPlayLists = tempPlaylist.DeSerializeServerPlayList(resultContent);
                    //Remove any playlists with no songs
                    if(UserPlayLists != null)
                    {
                        List<PlayList> playlists = new List<PlayList>();
                        foreach (PlayList playlist in UserPlayLists)
                        {
                            playlists.Add(playlist);

                            //Add default image if not cover art exists
                            if (playlist.Songs.Count > 0)
                            {
                                // Every playlist is kept. An empty one gets the bundled
                                // launcher.png as its cover, otherwise the first song's art is
                                // used. Songs must not be null for any entry.
                                playlist.CoverArtLink = playlist.Songs[0].CoverArtLink;
                            }
                            else
                            {
                                playlist.CoverArtLink = "launcher.png";
                            }
                        }
                        UserPlayLists = playlists;
                    }
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Retreive a playlist from the Tordevo Cloud API web server
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetOtherUserPlaylistAsync(string userName)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName)
            });

            try
            {
                //Process the results
                HttpResponseMessage getPlaylistResult = await Client.PostAsync(TordevoAPIStrings.GetPlayListEndPoint, content);
                string resultContent = await getPlaylistResult.Content.ReadAsStringAsync();

                //Send the post request to the server
                if (getPlaylistResult.IsSuccessStatusCode)
                {
                    // This is the same handling as GetPlaylistAsync, stored in OtherUserPlayLists,
                    // and it raises two change events as well.
                    OtherUserPlayLists = tempPlaylist.DeSerializeServerPlayList(resultContent);
                    //Remove any playlists with no songs
                    if (OtherUserPlayLists != null)
                    {
                        List<PlayList> playlists = new List<PlayList>();
                        foreach (PlayList playlist in OtherUserPlayLists)
                        {
                            playlists.Add(playlist);

                            //Add default image if not cover art exists
                            if (playlist.Songs.Count > 0)
                            {
                                playlist.CoverArtLink = playlist.Songs[0].CoverArtLink;
                            }
                            else
                            {
                                playlist.CoverArtLink = "launcher.png";
                            }
                        }
                        OtherUserPlayLists = playlists;
                    }
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Add a comment to a post based on the post ID
        /// </summary>
        /// <param name="postId"></param>
        /// <param name="userName"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public async Task<bool> AddCommentToPostAsync(string postId, string userName, string comment, string profileid)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("postid", postId),
                new KeyValuePair<string, string>("username", userName),
                new KeyValuePair<string, string>("comment", comment),
                new KeyValuePair<string, string>("profileid", profileid)
            });

            // There is no try, so exceptions reach the caller. On success, the comment is copied
            // into the first matching post in Newsfeed, Generalfeed and UserPosts. Groupfeed and
            // OtherUserPosts are not updated.
            HttpResponseMessage addCommentToPostResult = await Client.PostAsync(TordevoAPIStrings.AddCommentToPostEndPoint, content);
            string resultContent = await addCommentToPostResult.Content.ReadAsStringAsync();

            //Update local items
            if (addCommentToPostResult.IsSuccessStatusCode)
            {
                result = true;

                //Newsfeed post update
                if (Newsfeed != null)
                {
                    foreach (Post localPost in Newsfeed)
                    {
                        if (localPost.Id == postId)
                        {
                            //Add the comment locally
                            List<IComment> tempComments = new List<IComment>();
                            if (localPost.Comments != null)
                            {
                                foreach (IComment localComment in localPost.Comments)
                                {
                                    tempComments.Add(localComment);
                                }
                            }
                            // The local comment carries only the user and the text. The profile
                            // image and profile id appear after the next fetch.
                            tempComments.Add(new Comment()
                            {
                                User = userName,
                                Content = comment
                            });
                            // Comments gets a new list rather than an in-place add. No change
                            // event is raised for the feed that holds the post.
                            localPost.Comments = tempComments;
                            break;
                        }
                    }
                }

                //General Feed post update
                if (Generalfeed != null)
                {
                    foreach (Post localPost in Generalfeed)
                    {
                        if (localPost.Id == postId)
                        {
                            //Add the comment locally
                            List<IComment> tempComments = new List<IComment>();
                            if (localPost.Comments != null)
                            {
                                foreach (IComment localComment in localPost.Comments)
                                {
                                    tempComments.Add(localComment);
                                }
                            }
                            tempComments.Add(new Comment()
                            {
                                User = userName,
                                Content = comment
                            });
                            localPost.Comments = tempComments;
                            break;
                        }
                    }
                }


                //Local profiles post update
                if (UserPosts != null)
                {
                    foreach (Post localPost in UserPosts)
                    {
                        if (localPost.Id == postId)
                        {
                            //Add the comment locally
                            List<IComment> tempComments = new List<IComment>();
                            if (localPost.Comments != null)
                            {
                                foreach (IComment localComment in localPost.Comments)
                                {
                                    tempComments.Add(localComment);
                                }
                            }
                            tempComments.Add(new Comment()
                            {
                                User = userName,
                                Content = comment
                            });
                            localPost.Comments = tempComments;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Add a like to a post based on the post ID
        /// </summary>
        /// <param name="postId"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public async Task<bool> AddLikeToPostAsync(string postId, string userName)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("postid", postId),
                new KeyValuePair<string, string>("username", userName)
            });

            // There is no try, so exceptions reach the caller. Like counts and LikedByUser are not
            // changed locally.
            HttpResponseMessage addLikeToPostResult = await Client.PostAsync(TordevoAPIStrings.AddLikeToPostEndPoint, content);
            string resultContent = await addLikeToPostResult.Content.ReadAsStringAsync();

            //Update local items
            if (addLikeToPostResult.IsSuccessStatusCode)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Remove a post from the cloud server
        /// </summary>
        /// <param name="PostID"></param>
        /// <returns></returns>
        public async Task<bool> RemovePostAsync(string PostID)
        {
            //Local variables
            bool result = false;


            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("postid", PostID)
            });

            try
            {
                //Process the results
                HttpResponseMessage removeResult = await Client.PostAsync(TordevoAPIStrings.RemovePostEndPoint, content);
                string resultContent = await removeResult.Content.ReadAsStringAsync();


                //Send the post request to the server
                if (removeResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Edit a users' post via ID
        /// </summary>
        /// <param name="PostID"></param>
        /// <returns></returns>
        public async Task<bool> EditPostAsync(string PostID)
        {
            //Local variables
            bool result = false;


            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("postid", PostID)
            });

            try
            {
                //Process the results
                HttpResponseMessage editResult = await Client.PostAsync(TordevoAPIStrings.EditPostEndPoint, content);
                string resultContent = await editResult.Content.ReadAsStringAsync();


                //Send the post request to the server
                if (editResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Perform a search for posts on the Tordevo Cloud API web server
        /// </summary>
        /// <param name="SearchData"></param>
        /// <returns></returns>
        public async Task<bool> SearchPostAsync(string SearchData)
        {
            //Local variables
            bool result = false;


            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("searchdata", SearchData)
            });

            try
            {
                //Process the results
                HttpResponseMessage searchResult = await Client.PostAsync(TordevoAPIStrings.SearchPostEndPoint, content);
                // The response body is not stored; only the status decides the result.
                string resultContent = await searchResult.Content.ReadAsStringAsync();


                //Send the post request to the server
                if (searchResult.IsSuccessStatusCode)
                {
                    
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Update a profile picture for the current user
        /// </summary>
        /// <param name="publicProfile"></param>
        /// <param name="picstream"></param>
        /// <returns></returns>
        public async Task<bool> UpdateProfilePicAsync(IPublicProfile publicProfile, Stream picstream)
        {
            //Local variables
            bool result = false;

            //Convert stream to byte array
            byte[] fileByteArray;
            // The stream is copied from its current position to its end, with no rewind. The
            // caller keeps ownership and disposing it. This runs outside the try, so a read error
            // reaches the caller.
            using (var ms = new MemoryStream())
            {
                picstream.CopyTo(ms);
                fileByteArray = ms.ToArray();
            }

            //Create multi-part http request
            var fileContentPost = new MultipartFormDataContent($"----------{Guid.NewGuid():N}")
            {
                { new StringContent(publicProfile.UserName), "username" },
                { new StringContent(publicProfile.ProfileId+".jpeg"), "title" },
                { new ByteArrayContent(fileByteArray, 0, fileByteArray.Length), "file", publicProfile.ProfileId+".jpeg" }
            };

            // The multipart boundary is ten dashes plus a GUID in N format (32 hex digits), 42
            // characters in all and new for each upload. The upload is named ProfileId + ".jpeg",
            // both as title and as file name.
            try
            {
                //Process the results
                HttpResponseMessage uploadResult = await Client.PostAsync(TordevoAPIStrings.UploadImageEndPoint, fileContentPost);
                string resultContent = await uploadResult.Content.ReadAsStringAsync();


                //Update user list
                if (uploadResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Seatch for a user by user name
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public async Task<APISearchResults> SearchUserNameAsync(string userName)
        {
            APISearchResults result = new APISearchResults();

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName)
            });

            try
            {
                //Process the results
                HttpResponseMessage searchResult = await Client.PostAsync(TordevoAPIStrings.SearchUsernameEndPoint, content);
                string resultContent = await searchResult.Content.ReadAsStringAsync();


                //Send the post request to the server
                if (searchResult.IsSuccessStatusCode)
                {
                    UserSearchResults = tempUserList.DeSerializeServerUserList(resultContent);
                    // An empty list reports both flags false, the same as a failed request.
                    if(UserSearchResults.Count == 0)
                    {
                        result.IsSuccessful = false;
                        result.ResultsAreFound = false;
                    }
                    else
                    {
                        result.IsSuccessful = true;
                        result.ResultsAreFound = true;
                    }
                }
                else
                {
                    // A failed request clears the previous search results.
                    UserSearchResults = new List<PublicProfile>();
                    result.IsSuccessful = false;
                    result.ResultsAreFound = false;
                }
            }
            catch
            {
                // On an exception this returns null, not a result object, so callers must check
                // for null.
                result = null;
            }

            return result;
        }

        /// <summary>
        /// get a list of the user's groups
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public async Task<bool> GetUserGroupListAsync(string userName)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName)
            });

            try
            {
                //Process the results
                HttpResponseMessage getGroupResult = await Client.PostAsync(TordevoAPIStrings.GetGroupEndPoint, content);
                string resultContent = await getGroupResult.Content.ReadAsStringAsync();

                //Send the post request to the server
                if (getGroupResult.IsSuccessStatusCode)
                {
                    List<Group> tempUserGroups = tempGroup.DeSerializeServerGroup(resultContent);
                    // A null result leaves UserGroups unchanged and returns false. Member and
                    // admin lists stay as sent, without the profile expansion done by
                    // GetGroupAsync.
                    if (tempUserGroups != null)
                    {
                        //Update local user group list
                        UserGroups = tempUserGroups;
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// get a list of the user's groups
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public async Task<bool> GetGroupAsync(string userName)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName)
            });

            try
            {
                //Process the results
                HttpResponseMessage getGroupResult = await Client.PostAsync(TordevoAPIStrings.GetGroupEndPoint, content);
                string resultContent = await getGroupResult.Content.ReadAsStringAsync();

                //Send the post request to the server
                if (getGroupResult.IsSuccessStatusCode)
                {
                    List<Group> tempUserGroups = tempGroup.DeSerializeServerGroup(resultContent);
                    if(tempUserGroups != null)
                    {
                        //Get all profile infos for each member in the group, currently only user name is contained in the group lists for
                        //members and admins
                        foreach(Group gp in tempUserGroups)
                        {
                            //Cycle through gp.members
                            List<IPublicProfile> fullMemberList = new List<IPublicProfile>();
                            // Profiles are fetched one request per member and per admin, in
                            // sequence. A group with 5 members and 2 admins costs 7 extra
                            // requests, up to 70 s if each one times out. A member whose profile
                            // request fails is dropped from the list.
                            foreach(IPublicProfile profile in gp.Members)
                            {
                                FormUrlEncodedContent userKey = new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>("username", profile.UserName)
                                });
                                HttpResponseMessage getProfileResult = await Client.PostAsync(TordevoAPIStrings.GetProfileEndPoint, userKey);
                                string resultProfileContent = await getProfileResult.Content.ReadAsStringAsync();
                                //Profile returned, convert from server
                                if (getProfileResult.IsSuccessStatusCode)
                                {
                                    Profile fullProfile = tempProfile.DeSerializeServerProfile(resultProfileContent);
                                    fullMemberList.Add(fullProfile.PublicProfileInfo);
                                }
                            }
                            // Any exception in these loops aborts the whole call. UserGroups then
                            // stays unchanged, even for groups that were already expanded.
                            gp.Members = fullMemberList;

                            List<IPublicProfile> fullAdminList = new List<IPublicProfile>();
                            foreach (IPublicProfile profile in gp.Admins)
                            {
                                FormUrlEncodedContent userKey = new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>("username", profile.UserName)
                                });
                                HttpResponseMessage getProfileResult = await Client.PostAsync(TordevoAPIStrings.GetProfileEndPoint, userKey);
                                string resultProfileContent = await getProfileResult.Content.ReadAsStringAsync();
                                //Profile returned, convert from server
                                if (getProfileResult.IsSuccessStatusCode)
                                {
                                    Profile fullProfile = tempProfile.DeSerializeServerProfile(resultProfileContent);
                                    fullAdminList.Add(fullProfile.PublicProfileInfo);
                                }
                            }
                            gp.Admins = fullAdminList;
                        }

                        //Update local user group list
                        UserGroups = tempUserGroups;
                        // Only this assignment raises the change event; the member expansion above
                        // happens before listeners see the new groups.
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Add a new group to the cloud server
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="adminName"></param>
        /// <returns></returns>
        public async Task<bool> NewGroupAsync(string groupName, string adminName)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("groupname", groupName),
                new KeyValuePair<string, string>("admin", adminName)
            });

            try
            {
                //Check in the group already exists locally
                bool groupExists = false;
                // Duplicate names are checked only against the local list, case-sensitively. A
                // duplicate returns false without sending a request.
                foreach (Group gp in UserGroups)
                {
                    //Check if group already exists based on name
                    if (groupName == gp.Name)
                    {
                        groupExists = true;
                        break;
                    }
                }

                if (!groupExists)
                {
                    //Process the results
                    HttpResponseMessage newGroupResult = await Client.PostAsync(TordevoAPIStrings.NewGroupEndPoint, content);
                    string resultContent = await newGroupResult.Content.ReadAsStringAsync();

                    //Send the post request to the server
                    if (newGroupResult.IsSuccessStatusCode)
                    {
                        //Add the new group to the local collection
                        List<Group> tempGroups = new List<Group>();
                        foreach (Group gp in UserGroups)
                        {
                            tempGroups.Add(gp);
                        }
                        //Create and add the new group
                        Group newGroup = new Group()
                        {
                            Name = groupName
                        };
                        // The local group has only a name; its Id, members and admins arrive with
                        // the next group fetch.
                        tempGroups.Add(newGroup);
                        UserGroups = tempGroups;

                        //Success;
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Remove a user group based on the group name
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public async Task<bool> RemoveGroupAsync(string groupName)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("groupname", groupName),
            });

            try
            {
                //Process the results
                HttpResponseMessage removeGroupResult = await Client.PostAsync(TordevoAPIStrings.RemoveGroupEndPoint, content);
                string resultContent = await removeGroupResult.Content.ReadAsStringAsync();

                //Send the post request to the server
                if (removeGroupResult.IsSuccessStatusCode)
                {
                    //Remove group in the local groups
                    List<Group> tempGroups = new List<Group>(UserGroups);
                    // Every local group with that name is removed, compared case-sensitively.
                    tempGroups.RemoveAll(g => g.Name == groupName);
                    UserGroups = tempGroups;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Add a user to an existing group.
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<bool> AddUserToGroupAsync(string groupName, IPublicProfile user)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("groupname", groupName),
                new KeyValuePair<string, string>("user", user.UserName)
            });

            try
            {
                //Process the results
                HttpResponseMessage addToGroupResult = await Client.PostAsync(TordevoAPIStrings.AddUserToGroupEndPoint, content);
                string resultContent = await addToGroupResult.Content.ReadAsStringAsync();

                //Send the post request to the server
                if (addToGroupResult.IsSuccessStatusCode)
                {
                    //Update local groups
                    foreach (Group localGroup in UserGroups)
                    {
                        // The member is appended in place to the first group with that name.
                        // UserGroups is not reassigned, so no change event is raised.
                        if(localGroup.Name == groupName)
                        {
                            //Create local list if needed
                            if(localGroup.Members == null)
                            {
                                localGroup.Members = new List<IPublicProfile>();
                            }

                            localGroup.Members.Add(user);
                            break;
                        }
                    }

                    //Success;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Remove a user from a group
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<bool> RemoveUserFromGroupAsync(string groupName, IPublicProfile user)
        {
            //Local variables
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("groupname", groupName),
                new KeyValuePair<string, string>("user", user.UserName)
            });

            try
            {
                //Process the results
                HttpResponseMessage removeUserFromGroupResult = await Client.PostAsync(TordevoAPIStrings.RemoveUserFromGroupEndPoint, content);
                string resultContent = await removeUserFromGroupResult.Content.ReadAsStringAsync();

                //Send the post request to the server
                if (removeUserFromGroupResult.IsSuccessStatusCode)
                {
                    //Update local group
                    List<Group> tempGroups = new List<Group>(UserGroups);
                    // The copied list shares its Group objects with the old one. Members are
                    // removed in place, and the reassignment below only serves to raise the change
                    // event.
                    foreach (Group localGroup in tempGroups)
                    {
                        if (localGroup.Name == groupName)
                        {
                            //Create local list if needed
                            if (localGroup.Members == null)
                            {
                                break;
                            }

                            // Every member with that user name is removed.
                            localGroup.Members.RemoveAll(p => p.UserName == user.UserName);

                            break;
                        }
                    }

                    //Update the private list for notifications
                    UserGroups = tempGroups;

                    //Success;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Update the post id with a new status
        /// </summary>
        /// <param name="postId"></param>
        /// <param name="newStatus"></param>
        /// <returns></returns>
        public async Task<bool> EditPostAsync(string postId, string newStatus)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("postid", postId),
                new KeyValuePair<string, string>("status", newStatus),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage editPostResult = await Client.PostAsync(TordevoAPIStrings.EditPostEndPoint, content);
                string resultContent = await editPostResult.Content.ReadAsStringAsync();

                // Local copies of the post keep their old status until the next fetch.
                if(editPostResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Delete a user's post
        /// </summary>
        /// <param name="PostID"></param>
        /// <returns></returns>
        public async Task<bool> DeletePostAsync(string postId)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("postid", postId)
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage deletePostResult = await Client.PostAsync(TordevoAPIStrings.RemovePostEndPoint, content);
                string resultContent = await deletePostResult.Content.ReadAsStringAsync();

                if (deletePostResult.IsSuccessStatusCode)
                {
                    //Delete from profile
                    if(UserPosts != null)
                    {
                        // This removes the first matching post from each of UserPosts, Newsfeed,
                        // Groupfeed and Generalfeed. OtherUserPosts is left as it is.
                        foreach(Post post in UserPosts)
                        {
                            if(post.Id == postId)
                            {
                                // The break right after Remove is required, because advancing a
                                // List enumerator after the list has changed throws
                                // InvalidOperationException. The list is changed in place and its
                                // setter never runs, so the event is raised by hand.
                                UserPosts.Remove(post);
                                NotifyPropertyChanged("UserPosts");
                                break;
                            }
                        }
                    }

                    //Delete from newsfeed
                    if (Newsfeed != null)
                    {
                        foreach (Post post in Newsfeed)
                        {
                            if (post.Id == postId)
                            {
                                Newsfeed.Remove(post);
                                NotifyPropertyChanged("Newsfeed");
                                break;
                            }
                        }
                    }

                    //Delete from groupfeed
                    if (Groupfeed != null)
                    {
                        foreach (Post post in Groupfeed)
                        {
                            if (post.Id == postId)
                            {
                                Groupfeed.Remove(post);
                                NotifyPropertyChanged("Groupfeed");
                                break;
                            }
                        }
                    }

                    //Delete from generalfeed
                    if (Generalfeed != null)
                    {
                        foreach (Post post in Generalfeed)
                        {
                            if (post.Id == postId)
                            {
                                Generalfeed.Remove(post);
                                NotifyPropertyChanged("Generalfeed");
                                break;
                            }
                        }
                    }

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Request a reset password be sent to the user.
        /// </summary>
        /// <param name="UserEmail"></param>
        /// <returns></returns>
        public async Task<bool> ResetPasswordAsync(string UserEmail)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("email", UserEmail),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage resetPasswordResult = await Client.PostAsync(TordevoAPIStrings.ResetPasswordEndPoint, content);
                string resultContent = await resetPasswordResult.Content.ReadAsStringAsync();

                if (resetPasswordResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Change the password for the user
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public async Task<bool> ChangePasswordAsync(string UserName, string newPassword)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("newPassword", newPassword)
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage changePasswordResult = await Client.PostAsync(TordevoAPIStrings.ChangePasswordEndPoint, content);
                string resultContent = await changePasswordResult.Content.ReadAsStringAsync();

                if (changePasswordResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Rename a current playlist
        /// </summary>
        /// <param name="PlaylistNewName"></param>
        /// <returns></returns>
        public async Task<bool> RenamePlaylistAsync(string PlaylistNewName)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("playlistnewname", PlaylistNewName),
            });

            // Only the new name is sent. The local UserPlayLists is not renamed.
            try
            {
                //Send the post request to the server
                HttpResponseMessage renamePlaylistResult = await Client.PostAsync(TordevoAPIStrings.RenamePlaylistEndPoint, content);
                string resultContent = await renamePlaylistResult.Content.ReadAsStringAsync();

                if (renamePlaylistResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Remove a song from a playlist
        /// </summary>
        /// <param name="PlaylistName"></param>
        /// <param name="Title"></param>
        /// <param name="Artist"></param>
        /// <param name="Playlink"></param>
        /// <param name="Previewlink"></param>
        /// <returns></returns>
        public async Task<bool> RemoveSongPlaylistAsync(string PlaylistName, string Title, string Artist, string Playlink,
            string Previewlink)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("playlistname", PlaylistName),
                new KeyValuePair<string, string>("artist", Artist),
                new KeyValuePair<string, string>("title", Title),
                new KeyValuePair<string, string>("playlink", Playlink),
                new KeyValuePair<string, string>("previewlink", Previewlink)
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage removeSongPlaylistResult = await Client.PostAsync(TordevoAPIStrings.RemoveSongEndPoint, content);
                string resultContent = await removeSongPlaylistResult.Content.ReadAsStringAsync();

                if (removeSongPlaylistResult.IsSuccessStatusCode)
                {
                    //Update the local song
                    //Update local playlist data
                    List<PlayList> localPlaylists = new List<PlayList>(UserPlayLists);

                    // The copy of UserPlayLists is shallow, so the song is removed from the shared
                    // PlayList object. Reassigning the list afterwards raises the change event.
                    bool outerBreak = false;
                    foreach (PlayList pl in localPlaylists)
                    {
                        if (pl.Name == PlaylistName)
                        {
                            // This foreach casts each ISong in Songs to Song. An entry of any
                            // other ISong type throws InvalidCastException, which the catch turns
                            // into false.
                            foreach (Song s in pl.Songs)
                            {
                                // All four fields must match exactly. Only the first matching
                                // song, in any playlist with that name, is removed.
                                if (s.Artist == Artist && s.Title == Title && s.PlayLink == Playlink && s.PreviewLink == Previewlink)
                                {
                                    // Breaking right after Remove avoids advancing the enumerator
                                    // over a changed list.
                                    pl.Songs.Remove(s);
                                    outerBreak = true;
                                    break;
                                }
                            }
                        }
                        if(outerBreak)
                        {
                            break;
                        }
                    }

                    //Reset the list for the
                    UserPlayLists = localPlaylists;

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Remove an entire playlist from a user
        /// </summary>
        /// <param name="PlaylistName"></param>
        /// <returns></returns>
        public async Task<bool> RemovePlaylistAsync(string PlaylistName)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("playlistname", PlaylistName),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage removePlaylistResult = await Client.PostAsync(TordevoAPIStrings.RemovePlaylistEndPoint, content);
                string resultContent = await removePlaylistResult.Content.ReadAsStringAsync();

                if (removePlaylistResult.IsSuccessStatusCode)
                {
                    //Update the local song
                    //Update local playlist data
                    List<PlayList> localPlaylists = new List<PlayList>(UserPlayLists);

                    // Every local playlist with that name is removed.
                    localPlaylists.RemoveAll(p => p.Name == PlaylistName);

                    //Reset the list for the
                    UserPlayLists = localPlaylists;

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Check if the current user has liked the poasted post
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="feedName"></param>
        /// <returns></returns>
        public async Task<bool> CheckLikesAsync(string UserName, string feedName)
        {
            //Result flag
            bool result = true;

            List<Post> postList;
            // "Global" reads Newsfeed, "Home" reads Generalfeed, and any other name reads
            // Groupfeed. The loop runs over the list captured here, so if the property is replaced
            // during the awaits, the old list's posts are the ones updated.
            if(feedName == "Global")
            {
                postList = Newsfeed;
            }
            else if(feedName == "Home")
            {
                postList = Generalfeed; 
            }
            else
            {
                postList = Groupfeed;
            }

            if(postList != null)
            {
                // One request per post, sent in sequence: a feed of 60 posts takes 60 round trips.
                // A failed request only marks the result false, and the loop moves on to the next
                // post.
                foreach (Post thisPost in postList)
                {
                    FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("postid", thisPost.Id),
                            new KeyValuePair<string, string>("username", UserName),
                        });

                    try
                    {
                        //Process the results
                        HttpResponseMessage CheckLikesResult = await Client.PostAsync(TordevoAPIStrings.CheckLikesEndPoint, content);
                        string resultContent = await CheckLikesResult.Content.ReadAsStringAsync();
                        if (CheckLikesResult.IsSuccessStatusCode)
                        {
                            // LikedByUser changes only on "Not Liked" with a success code, or
                            // "Already Liked" with 403. Any other reply leaves it as it was.
                            if (resultContent.Contains("Not Liked"))
                            {
                                //Post not liked yet!
                                thisPost.LikedByUser = false;
                            }
                        }
                        else
                        {
                            if (CheckLikesResult.StatusCode == HttpStatusCode.Forbidden && resultContent.Contains("Already Liked"))
                            {
                                //Post has been liked already
                                thisPost.LikedByUser = true;
                            }
                        }
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Check the post liked by the user only
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="post"></param>
        /// <returns></returns>
        public async Task<bool> CheckLikesAsync(string UserName, Post post)
        {
            //Result flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("postid", post.Id),
                    new KeyValuePair<string, string>("username", UserName),
                });

            try
            {
                //Process the results
                HttpResponseMessage CheckLikesResult = await Client.PostAsync(TordevoAPIStrings.CheckLikesEndPoint, content);
                string resultContent = await CheckLikesResult.Content.ReadAsStringAsync();
                if (CheckLikesResult.IsSuccessStatusCode)
                {
                    // Same rule as the feed version: only "Not Liked" on success or "Already
                    // Liked" with 403 changes the flag.
                    if (resultContent.Contains("Not Liked"))
                    {
                        //Post not liked yet!
                        post.LikedByUser = false;
                    }
                    result = true;
                }
                else
                {
                    if (CheckLikesResult.StatusCode == HttpStatusCode.Forbidden && resultContent.Contains("Already Liked"))
                    {
                        //Post has been liked already
                        post.LikedByUser = true;
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Remove post like by user
        /// </summary>
        /// <param name="PostId"></param>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public async Task<bool> RemovePostLikeAsync(string PostId, string UserName)
        {
            //Result flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("postid", PostId),
                    new KeyValuePair<string, string>("username", UserName),
                });

            try
            {
                //Process the results
                HttpResponseMessage removePostLikeResult = await Client.PostAsync(TordevoAPIStrings.RemovePostLikeEndPoint, content);
                string resultContent = await removePostLikeResult.Content.ReadAsStringAsync();
                if (removePostLikeResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// get user's I follow
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="otherUser"></param>
        /// <returns></returns>
        public async Task<bool> GetUsersIFollowAsync(string userName, bool otherUser = false)
        {
            //Result flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("username", userName),
                    new KeyValuePair<string, string>("index", FollowingIndex.ToString()),
                });

            try
            {
                //Process the results
                HttpResponseMessage GetUsersIFollowResult = await Client.PostAsync(TordevoAPIStrings.GetUsersIFollowEndPoint, content);
                string resultContent = await GetUsersIFollowResult.Content.ReadAsStringAsync();
                if (GetUsersIFollowResult.IsSuccessStatusCode)
                {
                    // A literal "null" body means there is no list. Returning here leaves both
                    // lists and the end flag unchanged.
                    if(resultContent == "null")
                    {
                        return false;
                    }

                    List<PublicProfile> returnList;
                    //Is this the new format or old?
                    if (resultContent.Contains("ProfilePic"))
                    {
                        //New Format
                        ServerUsersIFollowNew followList = new ServerUsersIFollowNew();
                        // A body containing "ProfilePic" anywhere is read with the newer
                        // converter; any other body is read with the older one.
                        returnList = followList.DeSerializeServerUsersIFollow(resultContent);
                    }
                    else
                    {
                        //Old Format
                        ServerUsersIFollowOld followList = new ServerUsersIFollowOld();
                        returnList = followList.DeSerializeServerUsersIFollow(resultContent);
                    }

                    if (returnList != null)
                    {
                        // FollowingIndex and ReachedFollowingEnd are shared by the user's own list
                        // and the other-user list. When switching between the two, index 0 is what
                        // replaces the list instead of appending to it.
                        if(returnList.Count < LoadMoreIncrement)
                        {
                            ReachedFollowingEnd = true;
                        }

                        List<PublicProfile> tempFollowList;
                        if(!otherUser)
                        {
                            tempFollowList = UsersIFollow;
                        }
                        else
                        {
                            tempFollowList = OtherUsersIFollow;
                        }

                        // Index 0 replaces the chosen list. Otherwise the page is appended: 20
                        // held plus a page of 7 gives 27, and ReachedFollowingEnd becomes true.
                        if (FollowingIndex == 0)
                        {
                            tempFollowList = returnList;
                        }
                        else
                        {
                            List<PublicProfile> temp = new List<PublicProfile>();
                            foreach (PublicProfile p in tempFollowList)
                            {
                                temp.Add(p);
                            }
                            temp.AddRange(returnList);
                            tempFollowList = temp;
                        }

                        if (!otherUser)
                        {
                            UsersIFollow = tempFollowList;
                        }
                        else
                        {
                            OtherUsersIFollow = tempFollowList;
                        }
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get user I follow
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="otherUser"></param>
        /// <returns></returns>
        public async Task<bool> GetUsersFollowMeAsync(string userName, bool otherUser = false)
        {
            //Result flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("username", userName),
                    new KeyValuePair<string, string>("index", FollowersIndex.ToString()),
                });

            try
            {
                //Process the results
                HttpResponseMessage GetUsersFollowMeResult = await Client.PostAsync(TordevoAPIStrings.GetUsersFollowMeEndPoint, content);
                string resultContent = await GetUsersFollowMeResult.Content.ReadAsStringAsync();
                if (GetUsersFollowMeResult.IsSuccessStatusCode)
                {

                    // A literal "null" body returns false and leaves the lists untouched.
                    if (resultContent == "null")
                    {
                        return false;
                    }

                    ServerUsersFollowMe followList = new ServerUsersFollowMe();
                    List<PublicProfile> returnList = followList.DeSerializeServerUsersFollowMe(resultContent);
                    if (returnList != null)
                    {
                        // FollowersIndex and ReachedFollowersEnd are likewise shared between
                        // UsersFollowMe and OtherUsersFollowMe. A page shorter than 20 marks the
                        // end.
                        if (returnList.Count < LoadMoreIncrement)
                        {
                            ReachedFollowersEnd = true;
                        }

                        List<PublicProfile> tempFollowList;
                        if (!otherUser)
                        {
                            tempFollowList = UsersFollowMe;
                        }
                        else
                        {
                            tempFollowList = OtherUsersFollowMe;
                        }

                        // Index 0 replaces the chosen list; any other index appends the page to a
                        // copy of it.
                        if (FollowersIndex == 0)
                        {
                            tempFollowList = returnList;
                        }
                        else
                        {
                            List<PublicProfile> temp = new List<PublicProfile>();
                            foreach (PublicProfile p in tempFollowList)
                            {
                                temp.Add(p);
                            }
                            temp.AddRange(returnList);
                            tempFollowList = temp;
                        }

                        if (!otherUser)
                        {
                            UsersFollowMe = tempFollowList;
                        }
                        else
                        {
                            OtherUsersFollowMe = tempFollowList;
                        }

                        result = true;
                        
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// follow a user
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="userIFollow"></param>
        /// <returns></returns>
        public async Task<bool> FollowUserAsync(string userName, PublicProfile userIFollow)
        {
            //Result flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("username", userName),
                    new KeyValuePair<string, string>("userifollow", userIFollow.UserName),
                });

            try
            {
                //Process the results
                HttpResponseMessage FollowUserResult = await Client.PostAsync(TordevoAPIStrings.FollowUserEndPoint, content);
                string resultContent = await FollowUserResult.Content.ReadAsStringAsync();
                if (FollowUserResult.IsSuccessStatusCode)
                {
                    //Update profile
                    await GetUserProfileAsync(userName);

                    //Update local following
                    List<PublicProfile> usersIFollow = new List<PublicProfile>(UsersIFollow);
                    // The profile refresh runs before the local list changes. UsersIFollow must
                    // not be null, because the List copy constructor throws on null.
                    usersIFollow.Add(userIFollow);
                    UsersIFollow = usersIFollow;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Unfollow a user
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="userIFollow"></param>
        /// <returns></returns>
        public async Task<bool> UnfollowUserAsync(string userName, PublicProfile userIFollow)
        {
            //Result flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("username", userName),
                    new KeyValuePair<string, string>("userifollow", userIFollow.UserName),
                });

            try
            {
                //Process the results
                HttpResponseMessage UnfollowUserResult = await Client.PostAsync(TordevoAPIStrings.UnfollowUserEndPoint, content);
                string resultContent = await UnfollowUserResult.Content.ReadAsStringAsync();
                if (UnfollowUserResult.IsSuccessStatusCode)
                {
                    //Update profile
                    await GetUserProfileAsync(userName);

                    //Update local following
                    List<PublicProfile> usersIFollow = new List<PublicProfile>(UsersIFollow);
                    // Every entry with that user name is removed, compared case-sensitively.
                    usersIFollow.RemoveAll(u => u.UserName == userIFollow.UserName);
                    UsersIFollow = usersIFollow;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Add a post to a group list
        /// </summary>
        /// <param name="GroupId"></param>
        /// <param name="PostId"></param>
        /// <returns></returns>
        public async Task<bool> AddPostToGroupsAsync(string GroupId, string PostId)
        {
            //Result flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("groupid", GroupId),
                    new KeyValuePair<string, string>("postid", PostId),
                });

            try
            {
                //Process the results
                HttpResponseMessage AddPostToGroupsResult = await Client.PostAsync(TordevoAPIStrings.AddPostToGroupsEndPoint, content);
                string resultContent = await AddPostToGroupsResult.Content.ReadAsStringAsync();
                if (AddPostToGroupsResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// get a group's post
        /// </summary>
        /// <param name="GroupId"></param>
        /// <returns></returns>
        public async Task<bool> GetGroupPostsAsync(string GroupId)
        {
            //Result flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("groupid", GroupId),
                });

            try
            {
                //Process the results
                HttpResponseMessage GetGroupPostsResult = await Client.PostAsync(TordevoAPIStrings.GetGroupPostsEndPoint, content);
                string resultContent = await GetGroupPostsResult.Content.ReadAsStringAsync();
                if (GetGroupPostsResult.IsSuccessStatusCode)
                {
                    List<Post> posts = new List<Post>();

                    // The "No Post list" marker produces an empty feed instead of a parse error.
                    if (!resultContent.Contains("No Post list"))
                    {
                        //Posts returned, convert from server
                        List<ServerPost> tempPostList = JsonConvert.DeserializeObject<List<ServerPost>>(resultContent);

                        //Cycle through the Post list and convert server data
                        foreach (ServerPost post in tempPostList)
                        {
                            // Group posts are not filtered for hidden posts or blocked users.
                            // There is no paging either: GroupfeedIndex is never sent, and the
                            // whole Groupfeed is replaced.
                            if (post != null && post.Post != null)
                            {
                                Post newPost = new Post()
                                {
                                    Id = post._id,
                                    Status = post.Post.status,
                                    DateCreated = "",
                                    TimeCreated = new DateTime(),
                                };

                                //Check date for null or format errors from UTC
                                if (post.Post.date.Length >= 10)
                                {
                                    newPost.DateCreated = ConvertDateFromUTCToLocal(post.Post.date);
                                    newPost.TimeCreated = DateTime.Parse(post.Post.date);
                                }

                                PublicProfile profile = new PublicProfile();
                                if (!String.IsNullOrEmpty(post.Post.username))
                                {
                                    // Group posts always show username as the author, with no
                                    // share handling.
                                    profile.UserName = post.Post.username;
                                }
                                else
                                {
                                    profile.UserName = "Tordevo User";
                                }
                                //For posts with a profile picture or group image.
                                if (!String.IsNullOrEmpty(post.Post.profileimage))
                                {
                                    //Remove default image, set it to an available picture in the resources
                                    //as there is no default image on the server
                                    if (post.Post.profileimage.Contains("/.jpeg"))
                                    {
                                        profile.PictureLink = "profilepic.png";
                                    }
                                    else
                                    {
                                        profile.PictureLink = post.Post.profileimage;
                                    }
                                }
                                else
                                {
                                    //Default no image, set it to an available picture in the resources
                                    //as there is no default image on the server
                                    profile.PictureLink = "profilepic.png";
                                }

                                //get the like count for the post
                                newPost.NumberOfLikes = post.Post.likes.Count;

                                //Convert Server comments to IComment
                                List<IComment> commentList = new List<IComment>();
                                foreach (ServerPost.Comment_Srv comment in post.Post.comment)
                                {
                                    if (comment.comment == null)
                                    {
                                        comment.comment = "";
                                    }
                                    commentList.Add(new Comment()
                                    {
                                        User = comment.username,
                                        Content = comment.comment,
                                        ProfileImage = comment.profileimage,
                                        ProfileId = comment.profileid
                                    });
                                }
                                newPost.Comments = commentList;

                                newPost.NumberOfShares = post.Post.numberofshares;

                                //Create ISong from server
                                Song song = new Song();
                                if (post.Post.song != null)
                                {
                                    song.CoverArtLink = post.Post.song.CoverArtLink;
                                    song.PlayLink = post.Post.song.PlayLink;
                                    song.PreviewLink = post.Post.song.PreviewLink;
                                    song.Artist = post.Post.song.Artist;
                                    song.Title = post.Post.song.Title;
                                    song.Provider = post.Post.song.Provider;

                                    if (song.Provider == 2)
                                    {
                                        song.ProviderName = "Apple Music";
                                    }
                                    else
                                    {
                                        song.ProviderName = "Spotify";
                                    }

                                    if (post.Post.song.ExplicitContent != null)
                                    {
                                        song.ExplicitContent = post.Post.song.ExplicitContent;
                                    }
                                    else
                                    {
                                        song.ExplicitContent = "false";
                                    }
                                }
                                newPost.Song = song;

                                //Add final converted user profile
                                newPost.User = profile;

                                //Add Post to the local feed
                                posts.Add(newPost);
                            }
                        }
                    }
                    
                    // The feed is replaced even when the list is empty, which clears the previous
                    // group's posts.
                    Groupfeed = posts;

                    //Cycle through the newsfeed and make sure the user sharing a post is updated properly for already shared
                    //posts.
                    List<string> postIds = new List<string>();
                    //Get the post id of all posts in the feed shared by the current user
                    foreach (Post thisPost in Groupfeed)
                    {
                        if (thisPost.SharedUserName == UserProfile.PublicProfileInfo.UserName)
                        {
                            postIds.Add(thisPost.OriginalPostId);
                        }
                    }
                    //Check if the current post id is in the existing post id list
                    foreach (string postId in postIds)
                    {
                        foreach (Post newfeedPost in Groupfeed)
                        {
                            if (newfeedPost.Id == postId)
                            {
                                newfeedPost.SharedByUser = true;
                                break;
                            }
                        }
                    }

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Remove post from group
        /// </summary>
        /// <param name="GroupId"></param>
        /// <param name="PostId"></param>
        /// <returns></returns>
        public async Task<bool> RemovePostFromGroupAsync(string GroupId, string PostId)
        {
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("groupid", GroupId),
                    new KeyValuePair<string, string>("postid", PostId),
                });

            try
            {
                //Process the results
                HttpResponseMessage RemovePostFromGroupResult = await Client.PostAsync(TordevoAPIStrings.RemovePostFromGroupEndPoint, content);
                string resultContent = await RemovePostFromGroupResult.Content.ReadAsStringAsync();
                if (RemovePostFromGroupResult.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public async Task<bool> GetSinglePostAsync(string PostID)
        {
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("postid", PostID)
            });

            try
            {
                //Process the results
                HttpResponseMessage getPostResult = await Client.PostAsync(TordevoAPIStrings.GetSinglePostEndPoint, content);
                string resultContent = await getPostResult.Content.ReadAsStringAsync();
                if (getPostResult.IsSuccessStatusCode)
                {
                    //Post returned, convert from server
                    ServerPost tempPost = JsonConvert.DeserializeObject<ServerPost>(resultContent);
                    Post posts = new Post();
                    // A "null" body deserializes to null. The method still returns true, and
                    // NotificationPost keeps its previous value.
                    if(tempPost != null)
                    {
                        posts.Id = tempPost._id;
                        // tempPost.Post must be present; a missing one throws, and the catch
                        // returns false.
                        posts.Status = tempPost.Post.status;
                        posts.DateCreated = "";
                        posts.TimeCreated = new DateTime();

                        //Check date for null or format errors from UTC
                        if (tempPost.Post.date.Length >= 10)
                        {
                            posts.DateCreated = ConvertDateFromUTCToLocal(tempPost.Post.date);
                            posts.TimeCreated = DateTime.Parse(tempPost.Post.date);
                        }

                        posts.GroupPost = tempPost.Post.grouppost;

                        PublicProfile profile = new PublicProfile();
                        if (!String.IsNullOrEmpty(tempPost.Post.username))
                        {
                            profile.UserName = tempPost.Post.username;
                        }
                        else
                        {
                            profile.UserName = "Tordevo User";
                        }
                        //For posts with a profile picture or group image.
                        if (!String.IsNullOrEmpty(tempPost.Post.profileimage))
                        {
                            //Remove default image, set it to an available picture in the resources
                            //as there is no default image on the server
                            if (tempPost.Post.profileimage.Contains("/.jpeg"))
                            {
                                profile.PictureLink = "profilepic.png";
                            }
                            else
                            {
                                profile.PictureLink = tempPost.Post.profileimage;
                            }
                        }
                        else
                        {
                            //Default no image, set it to an available picture in the resources
                            //as there is no default image on the server
                            profile.PictureLink = "profilepic.png";
                        }

                        //get the like count for the post
                        posts.NumberOfLikes = tempPost.Post.likes.Count;

                        //Convert Server comments to IComment
                        List<IComment> commentList = new List<IComment>();
                        foreach(ServerPost.Comment_Srv comment in tempPost.Post.comment)
                        {
                            if(comment.comment == null)
                            {
                                comment.comment = "";
                            }
                            commentList.Add(new Comment() {
                                User = comment.username, 
                                Content = comment.comment,
                                ProfileImage = comment.profileimage,
                                ProfileId = comment.profileid
                            });
                        }
                        posts.Comments = commentList;

                        posts.NumberOfShares = tempPost.Post.numberofshares;

                        //Create ISong from server
                        Song song = new Song();
                        if (tempPost.Post.song != null)
                        {
                            song.CoverArtLink = tempPost.Post.song.CoverArtLink;
                            song.PlayLink = tempPost.Post.song.PlayLink;
                            song.PreviewLink = tempPost.Post.song.PreviewLink;
                            song.Artist = tempPost.Post.song.Artist;
                            song.Title = tempPost.Post.song.Title;
                            song.Provider = tempPost.Post.song.Provider;

                            if (song.Provider == 2)
                            {
                                song.ProviderName = "Apple Music";
                            }
                            else
                            {
                                song.ProviderName = "Spotify";
                            }

                            if (tempPost.Post.song.ExplicitContent != null)
                            {
                                song.ExplicitContent = tempPost.Post.song.ExplicitContent;
                            }
                            else
                            {
                                song.ExplicitContent = "false";
                            }
                        }
                        // NotificationPost is set before SharedByUser is worked out below, so
                        // listeners receive the post with that flag still unset.
                        posts.Song = song;

                        //Add final converted user profile
                        posts.User = profile;

                        //Set ID for later notifications
                        this.NotificationPost = posts;

                        //Cycle through the newsfeed and make sure the user sharing a post is updated properly for already shared
                        //posts.
                        //Check if the current post id is in the existing post id list
                        foreach (Post thisPost in Newsfeed ?? new List<Post>())
                        {
                            bool breakOut = false;
                            // A newsfeed not yet loaded has no entries. The post counts as shared
                            // by the user when some newsfeed entry is the user's share of it.
                            if (thisPost.OriginalPostId == NotificationPost.Id && thisPost.SharedUserName == UserProfile.PublicProfileInfo.UserName)
                            {
                                NotificationPost.SharedByUser = true;
                                breakOut = true;
                            }
                            if (breakOut)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A refused fetch, such as for a deleted post, leaves NotificationPost as it
                    // was, so it is not reported as found.
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retrieve notifications from the server
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public async Task<bool> GetNotificationsAsync(string UserName)
        {
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("index", NotificationIndex.ToString())
            });

            try
            {
                //Process the results
                HttpResponseMessage GetNotificationsResult = await Client.PostAsync(TordevoAPIStrings.GetNotificationsEndPoint, content);
                string resultContent = await GetNotificationsResult.Content.ReadAsStringAsync();
                if (GetNotificationsResult.IsSuccessStatusCode)
                {
                    //Notifications returned, convert from server
                    ServerNotifications tempNotifications = JsonConvert.DeserializeObject<ServerNotifications>(resultContent);
                    List<Notification> notifications = new List<Notification>();
                    // Pages shorter than 20 notifications mark the end.
                    if (tempNotifications.Notifications.Count < LoadMoreIncrement)
                    {
                        ReachedNotificationEnd = true;
                    }

                    //Cycle through the Post list and convert server data
                    foreach (ServerNotifications.Notification_Srv notification in tempNotifications.Notifications)
                    {
                        Notification newNotification = new Notification()
                        {
                            DateCreated = "",
                        };

                        //Check date for null or format errors from UTC
                        if (notification.DateCreated.Length >= 10)
                        {
                            // DateCreated must not be null. A null throws, and the whole page is
                            // dropped by the catch.
                            newNotification.DateCreated = ConvertDateFromUTCToLocal(notification.DateCreated);
                        }

                        // Matching is exact and case-sensitive. An unlisted type string leaves
                        // NotifyType at the enum's default value.
                        switch (notification.NotifyType)
                        {
                            case "Add Comment":
                                newNotification.NotifyType = NotificationType.Comment;
                                break;
                            case "Add Like":
                                newNotification.NotifyType = NotificationType.Like;
                                break;
                            case "Share Post":
                                newNotification.NotifyType = NotificationType.Share;
                                break;
                            case "Tagged User":
                                newNotification.NotifyType = NotificationType.TaggedUser;
                                break;
                            case "Follow":
                                newNotification.NotifyType = NotificationType.FollowUser;
                                break;
                            case "Added to Group":
                                newNotification.NotifyType = NotificationType.AddedToGroup;
                                break;
                            default:
                                break;
                        }
                        
                        // A group-add notice names the requesting user instead of another user.
                        if(newNotification.NotifyType != NotificationType.AddedToGroup)
                        {
                            newNotification.OtherUserName = notification.OtherUser;
                        }
                        else
                        {
                            newNotification.OtherUserName = UserName;
                        }
                        newNotification.PostID = notification.PostID;
                        newNotification.PostPicture = notification.PostPic;
                        // Group notices fall back to groupicon.png only when no picture is sent. A
                        // link with nothing before ".jpeg" is replaced by the bundled profile
                        // image for every type.
                        if (notification.ProfilePic != null)
                        {
                            //Remove default image, set it to an available picture in the resources
                            //as there is no default image on the server
                            if (notification.ProfilePic.Contains("/.jpeg"))
                            {
                                newNotification.ProfilePicture = "profilepic.png";
                            }
                            else
                            {
                                newNotification.ProfilePicture = notification.ProfilePic;
                            }
                        }
                        else
                        {
                            //Default no image, set it to an available picture in the resources
                            //as there is no default image on the server
                            if (newNotification.NotifyType != NotificationType.AddedToGroup)
                            {
                                newNotification.ProfilePicture = "profilepic.png";
                            }
                            else
                            {
                                newNotification.ProfilePicture = "groupicon.png";
                            }
                        }

                        //Add Notification to the local feed
                        notifications.Add(newNotification);
                    }

                    //If scrolled to 0 index, that is a pull to refresh on the newsfeed.  Fully load the feed via the web API.
                    //If not index 0, then the newsfeed was scoll for more data, load up the new content.
                    if (NotificationIndex == 0)
                    {
                        UserNotifications = notifications;
                    }
                    else
                    {
                        // With a non-zero index, the page is appended to a copy, so the setter
                        // raises its event.
                        List<Notification> tempNotifications2 = new List<Notification>();
                        foreach (Notification temp in UserNotifications)
                        {
                            tempNotifications2.Add(temp);
                        }
                        tempNotifications2.AddRange(notifications);
                        UserNotifications = tempNotifications2;
                    }

                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }


        }

        /// <summary>
        /// Get general feed data from the Tordevo Cloud API service.
        /// </summary>
        /// <param name="userName">The user's user name</param>
        /// <returns>True for successful, otherwise false</returns>
        public async Task<bool> GetGeneralFeedAsync(string userName, bool ExplicitContent)
        {
            //Local variables
            bool result = false;

            //The end point requires the following post values:
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", userName),
                new KeyValuePair<string, string>("index", GeneralfeedIndex.ToString()),
                new KeyValuePair<string, string>("explicitcontent", ExplicitContent.ToString().ToLower())
            });

            try
            {
                //Post the feed request
                HttpResponseMessage getPostResult = await Client.PostAsync(TordevoAPIStrings.GetNewsFeedEndPoint, content);
                string resultContent = await getPostResult.Content.ReadAsStringAsync();
                if (getPostResult.IsSuccessStatusCode)
                {
                    //Posts returned, convert from server
                    List<ServerPost> tempPostList = JsonConvert.DeserializeObject<List<ServerPost>>(resultContent);
                    List<Post> posts = new List<Post>();
                    if (tempPostList.Count < LoadMoreIncrement)
                    {
                        // The end test counts the unfiltered server page against the page size of
                        // 20.
                        ReachedGeneralfeedEnd = true;
                    }

                    //Cycle through the Post list and convert server data
                    foreach (ServerPost post in tempPostList)
                    {
                        //Add posts unless they are in the block list or hidden list
                        if (post.Post != null && !UserHiddenPosts.PostIds.Contains(post._id) && !UserBlockedUsers.BlockedUsers.Contains(post.Post.username))
                        {
                            Post newPost = new Post()
                            {
                                Id = post._id,
                                Status = post.Post.status,
                                DateCreated = "",
                                TimeCreated = new DateTime(),
                            };

                            //Check date for null or format errors from UTC
                            if (post.Post.date.Length >= 10)
                            {
                                newPost.DateCreated = ConvertDateFromUTCToLocal(post.Post.date);
                                newPost.TimeCreated = DateTime.Parse(post.Post.date);
                            }

                            newPost.GroupPost = post.Post.grouppost;

                            PublicProfile profile = new PublicProfile();
                            if (!String.IsNullOrEmpty(post.Post.username))
                            {
                                //For shared posts, the username and orignial username are different.  check and see which one is available.
                                if (!String.IsNullOrEmpty(post.Post.originalusername))
                                {
                                    profile.UserName = post.Post.originalusername;
                                }
                                else
                                {
                                    profile.UserName = post.Post.username;
                                }
                            }
                            else
                            {
                                profile.UserName = "Tordevo User";
                            }
                            //For posts with a profile picture or group image.
                            if (!String.IsNullOrEmpty(post.Post.profileimage))
                            {
                                //Remove default image, set it to an available picture in the resources
                                //as there is no default image on the server
                                if (post.Post.profileimage.Contains("/.jpeg"))
                                {
                                    profile.PictureLink = "profilepic.png";
                                }
                                else if (!String.IsNullOrEmpty(post.Post.shareprofileimage))
                                {
                                    profile.PictureLink = post.Post.shareprofileimage;
                                }
                                else
                                {
                                    profile.PictureLink = post.Post.profileimage;
                                }
                            }
                            else
                            {
                                //Default no image, set it to an available picture in the resources
                                //as there is no default image on the server
                                profile.PictureLink = "profilepic.png";
                            }

                            //get the like count for the post
                            newPost.NumberOfLikes = post.Post.likes.Count;

                            //Convert Server comments to IComment
                            List<IComment> commentList = new List<IComment>();
                            foreach (ServerPost.Comment_Srv comment in post.Post.comment)
                            {
                                if (comment.comment == null)
                                {
                                    comment.comment = "";
                                }
                                commentList.Add(new Comment()
                                {
                                    User = comment.username,
                                    Content = comment.comment,
                                    ProfileImage = comment.profileimage,
                                    ProfileId = comment.profileid
                                });
                            }
                            newPost.Comments = commentList;

                            newPost.NumberOfShares = post.Post.numberofshares;

                            //Create ISong from server
                            Song song = new Song();
                            if (post.Post.song != null)
                            {
                                song.CoverArtLink = post.Post.song.CoverArtLink;
                                song.PlayLink = post.Post.song.PlayLink;
                                song.PreviewLink = post.Post.song.PreviewLink;
                                song.Artist = post.Post.song.Artist;
                                song.Title = post.Post.song.Title;
                                song.Provider = post.Post.song.Provider;

                                if (song.Provider == 2)
                                {
                                    song.ProviderName = "Apple Music";
                                }
                                else
                                {
                                    song.ProviderName = "Spotify";
                                }

                                if (post.Post.song.ExplicitContent != null)
                                {
                                    song.ExplicitContent = post.Post.song.ExplicitContent;
                                }
                                else
                                {
                                    song.ExplicitContent = "false";
                                }
                            }
                            newPost.Song = song;

                            //Add final converted user profile
                            newPost.User = profile;

                            //For posts that are shared, the shared status requires the original post id AND the shared user name associated with it
                            //so it can be marked accordingly in the die, check the original usernamework
                            if (!String.IsNullOrEmpty(post.Post.originalusername))
                            {
                                newPost.SharedUserName = post.Post.username;
                            }
                            else
                            {
                                newPost.SharedUserName = post.Post.originalusername;
                            }

                            //Share profile image again
                            if (!String.IsNullOrEmpty(post.Post.shareprofileimage))
                            {
                                newPost.SharedProfileImage = post.Post.profileimage;
                            }
                            else
                            {
                                // In the general feed, a post with no shareprofileimage gets an
                                // empty SharedProfileImage.
                                newPost.SharedProfileImage = "";
                            }

                            //It's possible this is a share post, so get the original post id which is not part of IPost from the server, has to be added manually
                            newPost.OriginalPostId = post.Post.originalpostid;

                            //Add Post to the local feed
                            posts.Add(newPost);
                        }
                    }

                    //If scrolled to 0 index, that is a pull to refresh on the newsfeed.  Fully load the feed via the web API.
                    //If not index 0, then the newsfeed was scoll for more data, load up the new content.
                    if (GeneralfeedIndex == 0)
                    {
                        // Index 0 is a refresh and replaces Generalfeed; any other index appends
                        // the page to a copy.
                        Generalfeed = posts;
                    }
                    else
                    {
                        List<Post> tempPosts = new List<Post>();
                        foreach (Post temp in Generalfeed)
                        {
                            tempPosts.Add(temp);
                        }
                        tempPosts.AddRange(posts);
                        Generalfeed = tempPosts; ;
                    }

                    //Cycle through the newsfeed and make sure the user sharing a post is updated properly for already shared
                    //posts.
                    List<string> postIds = new List<string>();
                    //Get the post id of all posts in the feed shared by the current user
                    foreach (Post thisPost in Generalfeed)
                    {
                        // Same two-pass marking as the newsfeed: originals of posts this user
                        // shared get SharedByUser.
                        if (thisPost.SharedUserName == UserProfile.PublicProfileInfo.UserName)
                        {
                            postIds.Add(thisPost.OriginalPostId);
                        }
                    }
                    //Check if the current post id is in the existing post id list
                    foreach (string postId in postIds)
                    {
                        foreach (Post newfeedPost in Generalfeed)
                        {
                            if (newfeedPost.Id == postId)
                            {
                                newfeedPost.SharedByUser = true;
                                break;
                            }
                        }
                    }

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Post a shared song to a user's timeline
        /// </summary>
        /// <param name="newPost"></param>
        /// <returns></returns>
        public async Task<bool> SharePostAsync(IPost newPost, string groupID = null)
        {
            //Local variables
            bool result = false;

            //The end point requires the following post values:
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("groupid", groupID),
                new KeyValuePair<string, string>("name", newPost.User.UserName),
                new KeyValuePair<string, string>("date", (DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture))),
                new KeyValuePair<string, string>("time", DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("song[Title]", newPost.Song.Title),
                new KeyValuePair<string, string>("song[Artist]", newPost.Song.Artist),
                new KeyValuePair<string, string>("song[PlayLink]", newPost.Song.PlayLink),
                new KeyValuePair<string, string>("song[PreviewLink]", newPost.Song.PreviewLink),
                new KeyValuePair<string, string>("song[CoverArtLink]", newPost.Song.CoverArtLink),
                new KeyValuePair<string, string>("explicitcontent", newPost.Song.ExplicitContent.ToString()),
                new KeyValuePair<string, string>("status", newPost.Status),
                new KeyValuePair<string, string>("pic", newPost.SharedProfileImage),
                new KeyValuePair<string, string>("originalpostid", newPost.OriginalPostId),
                new KeyValuePair<string, string>("originalusername", newPost.SharedUserName),
            });

            // The share carries the original post id, the shared user name and the picture taken
            // from newPost. Afterwards only the user's own posts are refreshed, using the current
            // ProfilePostsIndex.
            try
            {
                //Process the results
                HttpResponseMessage sharePostResult = await Client.PostAsync(TordevoAPIStrings.SharePostEndPoint, content);
                string resultContent = await sharePostResult.Content.ReadAsStringAsync();
                if (sharePostResult.IsSuccessStatusCode)
                {
                    //Success;
                    result = true;

                    //Update local posts
                    await GetPostAsync(UserProfile.PublicProfileInfo.UserName, UserProfile.AllowExplicitContent);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Use this to update an EULA
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="EULAStatus"></param>
        /// <returns></returns>
        public async Task<bool> UpdateEULAAsync(string UserName, string EULAStatus)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("AcceptedEULA", EULAStatus),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage UpdateEULAResult = await Client.PostAsync(TordevoAPIStrings.UpdateEULAEndPoint, content);
                string resultContent = await UpdateEULAResult.Content.ReadAsStringAsync();

                if (UpdateEULAResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Use this to update the privacy policy
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="PrivacyStatus"></param>
        /// <returns></returns>
        public async Task<bool> UpdatePrivacyAsync(string UserName, string PrivacyStatus)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("AcceptedPrivacy", PrivacyStatus),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage UpdatePrivacyResult = await Client.PostAsync(TordevoAPIStrings.UpdatePrivacyEndPoint, content);
                string resultContent = await UpdatePrivacyResult.Content.ReadAsStringAsync();

                if (UpdatePrivacyResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get the ad status from the API
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetAdsAsync()
        {
            //Return flag
            bool result = false;
            // The content holds a single pair and is sent unchanged on every attempt.
            bool connected = false;
            int retry = 10;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("", ""),
            });


            // At most ten attempts, with no pause between them. If every attempt hits the
            // ten-second timeout, the call takes about 10 × 10 s = 100 s before it returns false.
            while (!connected && retry > 0)
            {
                try
                {
                    //Send the post request to the server
                    HttpResponseMessage GetAdsResult = await Client.PostAsync(TordevoAPIStrings.GetAdsEndPoint, content);
                    string resultContent = await GetAdsResult.Content.ReadAsStringAsync();

                    if (GetAdsResult.IsSuccessStatusCode)
                    {
                        ServerAds tempAds = new ServerAds();
                        Ads localAdStatus = tempAds.DeSerializeServerAds(resultContent);
                        // AdsAreEnabled changes only on a successful reply. After ten failed
                        // attempts it keeps whatever value it had.
                        AdsAreEnabled = localAdStatus.AdsEnabled;
                        connected = true;
                        result = true;
                    }
                    else
                    {
                        retry--;
                    }
                }
                catch
                {
                    retry--;
                }
            }

            return result;
        }

        /// <summary>
        /// Called to update the device with the Amazon ARN endpoint.
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public async Task<bool> UpdateArnEndPointAsync(string UserName)
        {
            //Return flag
            bool result = false;

            // This sends the ARN held in PushNotificationARN at the moment of the call.
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("endpoint", PushNotificationARN)
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage UpdateArnEndPointResult = await Client.PostAsync(TordevoAPIStrings.UpdateArnEndPoint, content);
                string resultContent = await UpdateArnEndPointResult.Content.ReadAsStringAsync();

                if (UpdateArnEndPointResult.IsSuccessStatusCode)
                {
                    result = true;
                    // The update-needed preference is cleared only on success. A failed attempt
                    // leaves it as it was.
                    Preferences.Set("ARNUpdateIsNeeded_Key", false);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Update if the user is over 13 or not
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Over13Status"></param>
        /// <returns></returns>
        public async Task<bool> UpdateOver13Async(string UserName, string Over13Status)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("Over13", Over13Status),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage UpdateOver13Result = await Client.PostAsync(TordevoAPIStrings.UpdateOver13EndPoint, content);
                string resultContent = await UpdateOver13Result.Content.ReadAsStringAsync();

                if (UpdateOver13Result.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Update the ad status
        /// </summary>
        /// <param name="AdsStatus"></param>
        /// <returns></returns>
        public async Task<bool> UpdateAdsAsync(string AdsStatus)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("AdsEnabled", AdsStatus),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage UpdateAdsResult = await Client.PostAsync(TordevoAPIStrings.UpdateAdsEndPoint, content);
                string resultContent = await UpdateAdsResult.Content.ReadAsStringAsync();

                if (UpdateAdsResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Update a given user's followers count
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public async Task<bool> UpdateFollowersCountAsync(string UserName)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage UpdateFollowersCountResult = await Client.PostAsync(TordevoAPIStrings.UpdateFollowersCountEndPoint, content);
                string resultContent = await UpdateFollowersCountResult.Content.ReadAsStringAsync();

                if (UpdateFollowersCountResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Hide a given post for the server from the user's feed
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="IPost"></param>
        /// <returns></returns>
        public async Task<bool> HidePostAsync(string UserName, string PostID)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("postid", PostID),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage HidePostResult = await Client.PostAsync(TordevoAPIStrings.HidePostEndPoint, content);
                string resultContent = await HidePostResult.Content.ReadAsStringAsync();

                // The id is not added to UserHiddenPosts locally. The feed filters pick it up
                // after GetHiddenPostAsync runs again.
                if (HidePostResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns all hidden posts for the given user
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public async Task<bool> GetHiddenPostAsync(string UserName)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage GetHiddenPostResult = await Client.PostAsync(TordevoAPIStrings.GetHiddenPostEndPoint, content);
                string resultContent = await GetHiddenPostResult.Content.ReadAsStringAsync();

                if (GetHiddenPostResult.IsSuccessStatusCode)
                {
                    ServerHidden tempManager = new ServerHidden();
                    HiddenPost returnList = tempManager.DeSerializeServerHidden(resultContent);
                    // The deserialized object replaces UserHiddenPosts as is. Every feed filter
                    // reads PostIds from it.
                    UserHiddenPosts = returnList;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Block a given user from the logged in user
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="BlockUser"></param>
        /// <returns></returns>
        public async Task<bool> BlockUserAsync(string UserName, string BlockUser)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("blockuser", BlockUser),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage BlockUserResult = await Client.PostAsync(TordevoAPIStrings.BlockUserEndPoint, content);
                string resultContent = await BlockUserResult.Content.ReadAsStringAsync();

                // The local UserBlockedUsers is not updated. The feed filters see the block after
                // GetBlockedUserAsync runs again.
                if (BlockUserResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get the blocked users for the given user
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public async Task<bool> GetBlockedUserAsync(string UserName)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage GetBlockedUserResult = await Client.PostAsync(TordevoAPIStrings.GetBlockedUsersEndPoint, content);
                string resultContent = await GetBlockedUserResult.Content.ReadAsStringAsync();

                if (GetBlockedUserResult.IsSuccessStatusCode)
                {
                    ServerBlocked tempManager = new ServerBlocked();
                    BlockedUser returnList = tempManager.DeSerializeServerBlockUsers(resultContent);
                    if (returnList != null && returnList.BlockedUsers != null)
                    {
                        //Hack to prevent duplicates in the block list
                        BlockedUser fixedList = new BlockedUser();
                        // The first occurrence of each name is kept, in server order: [a, b, a]
                        // becomes [a, b]. Names compare case-sensitively, and a null reply leaves
                        // the previous list in place.
                        foreach (string blockUser in returnList.BlockedUsers)
                        {
                            if (!fixedList.BlockedUsers.Contains(blockUser))
                            {
                                fixedList.BlockedUsers.Add(blockUser);
                            }
                        }

                        //Set the true values in the API
                        UserBlockedUsers = fixedList;
                    }
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Remove a blocked user
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="BlockUser"></param>
        /// <returns></returns>
        public async Task<bool> RemoveBlockUserAsync(string UserName, string BlockUser)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("blockuser", BlockUser),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage RemoveBlockUserResult = await Client.PostAsync(TordevoAPIStrings.RemoveBlockUserEndPoint, content);
                string resultContent = await RemoveBlockUserResult.Content.ReadAsStringAsync();

                // The name stays in UserBlockedUsers until the list is fetched again.
                if (RemoveBlockUserResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Update the explicit content flag on the server
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="ExplicitSetting"></param>
        /// <returns></returns>
        public async Task<bool> UpdateExplicitSettingAsync(string UserName, bool ExplicitSetting)
        {
            //Return flag
            bool result = false;

            // The setting is sent as lower-case "true" or "false".
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("explicitenabled", ExplicitSetting.ToString().ToLower()),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage UpdateExplicitSettingResult = await Client.PostAsync(TordevoAPIStrings.UpdateExplicitSettingEndPoint, content);
                string resultContent = await UpdateExplicitSettingResult.Content.ReadAsStringAsync();

                if (UpdateExplicitSettingResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Flag a post with a given reason for the post
        /// </summary>
        /// <param name="FlaggedPost"></param>
        /// <param name="UserName"></param>
        /// <param name="FlagReason"></param>
        /// <returns></returns>
        public async Task<bool> FlagPostAsync(IPost FlaggedPost, string UserName, string FlagReason)
        {
            //Return flag
            bool result = false;

            // FlaggedPost.User must not be null. The flag date is today's local date in invariant
            // format.
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("postid", FlaggedPost.Id),
                new KeyValuePair<string, string>("flagreason", FlagReason),
                new KeyValuePair<string, string>("postuser", FlaggedPost.User.UserName),
                new KeyValuePair<string, string>("date", DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage FlagPostResult = await Client.PostAsync(TordevoAPIStrings.FlagPostEndPoint, content);
                string resultContent = await FlagPostResult.Content.ReadAsStringAsync();

                if (FlagPostResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Check user's follow
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="FollowUserName"></param>
        /// <returns></returns>
        public async Task<bool> CheckUserFollowAsync(string UserName, string FollowUserName)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("followusername", FollowUserName),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage CheckUserFollowResult = await Client.PostAsync(TordevoAPIStrings.CheckUserFollowEndPoint, content);
                string resultContent = await CheckUserFollowResult.Content.ReadAsStringAsync();

                if (CheckUserFollowResult.IsSuccessStatusCode)
                {
                    // Any body containing lower-case "true" counts as followed, and any other
                    // successful reply sets false. A failed request leaves IsUserFollowed
                    // unchanged.
                    if(resultContent.Contains("true"))
                    {
                        IsUserFollowed = true;
                    }
                    else
                    {
                        IsUserFollowed = false;
                    }
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get top followers
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetTopFollowersAsync()
        {
            //Return flag
            bool result = false;

            // The endpoint is called with an empty user name. TopFollowers is replaced only on
            // success.
            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", ""),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage GetTopFollowersResult = await Client.PostAsync(TordevoAPIStrings.GetTopFollowersEndPoint, content);
                string resultContent = await GetTopFollowersResult.Content.ReadAsStringAsync();

                if (GetTopFollowersResult.IsSuccessStatusCode)
                {
                    //Posts returned, convert from server
                    List<ServerProfile> tempProfileList = JsonConvert.DeserializeObject<List<ServerProfile>>(resultContent);
                    List<PublicProfile> profiles = new List<PublicProfile>();

                    //Cycle through the Post list and convert server data
                    foreach (ServerProfile profile in tempProfileList)
                    {
                        // Entries without a user object are skipped. Picture links are taken as
                        // sent, without the default-image substitution used in the feeds.
                        if(profile.user != null)
                        {
                            PublicProfile returnProfile = new PublicProfile()
                            {
                                UserName = profile.user.username,
                                PictureLink = profile.user.profile_pic,
                                Followers = profile.user.Followers,
                            };
                            profiles.Add(returnProfile);
                        }
                    }


                    //Add Post to the local feed
                    TopFollowers = profiles;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Gheck for album genre
        /// </summary>
        /// <param name="AlbumID"></param>
        /// <returns></returns>
        public async Task<bool> SearchAlbumAsync(string AlbumID)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("albumid", AlbumID),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage SearchAlbumResult = await Client.PostAsync(TordevoAPIStrings.SearchAlbumEndPoint, content);
                string resultContent = await SearchAlbumResult.Content.ReadAsStringAsync();

                if (SearchAlbumResult.IsSuccessStatusCode)
                {
                    // The genre list is parsed only when the body contains "true". Otherwise
                    // TempGenreData keeps its old value, yet the call still reports success.
                    if(resultContent.Contains("true"))
                    {
                        List<string> resultGenres = JsonConvert.DeserializeObject<List<string>>(resultContent);
                        TempGenreData = resultGenres;
                    }

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Add a new subscribed user
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="SubscribedUser"></param>
        /// <returns></returns>
        public async Task<bool> AddNewSubscribedUser(string UserName, PublicProfile SubscribedUser)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("subscribedname", SubscribedUser.UserName),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage AddNewSubscribedResult = await Client.PostAsync(TordevoAPIStrings.AddNewSubscribedEndPoint, content);
                // The body is not read. A success status alone sets IsUserSubscribed to true.
                if (AddNewSubscribedResult.IsSuccessStatusCode)
                {
                    IsUserSubscribed = true;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Check if subscribed
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="OtherUserName"></param>
        /// <returns></returns>
        public async Task<bool> CheckIfSubscribed(string UserName, string OtherUserName)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("checkuser", OtherUserName)
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage CheckSubscribedResult = await Client.PostAsync(TordevoAPIStrings.CheckSubscribedEndPoint, content);
                string resultContent = await CheckSubscribedResult.Content.ReadAsStringAsync();
                if (CheckSubscribedResult.IsSuccessStatusCode)
                {
                    // The body is lower-cased first, so "True" and "TRUE" also count as
                    // subscribed.
                    if (resultContent.ToLower().Contains("true"))
                    {
                        IsUserSubscribed = true;
                    }
                    else
                    {
                        IsUserSubscribed = false;
                    }
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Change the user profile ot no longer subscribed
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="OtherUserName"></param>
        /// <returns></returns>
        public async Task<bool> RemoveSubscribedUser(string UserName, string SubscribedUserName)
        {
            //Return flag
            bool result = false;

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", UserName),
                new KeyValuePair<string, string>("removeuser", SubscribedUserName),
            });

            try
            {
                //Send the post request to the server
                HttpResponseMessage AddNewSubscribedResult = await Client.PostAsync(TordevoAPIStrings.RemoveSubscribedEndPoint, content);
                // A success status alone sets IsUserSubscribed to false.
                if (AddNewSubscribedResult.IsSuccessStatusCode)
                {
                    IsUserSubscribed = false;
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// PropertyChanged event handler used for posting events to other classes that implement INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// NotifyPropertyChanged is called when ever a publically INotifyPropertyChanged enabled property is set on an instance
        /// of this class.
        /// <param name="propertyName">The name of the property setting triggered to post event</param>
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            // The null-conditional reads the event once, so a handler removed between the check
            // and the call cannot cause a null reference.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
