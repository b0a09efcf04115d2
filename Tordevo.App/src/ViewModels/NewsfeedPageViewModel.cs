/*
 * Shows the feed of the service's NewsfeedGroup as a list of post view models, with an ad below
 * every third post when ads are enabled. IsHome and IsGlobal decide which of the service's three
 * feeds is active and which property name to listen for. The list is built at construction and
 * rebuilt whenever the service raises a change to the active feed, to the ad setting or to the
 * group. Refresh reloads the active feed from its first page, and LoadMore asks for the next page
 * of Home or Global.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.App.CustomControls;
using Tordevo.Data;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    /// <summary>
    /// The feed of the selected newsfeed group: Home (the user's and followed users' posts),
    /// Global (every post) or one of the user's groups. The list is rebuilt whenever the service
    /// raises a change for the active feed.
    /// </summary>
    public class NewsfeedPageViewModel : BindableBase
    {
        /// <summary>
        /// Passed on to each post item view model.
        /// </summary>
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;

        /// <summary>
        /// Every third post carries an ad below it when ads are enabled.
        /// </summary>
        const int AdInterval = 3;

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

        /// <summary>
        /// Replaced by a new collection on every build rather than changed in place.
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
        /// True while Refresh runs.
        /// </summary>
        bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        string _newsfeedGroupName;
        public string NewsfeedGroupName
        {
            get => _newsfeedGroupName;
            set => SetProperty(ref _newsfeedGroupName, value);
        }

        string _searchTitleArtist;
        public string SearchTitleArtist
        {
            get => _searchTitleArtist;
            set
            {
                // Only a changed value rechecks whether a new post can be started.
                if (SetProperty(ref _searchTitleArtist, value))
                {
                    NewPostCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public NewsfeedPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            // The feed may still be loading when the tabs are made, so it arrives through this handler.
            _apiService.PropertyChanged += _apiService_PropertyChanged;

            SelectGroupCommand = new DelegateCommand(SelectGroup);
            NewPostCommand = new DelegateCommand(NewPost, CanNewPost);
            RefreshCommand = new DelegateCommand(Refresh);
            LoadMoreCommand = new DelegateCommand(LoadMore);

            // Built from whatever the service holds now; a feed still loading arrives later
            // through the handler.
            NewsfeedGroupName = GroupName();
            BuildPostList();
        }

        #region Feed

        /// <summary>
        /// A missing group or name counts as Home. A group named "Home" with a non-empty Id is a
        /// user group, not the local Home.
        /// </summary>
        bool IsHome => _apiService.NewsfeedGroup == null || _apiService.NewsfeedGroup.Name == null
            || (_apiService.NewsfeedGroup.Name == "Home" && _apiService.NewsfeedGroup.Id == "");

        bool IsGlobal => !IsHome && _apiService.NewsfeedGroup.Name == "Global" && _apiService.NewsfeedGroup.Id == "";

        /// <summary>
        /// Home maps to the service's Generalfeed, Global to Newsfeed, and any other group to
        /// Groupfeed.
        /// </summary>
        string ActiveFeedName => IsHome ? nameof(ITordevoAPIService.Generalfeed) : IsGlobal ? nameof(ITordevoAPIService.Newsfeed) : nameof(ITordevoAPIService.Groupfeed);

        List<Post> ActiveFeed => IsHome ? _apiService.Generalfeed : IsGlobal ? _apiService.Newsfeed : _apiService.Groupfeed;

        string UserName => _apiService.UserProfile.PublicProfileInfo.UserName;

        /// <summary>
        /// Shows "Home" also when the group or its name is null.
        /// </summary>
        string GroupName() => IsHome ? "Home" : _apiService.NewsfeedGroup.Name;

        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to the inactive feeds are ignored; a change to the ad setting rebuilds the
            // list so that ads are added or removed.
            if (e.PropertyName == ActiveFeedName || e.PropertyName == nameof(ITordevoAPIService.AdsAreEnabled))
            {
                BuildPostList();
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.NewsfeedGroup))
            {
                // The service fetches Home and group feeds itself when the group changes; Global
                // is fetched here.
                NewsfeedGroupName = GroupName();
                // Rebuilt at once from the feed the service holds for the new group.
                BuildPostList();
                if (IsGlobal)
                {
                    Refresh();
                }
            }
        }

        void BuildPostList()
        {
            ObservableCollection<PostItemViewModel> items = new ObservableCollection<PostItemViewModel>();
            // A null feed gives an empty list.
            foreach (Post post in ActiveFeed ?? new List<Post>())
            {
                PostItemViewModel viewModel = new PostItemViewModel(post)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                };
                // items.Count is the post's index before it is added, so ads go with the posts at
                // indexes 2, 5 and 8. With 7 posts, the posts at 2 and 5 get ads.
                if (_apiService.AdsAreEnabled && items.Count % AdInterval == AdInterval - 1)
                {
                    viewModel.AdUnit = new AdMobView
                    {
                        AdUnitId = Device.RuntimePlatform == Device.iOS ? TordevoAPIStrings.AdMobIOSNewsfeedUnit : TordevoAPIStrings.AdMobAndroidNewsfeedUnit,
                        AdSize = AdSizeTypes.MediumRectangle
                    };
                    viewModel.AdIsVisible = true;
                }
                items.Add(viewModel);
            }
            PostViewModelList = items;
        }

        #endregion

        void SetupForRuntimePlatform()
        {
            // iOS gets a black border at 0.1 opacity, Android a transparent one at 0 opacity, and
            // any other platform a 1.0-wide red border at 0.1 opacity.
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

        public DelegateCommand SelectGroupCommand { get; set; }
        async void SelectGroup()
        {
            await _navigationService.NavigateAsync("SelectNewsfeedGroupPage");
        }

        public DelegateCommand NewPostCommand { get; set; }
        /// <summary>
        /// The typed title or artist is searched on the new post page.
        /// </summary>
        async void NewPost()
        {
            var parameters = new NavigationParameters();
            // The key is the one NewPostPageViewModel reads in OnNavigatedTo.
            parameters.Add("searchData", SearchTitleArtist);
            await _navigationService.NavigateAsync("NewPostPage", parameters);
        }

        bool CanNewPost()
        {
            // An empty or whitespace-only search cannot start a new post.
            return !string.IsNullOrWhiteSpace(SearchTitleArtist);
        }

        public DelegateCommand RefreshCommand { get; set; }
        /// <summary>
        /// Reloads the active feed from its first page, after the blocked users and hidden posts
        /// that filter it.
        /// </summary>
        async void Refresh()
        {
            IsRefreshing = true;

            // Each call is awaited before the next, so the filters are loaded before the feed.
            await _apiService.GetBlockedUserAsync(UserName);
            await _apiService.GetHiddenPostAsync(UserName);

            if (IsHome)
            {
                // The index and end flag are reset so that the request starts from the first page.
                _apiService.GeneralfeedIndex = 0;
                _apiService.ReachedGeneralfeedEnd = false;
                await _apiService.GetGeneralFeedAsync(UserName, _apiService.UserProfile.AllowExplicitContent);
                await _apiService.CheckLikesAsync(UserName, "Home");
            }
            else if (IsGlobal)
            {
                // The global feed is every user's posts, asked for with no user name.
                _apiService.NewsfeedIndex = 0;
                _apiService.ReachedNewsfeedEnd = false;
                await _apiService.GetNewsfeedAsync("", _apiService.UserProfile.AllowExplicitContent);
                await _apiService.CheckLikesAsync(UserName, "Global");
            }
            else
            {
                // A group's posts are not paged, so there is no index to reset.
                await _apiService.GetGroupPostsAsync(_apiService.NewsfeedGroup.Id);
                // Likes are checked under the group's name, as Home and Global are checked under
                // theirs.
                await _apiService.CheckLikesAsync(UserName, _apiService.NewsfeedGroup.Name);
            }

            // Set only after the feed and its likes have loaded.
            IsRefreshing = false;
        }

        public DelegateCommand LoadMoreCommand { get; set; }
        /// <summary>
        /// The next page of Home or Global; a group's posts come in one page.
        /// </summary>
        async void LoadMore()
        {
            // Each call moves the index on by LoadMoreIncrement; with an increment of 10, the
            // requests start at 10, then 20. Once the end is reached, or for a group feed, nothing
            // is requested.
            if (IsHome && !_apiService.ReachedGeneralfeedEnd)
            {
                _apiService.GeneralfeedIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetGeneralFeedAsync(UserName, _apiService.UserProfile.AllowExplicitContent);
                await _apiService.CheckLikesAsync(UserName, "Home");
            }
            else if (IsGlobal && !_apiService.ReachedNewsfeedEnd)
            {
                _apiService.NewsfeedIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetNewsfeedAsync("", _apiService.UserProfile.AllowExplicitContent);
                await _apiService.CheckLikesAsync(UserName, "Global");
            }
        }
    }
}
