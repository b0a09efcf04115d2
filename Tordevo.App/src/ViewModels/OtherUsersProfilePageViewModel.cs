/*
 * Runs the profile page for another user, named by the service's OtherUserName. The constructor
 * starts one profile fetch and does no other loading itself: the service's OtherUserProfile change
 * fills the header and starts LoadLists, which fetches posts, their likes, playlists, and the
 * follow and subscribe states in turn. Each of those fetches ends in its own service property
 * change, which rebuilds the matching list or the follow image. Commands only call the service and
 * then wait for those changes, except ShowFollowers, which navigates after its loads. Two busy
 * flags keep the follow command and the menu from running twice at once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.Data;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    /// <summary>
    /// Another user's profile, the one named by the service's OtherUserName: picture, names, bio,
    /// counts, posts and playlists, with follow and unfollow and a safety menu. Every load of the
    /// other profile (also from a page opened over this one) reloads the rest.
    /// </summary>
    public class OtherUsersProfilePageViewModel : BindableBase
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// Set while a follow or unfollow call and the profile reload after it are in flight; a
        /// second tap during that time returns at once.
        /// </summary>
        bool _followActive;
        /// <summary>
        /// Set while the menu and its chosen action run, so a second tap cannot open another action
        /// sheet on top.
        /// </summary>
        bool _menuActive;

        #region Properties

        /// <summary>
        /// The three button-look properties are set once, from the platform, by
        /// SetupForRuntimePlatform.
        /// </summary>
        Color _runtimeButtonBorderColor;
        public Color RuntimeButtonBorderColor
        {
            get => _runtimeButtonBorderColor;
            set => SetProperty(ref _runtimeButtonBorderColor, value);
        }

        double _runtimeButtonBorderWidth;
        public double RuntimeButtonBorderWidth
        {
            get => _runtimeButtonBorderWidth;
            set => SetProperty(ref _runtimeButtonBorderWidth, value);
        }

        double _runtimeButtonOpacity;
        public double RuntimeButtonOpacity
        {
            get => _runtimeButtonOpacity;
            set => SetProperty(ref _runtimeButtonOpacity, value);
        }

        string _profileFullName;
        public string ProfileFullName
        {
            get => _profileFullName;
            set => SetProperty(ref _profileFullName, value);
        }

        string _profileBio;
        public string ProfileBio
        {
            get => _profileBio;
            set => SetProperty(ref _profileBio, value);
        }

        string _profileImage;
        public string ProfileImage
        {
            get => _profileImage;
            set => SetProperty(ref _profileImage, value);
        }

        string _profileName;
        public string ProfileName
        {
            get => _profileName;
            set => SetProperty(ref _profileName, value);
        }

        /// <summary>
        /// Follower and following counts are kept as the strings the profile carries, not as
        /// numbers.
        /// </summary>
        string _profileFollowers;
        public string ProfileFollowers
        {
            get => _profileFollowers;
            set => SetProperty(ref _profileFollowers, value);
        }

        string _profileFollowing;
        public string ProfileFollowing
        {
            get => _profileFollowing;
            set => SetProperty(ref _profileFollowing, value);
        }

        /// <summary>
        /// Holds an image file name, switched between two names by ShowFollowState.
        /// </summary>
        string _followOrFollowingImage;
        public string FollowOrFollowingImage
        {
            get => _followOrFollowingImage;
            set => SetProperty(ref _followOrFollowingImage, value);
        }

        /// <summary>
        /// SelectPosts and SelectPlayLists always set this flag and PlayListVisibility to opposite
        /// values, so exactly one list shows.
        /// </summary>
        bool _postListVisibility;
        public bool PostListVisibility
        {
            get => _postListVisibility;
            set => SetProperty(ref _postListVisibility, value);
        }

        bool _playListVisibility;
        public bool PlayListVisibility
        {
            get => _playListVisibility;
            set => SetProperty(ref _playListVisibility, value);
        }

        ObservableCollection<PostItemViewModel> _postViewModelList;
        public ObservableCollection<PostItemViewModel> PostViewModelList
        {
            get => _postViewModelList;
            set => SetProperty(ref _postViewModelList, value);
        }

        PostItemViewModel _selectedPostViewModel;
        public PostItemViewModel SelectedPostViewModel
        {
            get => _selectedPostViewModel;
            set => SetProperty(ref _selectedPostViewModel, value);
        }

        bool _postIsRefreshing;
        public bool PostIsRefreshing
        {
            get => _postIsRefreshing;
            set => SetProperty(ref _postIsRefreshing, value);
        }

        ObservableCollection<OtherUsersPlayListItemViewModel> _otherUserPlayListItemViewModelList;
        public ObservableCollection<OtherUsersPlayListItemViewModel> OtherUserPlayListItemViewModelList
        {
            get => _otherUserPlayListItemViewModelList;
            set => SetProperty(ref _otherUserPlayListItemViewModelList, value);
        }

        OtherUsersPlayListItemViewModel _selectedPlayListItemViewModel;
        public OtherUsersPlayListItemViewModel SelectedPlayListItemViewModel
        {
            get => _selectedPlayListItemViewModel;
            set => SetProperty(ref _selectedPlayListItemViewModel, value);
        }

        bool _playListIsRefreshing;
        public bool PlayListIsRefreshing
        {
            get => _playListIsRefreshing;
            set => SetProperty(ref _playListIsRefreshing, value);
        }

        #endregion

        public OtherUsersProfilePageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // Runs before anything else so the button look is set before the page binds.
            SetupForRuntimePlatform();

            _apiService = apiService;
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);
            ShowMenuCommand = new DelegateCommand(ShowMenu);
            ShowFollowersCommand = new DelegateCommand(ShowFollowers);
            // Its can-execute check reads OtherUserProfile, which is still unset here;
            // UpdateProfile raises the re-check once the profile arrives.
            FollowUnfollowCommand = new DelegateCommand(FollowUnfollow, CanFollowUnfollow);
            SelectPostsCommand = new DelegateCommand(SelectPosts);
            SelectPlayListsCommand = new DelegateCommand(SelectPlayLists);
            RefreshPostCommand = new DelegateCommand(RefreshPost);
            LoadMorePostCommand = new DelegateCommand(LoadMorePost);
            RefreshPlayListsCommand = new DelegateCommand(RefreshPlayLists);

            // The posts are shown first.
            SelectPosts();
            // Empty collections give the bindings a list before any data arrives.
            PostViewModelList = new ObservableCollection<PostItemViewModel>();
            OtherUserPlayListItemViewModelList = new ObservableCollection<OtherUsersPlayListItemViewModel>();
            // Shows the follow state the service holds from earlier, until CheckUserFollowAsync in
            // LoadLists raises a fresh IsUserFollowed change.
            ShowFollowState();

            // Starts the chain: the profile fetch, then UpdateProfile and LoadLists through the
            // PropertyChanged handler.
            LoadProfile();
        }

        /// <summary>
        /// The signed-in user's name, read again at each use rather than stored.
        /// </summary>
        string UserName => _apiService.UserProfile.PublicProfileInfo.UserName;

        /// <summary>
        /// The header fills from the service's OtherUserProfile.
        /// </summary>
        async void LoadProfile()
        {
            await _apiService.GetOtherUserProfileAsync(_apiService.OtherUserName);
        }

        #region Lists

        /// <summary>
        /// The service is shared, so a change raised by a fetch from another page also lands here
        /// and refreshes this page.
        /// </summary>
        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITordevoAPIService.OtherUserProfile))
            {
                // The header is filled first, then the lists are loaded; every OtherUserProfile
                // change, including the reload after follow or unfollow, repeats both.
                UpdateProfile();
                LoadLists();
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.OtherUserPosts))
            {
                BuildPostList();
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.OtherUserPlayLists))
            {
                BuildPlayListList();
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.IsUserFollowed))
            {
                ShowFollowState();
            }
        }

        void UpdateProfile()
        {
            IProfile profile = _apiService.OtherUserProfile;
            // Joins the names and trims the ends; for example, first name "Ann" with an empty last
            // name gives "Ann " and then "Ann", and two empty names give "".
            ProfileFullName = $"{profile.FirstName} {profile.LastName}".Trim();
            ProfileBio = profile.Bio;
            ProfileImage = profile.PublicProfileInfo.PictureLink;
            ProfileName = profile.PublicProfileInfo.UserName;
            ProfileFollowers = profile.PublicProfileInfo.Followers;
            ProfileFollowing = profile.PublicProfileInfo.Following;
            // The profile is now set, so the follow command's enabled state is checked again.
            FollowUnfollowCommand.RaiseCanExecuteChanged();
        }

        async void LoadLists()
        {
            // The name is read once at the start, so every step below asks about the same user
            // across the awaits.
            string name = _apiService.OtherUserName;
            // Post paging restarts at 0 and the end flag is cleared, as in RefreshPost.
            _apiService.OtherUsersPostsIndex = 0;
            _apiService.ReachedOtherUsersPostsEnd = false;
            // The steps run one after another; each fetch ends in its own property change, so
            // posts, playlists and follow image update separately as they arrive.
            await _apiService.GetOtherUserPostAsync(name, _apiService.UserProfile.AllowExplicitContent);
            await CheckPostLikes();
            await _apiService.GetOtherUserPlaylistAsync(name);
            await _apiService.CheckUserFollowAsync(UserName, name);
            // Its result feeds the subscribe or unsubscribe label that ShowMenu shows.
            await _apiService.CheckIfSubscribed(UserName, name);
        }

        void BuildPostList()
        {
            ObservableCollection<PostItemViewModel> items = new ObservableCollection<PostItemViewModel>();
            // A null post list is treated as empty.
            foreach (Post post in _apiService.OtherUserPosts ?? new List<Post>())
            {
                items.Add(new PostItemViewModel(post)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                });
            }
            PostViewModelList = items;
        }

        /// <summary>
        /// The other user's posts are checked one by one: the feed-name check covers only the feeds.
        /// </summary>
        async Task CheckPostLikes()
        {
            // The loop runs over a copy, so a change to the service's post list during the awaits
            // does not affect the enumeration.
            foreach (Post post in new List<Post>(_apiService.OtherUserPosts ?? new List<Post>()))
            {
                // Likes are checked post by post, in list order, for the signed-in user.
                await _apiService.CheckLikesAsync(UserName, post);
            }
        }

        void BuildPlayListList()
        {
            ObservableCollection<OtherUsersPlayListItemViewModel> items = new ObservableCollection<OtherUsersPlayListItemViewModel>();
            foreach (PlayList playList in _apiService.OtherUserPlayLists ?? new List<PlayList>())
            {
                items.Add(new OtherUsersPlayListItemViewModel(playList)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                });
            }
            OtherUserPlayListItemViewModelList = items;
        }

        void ShowFollowState()
        {
            FollowOrFollowingImage = _apiService.IsUserFollowed ? "following.png" : "follow.png";
        }

        #endregion

        void SetupForRuntimePlatform()
        {
            // Three cases: iOS and Android each get their own look, and any other platform gets a
            // visible red border.
            switch (Device.RuntimePlatform)
            {
                case "iOS":
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    break;
                case "Android":
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    break;
                default:
                    RuntimeButtonBorderColor = Color.Red;
                    RuntimeButtonBorderWidth = 1.0;
                    RuntimeButtonOpacity = 0.1;
                    break;
            }
        }

        #region Commands

        public DelegateCommand NavigateBackCommand { get; set; }
        async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand ShowFollowersCommand { get; set; }
        /// <summary>
        /// The other user's followers page lists what the service holds, so both lists are loaded
        /// from their first page before it opens.
        /// </summary>
        async void ShowFollowers()
        {
            string name = _apiService.OtherUserName;
            // Both indexes and both end flags are reset, so each list starts from its first page.
            _apiService.FollowersIndex = 0;
            _apiService.FollowingIndex = 0;
            _apiService.ReachedFollowersEnd = false;
            _apiService.ReachedFollowingEnd = false;
            // Both loads are awaited before navigating, so the followers page opens with the
            // service's lists already filled.
            await _apiService.GetUsersFollowMeAsync(name, true);
            await _apiService.GetUsersIFollowAsync(name, true);
            await _navigationService.NavigateAsync("OtherFollowersPage");
        }

        public DelegateCommand FollowUnfollowCommand { get; set; }
        /// <summary>
        /// Follows or unfollows, then loads the other profile again for its counts.
        /// </summary>
        async void FollowUnfollow()
        {
            if (_followActive)
                return;
            _followActive = true;
            string name = _apiService.OtherUserName;
            // Read before the awaits; the reload at the end replaces OtherUserProfile.
            PublicProfile other = _apiService.OtherUserProfile.PublicProfileInfo;
            // A followed user is unfollowed and an unfollowed user is followed.
            if (_apiService.IsUserFollowed)
            {
                await _apiService.UnfollowUserAsync(UserName, other);
            }
            else
            {
                await _apiService.FollowUserAsync(UserName, other);
            }
            // The reload raises an OtherUserProfile change, which refreshes the counts and runs
            // LoadLists again, which re-checks the follow state.
            await _apiService.GetOtherUserProfileAsync(name);
            // The flag clears only after the reload, so a tap during any step is ignored.
            _followActive = false;
        }

        bool CanFollowUnfollow()
        {
            // False until the profile has loaded, and false when the profile shown is the
            // signed-in user's own, by username comparison.
            return _apiService.OtherUserProfile != null && _apiService.OtherUserProfile.PublicProfileInfo.UserName != UserName;
        }

        public DelegateCommand ShowMenuCommand { get; set; }
        /// <summary>
        /// The safety menu: subscribe or unsubscribe, block or unblock. Blocking reloads the feed,
        /// which leaves the blocked user's posts out, and goes back.
        /// </summary>
        async void ShowMenu()
        {
            if (_menuActive)
                return;
            _menuActive = true;
            string name = _apiService.OtherUserName;
            // The user counts as blocked when the name is in the service's blocked list.
            bool blocked = _apiService.UserBlockedUsers.BlockedUsers.Contains(name);
            string subscribe = _apiService.IsUserSubscribed ? "Unsubscribe" : "Subscribe";
            string block = blocked ? "Unblock this User" : "Block this User";
            // The chosen button text is compared below, so the label strings and the branch
            // strings must stay identical; a cancel or any other result matches no branch and only
            // clears the flag.
            string action = await _pageDialogService.DisplayActionSheetAsync("Select User Option", "Cancel", null, subscribe, block);
            if (action == "Subscribe")
            {
                await _apiService.AddNewSubscribedUser(UserName, _apiService.OtherUserProfile.PublicProfileInfo);
            }
            else if (action == "Unsubscribe")
            {
                await _apiService.RemoveSubscribedUser(UserName, name);
            }
            else if (action == "Unblock this User")
            {
                // The blocked list is fetched again only when the removal reports success.
                if (await _apiService.RemoveBlockUserAsync(UserName, name))
                {
                    await _apiService.GetBlockedUserAsync(UserName);
                }
            }
            else if (action == "Block this User" && await _pageDialogService.DisplayAlertAsync("Block User", "Block this user?", "Yes", "No"))
            {
                if (await _apiService.BlockUserAsync(UserName, name))
                {
                    // On success the blocked list, the general feed and its likes are reloaded
                    // before going back.
                    await _apiService.GetBlockedUserAsync(UserName);
                    // Feed paging restarts at 0 with the end flag cleared, so the feed is fetched
                    // again from its first page.
                    _apiService.GeneralfeedIndex = 0;
                    _apiService.ReachedGeneralfeedEnd = false;
                    await _apiService.GetGeneralFeedAsync(UserName, _apiService.UserProfile.AllowExplicitContent);
                    await _apiService.CheckLikesAsync(UserName, "Home");
                    await _navigationService.GoBackAsync();
                }
            }
            // Cleared on every path after the chosen action, so the menu can be opened again.
            _menuActive = false;
        }

        public DelegateCommand SelectPostsCommand { get; set; }
        void SelectPosts()
        {
            PlayListVisibility = false;
            PostListVisibility = true;
        }

        public DelegateCommand SelectPlayListsCommand { get; set; }
        void SelectPlayLists()
        {
            PostListVisibility = false;
            PlayListVisibility = true;
        }

        public DelegateCommand RefreshPostCommand { get; set; }
        async void RefreshPost()
        {
            // The spinner stays on until the posts and all their likes have been checked.
            PostIsRefreshing = true;
            _apiService.OtherUsersPostsIndex = 0;
            _apiService.ReachedOtherUsersPostsEnd = false;
            await _apiService.GetOtherUserPostAsync(_apiService.OtherUserName, _apiService.UserProfile.AllowExplicitContent);
            await CheckPostLikes();
            PostIsRefreshing = false;
        }

        public DelegateCommand LoadMorePostCommand { get; set; }
        async void LoadMorePost()
        {
            if (!_apiService.ReachedOtherUsersPostsEnd)
            {
                // As with notifications, the index grows by one increment per call, and nothing
                // happens once the end flag is set.
                _apiService.OtherUsersPostsIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetOtherUserPostAsync(_apiService.OtherUserName, _apiService.UserProfile.AllowExplicitContent);
                // Likes are checked again for every post the service holds, not just the newly
                // loaded ones.
                await CheckPostLikes();
            }
        }

        public DelegateCommand RefreshPlayListsCommand { get; set; }
        async void RefreshPlayLists()
        {
            PlayListIsRefreshing = true;
            // Playlists have no paging here, so a refresh fetches them all again and the handler
            // rebuilds the list.
            await _apiService.GetOtherUserPlaylistAsync(_apiService.OtherUserName);
            PlayListIsRefreshing = false;
        }

        #endregion
    }
}
