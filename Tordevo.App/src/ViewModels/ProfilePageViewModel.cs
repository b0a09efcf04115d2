/*
 * Shows the signed-in user's profile and three lists built from data held by the API service. The
 * constructor subscribes to the service's PropertyChanged. From then on, any change to
 * UserProfile, UserPosts, UserPlayLists or UserGroups rebuilds the matching bound values. The
 * refresh, load-more and add commands only ask the service to load or create data, and the results
 * come back through that handler rather than through return values. Three visibility flags pick
 * the shown list, and each Select command leaves exactly one of them true. Posts are paged through
 * the service's ProfilePostsIndex and ReachedProfilePostsEnd. The add commands are enabled only
 * while their name text is not blank.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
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
    /// The user's own profile: picture, name, bio and follow counts, and one of the lists of the
    /// user's posts, playlists or groups. Each list is rebuilt when the service raises a change
    /// for it.
    /// </summary>
    public class ProfilePageViewModel : BindableBase
    {
        /// <summary>
        /// The same three services are handed to every item view model built here, so tapping an
        /// item works with the same service state as this page.
        /// </summary>
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;

        #region Properties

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
        /// Set only by the three Select methods, which turn the other two flags off before turning
        /// this one on.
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

        bool _groupListVisibility;
        public bool GroupListVisibility
        {
            get => _groupListVisibility;
            set => SetProperty(ref _groupListVisibility, value);
        }

        /// <summary>
        /// Replaced as a whole by BuildPostList rather than changed item by item.
        /// </summary>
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

        /// <summary>
        /// Bound to the post list's refreshing indicator; RefreshPost sets it only for the length
        /// of its load.
        /// </summary>
        bool _postIsRefreshing;
        public bool PostIsRefreshing
        {
            get => _postIsRefreshing;
            set => SetProperty(ref _postIsRefreshing, value);
        }

        ObservableCollection<PlayListItemViewModel> _userPlayListItemViewModelList;
        public ObservableCollection<PlayListItemViewModel> UserPlayListItemViewModelList
        {
            get => _userPlayListItemViewModelList;
            set => SetProperty(ref _userPlayListItemViewModelList, value);
        }

        PlayListItemViewModel _selectedPlayListItemViewModel;
        public PlayListItemViewModel SelectedPlayListItemViewModel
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

        /// <summary>
        /// Cleared by AddPlayList before its request is sent.
        /// </summary>
        string _playListName;
        public string PlayListName
        {
            get => _playListName;
            set
            {
                // SetProperty returns true only when the value actually changed, so
                // CanExecuteChanged is raised only then. This keeps the Add button in step with
                // the text.
                if (SetProperty(ref _playListName, value))
                {
                    // This setter must not run before the constructor has created
                    // AddPlayListCommand.
                    AddPlayListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        ObservableCollection<GroupItemViewModel> _groupsItemViewModel;
        public ObservableCollection<GroupItemViewModel> GroupsItemViewModel
        {
            get => _groupsItemViewModel;
            set => SetProperty(ref _groupsItemViewModel, value);
        }

        GroupItemViewModel _selectedGroupItemViewModel;
        public GroupItemViewModel SelectedGroupItemViewModel
        {
            get => _selectedGroupItemViewModel;
            set => SetProperty(ref _selectedGroupItemViewModel, value);
        }

        bool _groupIsRefreshing;
        public bool GroupIsRefreshing
        {
            get => _groupIsRefreshing;
            set => SetProperty(ref _groupIsRefreshing, value);
        }

        string _groupName;
        public string GroupName
        {
            get => _groupName;
            set
            {
                if (SetProperty(ref _groupName, value))
                {
                    // This setter must not run before the constructor has created AddGroupCommand.
                    AddGroupCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion

        public ProfilePageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // This only sets bindable properties, so it does not need the services assigned below.
            SetupForRuntimePlatform();

            _apiService = apiService;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            // The profile and its lists may still be loading when the tabs are made, so they
            // arrive through this handler.
            _apiService.PropertyChanged += _apiService_PropertyChanged;

            // The commands are created before anything sets PlayListName or GroupName, since those
            // setters call into the add commands.
            ShowProfileMenuCommand = new DelegateCommand(ShowProfileMenu);
            ShowFollowersCommand = new DelegateCommand(ShowFollowers);
            SelectPostsCommand = new DelegateCommand(SelectPosts);
            SelectPlayListsCommand = new DelegateCommand(SelectPlayLists);
            SelectGroupsCommand = new DelegateCommand(SelectGroups);
            RefreshPostCommand = new DelegateCommand(RefreshPost);
            LoadMorePostCommand = new DelegateCommand(LoadMorePost);
            RefreshPlayListsCommand = new DelegateCommand(RefreshPlayLists);
            // The second delegate is checked whenever RaiseCanExecuteChanged is called from the
            // PlayListName setter.
            AddPlayListCommand = new DelegateCommand(AddPlayList, CanAddPlayList);
            RefreshGroupsCommand = new DelegateCommand(RefreshGroups);
            AddGroupCommand = new DelegateCommand(AddGroup, CanAddGroup);

            // The posts are shown first.
            SelectPosts();

            // UpdateProfile reads UserProfile.PublicProfileInfo directly, so the service must
            // already hold a profile here. The list builders only need the lists or null.
            UpdateProfile();
            BuildPostList();
            BuildPlayListList();
            BuildGroupList();
        }

        #region Lists

        /// <summary>
        /// This is read afresh on each use, so commands run after a profile reload use the current
        /// name.
        /// </summary>
        string UserName => _apiService.UserProfile.PublicProfileInfo.UserName;

        /// <summary>
        /// Only the four property names below are acted on; any other change on the service is
        /// ignored.
        /// </summary>
        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITordevoAPIService.UserProfile))
            {
                UpdateProfile();
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.UserPosts))
            {
                BuildPostList();
                // CheckPostLikes is async void, so the handler returns at once while the checks
                // continue one post at a time.
                CheckPostLikes();
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.UserPlayLists))
            {
                BuildPlayListList();
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.UserGroups))
            {
                BuildGroupList();
            }
        }

        void UpdateProfile()
        {
            // Each value is copied into its own bindable property, so the page updates only when
            // UpdateProfile is called again.
            ProfileBio = _apiService.UserProfile.Bio;
            ProfileImage = _apiService.UserProfile.PublicProfileInfo.PictureLink;
            ProfileName = _apiService.UserProfile.PublicProfileInfo.UserName;
            ProfileFollowers = _apiService.UserProfile.PublicProfileInfo.Followers;
            ProfileFollowing = _apiService.UserProfile.PublicProfileInfo.Following;
        }

        void BuildPostList()
        {
            ObservableCollection<PostItemViewModel> items = new ObservableCollection<PostItemViewModel>();
            // A null list from the service gives an empty collection rather than an exception.
            foreach (Post post in _apiService.UserPosts ?? new List<Post>())
            {
                // Each post gets its own item view model, and the three services are set through
                // the object initializer.
                items.Add(new PostItemViewModel(post)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                });
            }
            // Assigning a new collection raises one change for the whole list, instead of one per
            // added item.
            PostViewModelList = items;
        }

        /// <summary>
        /// The user's own posts are checked one by one: the feed-name check covers only the feeds.
        /// </summary>
        async void CheckPostLikes()
        {
            // A copy is walked, so a change to the service's list during the awaits cannot break
            // the loop. The checks are awaited in turn, never in parallel.
            foreach (Post post in new List<Post>(_apiService.UserPosts ?? new List<Post>()))
            {
                await _apiService.CheckLikesAsync(UserName, post);
            }
        }

        void BuildPlayListList()
        {
            ObservableCollection<PlayListItemViewModel> items = new ObservableCollection<PlayListItemViewModel>();
            // A null list gives an empty collection, as in BuildPostList.
            foreach (PlayList playList in _apiService.UserPlayLists ?? new List<PlayList>())
            {
                items.Add(new PlayListItemViewModel(playList)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                });
            }
            UserPlayListItemViewModelList = items;
        }

        void BuildGroupList()
        {
            ObservableCollection<GroupItemViewModel> items = new ObservableCollection<GroupItemViewModel>();
            // A null list gives an empty collection, as in BuildPostList.
            foreach (Group group in _apiService.UserGroups ?? new List<Group>())
            {
                items.Add(new GroupItemViewModel(group)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                });
            }
            GroupsItemViewModel = items;
        }

        #endregion

        void SetupForRuntimePlatform()
        {
            // iOS gets a faint black button, Android a fully transparent one, and any other
            // platform a red one-unit border at 0.1 opacity.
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

        public DelegateCommand ShowProfileMenuCommand { get; set; }
        /// <summary>
        /// The profile picture's menu leads to the settings, the picture editor and the password change.
        /// </summary>
        async void ShowProfileMenu()
        {
            // The sheet returns the tapped button's text. Cancel, or any other answer, matches no
            // case below, and nothing happens.
            var choice = await _pageDialogService.DisplayActionSheetAsync("Profile", "Cancel", null, "Edit Profile", "Edit Profile Picture", "Change Password");
            switch (choice)
            {
                case "Edit Profile":
                    await _navigationService.NavigateAsync("SettingsPage");
                    break;
                case "Edit Profile Picture":
                    await _navigationService.NavigateAsync("ProfileImageEditPage");
                    break;
                case "Change Password":
                    await _navigationService.NavigateAsync("ChangePasswordPage");
                    break;
            }
        }

        public DelegateCommand ShowFollowersCommand { get; set; }
        /// <summary>
        /// The followers page lists what the service holds, so both lists are loaded from their
        /// first page before it opens.
        /// </summary>
        async void ShowFollowers()
        {
            // Both lists are reset to their first page and their end flags cleared, so the
            // followers page never starts from a stale page or a list marked as finished.
            _apiService.FollowersIndex = 0;
            _apiService.FollowingIndex = 0;
            _apiService.ReachedFollowersEnd = false;
            _apiService.ReachedFollowingEnd = false;
            // The two loads are awaited in order, and the page opens only after both have
            // finished.
            await _apiService.GetUsersFollowMeAsync(UserName, false);
            await _apiService.GetUsersIFollowAsync(UserName, false);
            await _navigationService.NavigateAsync("FollowersPage");
        }

        public DelegateCommand SelectPostsCommand { get; set; }
        void SelectPosts()
        {
            PlayListVisibility = false;
            GroupListVisibility = false;
            PostListVisibility = true;
        }

        public DelegateCommand SelectPlayListsCommand { get; set; }
        void SelectPlayLists()
        {
            PostListVisibility = false;
            GroupListVisibility = false;
            PlayListVisibility = true;
        }

        public DelegateCommand SelectGroupsCommand { get; set; }
        void SelectGroups()
        {
            PostListVisibility = false;
            PlayListVisibility = false;
            GroupListVisibility = true;
        }

        public DelegateCommand RefreshPostCommand { get; set; }
        async void RefreshPost()
        {
            // A pull to refresh resets the paging to the first page and clears the end flag. The
            // reloaded posts then arrive through the UserPosts change.
            PostIsRefreshing = true;
            _apiService.ProfilePostsIndex = 0;
            _apiService.ReachedProfilePostsEnd = false;
            await _apiService.GetPostAsync(UserName, _apiService.UserProfile.AllowExplicitContent);
            // This is cleared once the request has returned; the list itself may be rebuilt by the
            // handler before this point.
            PostIsRefreshing = false;
        }

        public DelegateCommand LoadMorePostCommand { get; set; }
        async void LoadMorePost()
        {
            // Once the service has marked the end, further load-more calls do nothing.
            if (!_apiService.ReachedProfilePostsEnd)
            {
                // The index moves on by one increment per call. With an increment of 10,
                // successive calls ask from 10, then 20, then 30, until the service reports the
                // end.
                _apiService.ProfilePostsIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetPostAsync(UserName, _apiService.UserProfile.AllowExplicitContent);
            }
        }

        public DelegateCommand RefreshPlayListsCommand { get; set; }
        async void RefreshPlayLists()
        {
            PlayListIsRefreshing = true;
            // The reloaded playlists arrive through the UserPlayLists change and rebuild the list
            // there.
            await _apiService.GetPlaylistAsync(UserName);
            PlayListIsRefreshing = false;
        }

        public DelegateCommand AddPlayListCommand { get; set; }
        /// <summary>
        /// The service refuses a name the user already has; the list is then reloaded so the new
        /// playlist gets its cover art.
        /// </summary>
        async void AddPlayList()
        {
            // The name is trimmed, so "  Road Trip " is sent as "Road Trip".
            var name = PlayListName.Trim();
            // Clearing the text empties the entry box. Through the setter, it also disables the
            // Add button while the request is pending.
            PlayListName = "";
            if (await _apiService.NewPlaylistAsync(name, UserName))
            {
                // Nothing is added to the list here; the new playlist appears when the reload
                // raises UserPlayLists.
                await _apiService.GetPlaylistAsync(UserName);
            }
            else
            {
                // The alert shows the trimmed name, since the entry box has already been cleared.
                await _pageDialogService.DisplayAlertAsync("New Playlist", $"The playlist {name} could not be made. Is the name already used?", "OK");
            }
        }

        bool CanAddPlayList()
        {
            // Null, empty and whitespace-only names all disable the command, so AddPlayList never
            // trims an empty name when run through the command.
            return !string.IsNullOrWhiteSpace(PlayListName);
        }

        public DelegateCommand RefreshGroupsCommand { get; set; }
        async void RefreshGroups()
        {
            GroupIsRefreshing = true;
            // The reloaded groups arrive through the UserGroups change.
            await _apiService.GetUserGroupListAsync(UserName);
            GroupIsRefreshing = false;
        }

        public DelegateCommand AddGroupCommand { get; set; }
        /// <summary>
        /// The group is reloaded after it is made, so it has its id and admin.
        /// </summary>
        async void AddGroup()
        {
            // The name is trimmed, and the box is cleared before the request, as in AddPlayList.
            var name = GroupName.Trim();
            GroupName = "";
            if (await _apiService.NewGroupAsync(name, UserName))
            {
                // The new group appears in the list only through the UserGroups change that this
                // reload raises.
                await _apiService.GetUserGroupListAsync(UserName);
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("New Group", $"The group {name} could not be made. Is the name already used?", "OK");
            }
        }

        bool CanAddGroup()
        {
            // Null, empty and whitespace-only names keep the Add button disabled.
            return !string.IsNullOrWhiteSpace(GroupName);
        }

        #endregion
    }
}
