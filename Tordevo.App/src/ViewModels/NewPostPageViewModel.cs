/*
 * Searches Apple Music and then Spotify for the text passed from the feed page, shows each result
 * as a preview post, and lets the user pick one song, a caption and any of their groups before
 * posting. Results and groups arrive through the API service's PropertyChanged, which rebuilds the
 * matching list. Selecting in either song list goes through SelectSong, so only one song is chosen
 * at a time, and groups toggle in and out of _postGroups. SavePost needs a chosen song and resets
 * the service's feed paging before it posts.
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
    /// Searches Apple Music and Spotify for the title or artist typed on the feed, lets the user
    /// choose a song, a caption and optionally groups, and posts it.
    /// </summary>
    public class NewPostPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Passed on to each song and group item view model, which share them with this page.
        /// </summary>
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;

        /// <summary>
        /// Hex strings given to the item view models' BackgroundColor to mark chosen songs and
        /// groups.
        /// </summary>
        const string SelectedColor = "#4A148C";
        const string UnselectedColor = "#151515";

        /// <summary>
        /// The one chosen song across both provider lists; it stays null until a song is tapped,
        /// and CanSavePost needs it.
        /// </summary>
        PostItemViewModel _selectedSongViewModel;
        /// <summary>
        /// The groups chosen for the post; when it is empty, the post goes to the user's own feed.
        /// Group does not override Equals, so Remove in ToggleGroup matches the same object, while
        /// BuildGroupList matches by Id.
        /// </summary>
        List<Group> _postGroups = new List<Group>();
        /// <summary>
        /// True while SavePost runs, so a second tap cannot post twice.
        /// </summary>
        bool _postActive;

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
        /// The three visibility flags are switched together by the Select methods, so only one list
        /// is shown at a time.
        /// </summary>
        bool _appleMusicVisibility;
        public bool AppleMusicVisibility
        {
            get => _appleMusicVisibility;
            set => SetProperty(ref _appleMusicVisibility, value);
        }

        bool _spotifyVisibility;
        public bool SpotifyVisibility
        {
            get => _spotifyVisibility;
            set => SetProperty(ref _spotifyVisibility, value);
        }

        bool _groupSelectVisibility;
        public bool GroupSelectVisibility
        {
            get => _groupSelectVisibility;
            set => SetProperty(ref _groupSelectVisibility, value);
        }

        ObservableCollection<PostItemViewModel> _appleMusicViewModelList;
        public ObservableCollection<PostItemViewModel> AppleMusicViewModelList
        {
            get => _appleMusicViewModelList;
            set => SetProperty(ref _appleMusicViewModelList, value);
        }

        ObservableCollection<PostItemViewModel> _spotifyViewModelList;
        public ObservableCollection<PostItemViewModel> SpotifyViewModelList
        {
            get => _spotifyViewModelList;
            set => SetProperty(ref _spotifyViewModelList, value);
        }

        PostItemViewModel _selectedAppleMusicPostViewModel;
        public PostItemViewModel SelectedAppleMusicPostViewModel
        {
            get => _selectedAppleMusicPostViewModel;
            set
            {
                // SetProperty returns false for the same item, so tapping the chosen song again
                // does nothing; a null selection leaves the chosen song as it is.
                if (SetProperty(ref _selectedAppleMusicPostViewModel, value) && value != null)
                {
                    SelectSong(value);
                }
            }
        }

        PostItemViewModel _selectedSpotifyPostViewModel;
        public PostItemViewModel SelectedSpotifyPostViewModel
        {
            get => _selectedSpotifyPostViewModel;
            set
            {
                if (SetProperty(ref _selectedSpotifyPostViewModel, value) && value != null)
                {
                    // Both lists choose through SelectSong, so picking a Spotify song replaces an
                    // Apple Music choice and the other way round.
                    SelectSong(value);
                }
            }
        }

        ObservableCollection<GroupItemViewModel> _userGroupsItemViewModel;
        public ObservableCollection<GroupItemViewModel> UserGroupsItemViewModel
        {
            get => _userGroupsItemViewModel;
            set => SetProperty(ref _userGroupsItemViewModel, value);
        }

        GroupItemViewModel _selectedGroupItemViewModel;
        public GroupItemViewModel SelectedGroupItemViewModel
        {
            get => _selectedGroupItemViewModel;
            set
            {
                if (SetProperty(ref _selectedGroupItemViewModel, value) && value != null)
                {
                    ToggleGroup(value);
                    // Cleared so that tapping the same group again turns it off.
                    SetProperty(ref _selectedGroupItemViewModel, null);
                }
            }
        }

        string _newPostCaption;
        public string NewPostCaption
        {
            get => _newPostCaption;
            set => SetProperty(ref _newPostCaption, value);
        }

        public NewPostPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // Only sets the button properties, so it can run before the services are stored.
            SetupForRuntimePlatform();

            _apiService = apiService;
            // The results of the searches started in OnNavigatedTo arrive through this handler.
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);
            SelectAppleMusicCommand = new DelegateCommand(SelectAppleMusic);
            SelectSpotifyCommand = new DelegateCommand(SelectSpotify);
            SelectGroupCommand = new DelegateCommand(SelectGroup);
            SavePostCommand = new DelegateCommand(SavePost, CanSavePost);

            // Apple Music's results are shown first.
            AppleMusicVisibility = true;
            SpotifyVisibility = false;
            GroupSelectVisibility = false;

            // Empty lists are bound before any search, so the views never see a null list.
            AppleMusicViewModelList = BuildSongList(new List<Song>());
            SpotifyViewModelList = BuildSongList(new List<Song>());
            // Shows the groups the service already holds; later changes arrive through UserGroups.
            BuildGroupList();
        }

        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each result property rebuilds only its own list; other property names are ignored.
            if (e.PropertyName == nameof(ITordevoAPIService.SongSearchApple))
            {
                AppleMusicViewModelList = BuildSongList(_apiService.SongSearchApple);
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.SongSearchSpotify))
            {
                SpotifyViewModelList = BuildSongList(_apiService.SongSearchSpotify);
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.UserGroups))
            {
                BuildGroupList();
            }
        }

        /// <summary>
        /// Each found song is shown as the post it would make.
        /// </summary>
        ObservableCollection<PostItemViewModel> BuildSongList(List<Song> songs)
        {
            ObservableCollection<PostItemViewModel> items = new ObservableCollection<PostItemViewModel>();
            // A null result from the service gives an empty list.
            foreach (Song song in songs ?? new List<Song>())
            {
                // Each preview is shown as the user's own post with no caption and an empty
                // comment list.
                Post post = new Post
                {
                    Song = song,
                    Status = "",
                    User = _apiService.UserProfile.PublicProfileInfo,
                    Comments = new List<IComment>()
                };
                items.Add(new PostItemViewModel(post)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                });
            }
            return items;
        }

        void BuildGroupList()
        {
            ObservableCollection<GroupItemViewModel> items = new ObservableCollection<GroupItemViewModel>();
            foreach (Group group in _apiService.UserGroups ?? new List<Group>())
            {
                items.Add(new GroupItemViewModel(group)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                    BackgroundColor = _postGroups.Exists(g => g.Id == group.Id) ? SelectedColor : UnselectedColor,
                });
            }
            UserGroupsItemViewModel = items;
        }

        void SelectSong(PostItemViewModel song)
        {
            // Unmarks the previous choice, which may be in the other provider's list.
            if (_selectedSongViewModel != null)
            {
                _selectedSongViewModel.BackgroundColor = UnselectedColor;
            }
            _selectedSongViewModel = song;
            song.BackgroundColor = SelectedColor;
            // The first choice enables the save command.
            SavePostCommand.RaiseCanExecuteChanged();
        }

        void ToggleGroup(GroupItemViewModel group)
        {
            // Remove returns true when the group was already chosen, so a second tap takes it off
            // the post.
            if (_postGroups.Remove(group.ThisGroup))
            {
                group.BackgroundColor = UnselectedColor;
            }
            else
            {
                _postGroups.Add(group.ThisGroup);
                group.BackgroundColor = SelectedColor;
            }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Going back to this page brings no search text.
            if (parameters.ContainsKey("searchData"))
            {
                Search((string)parameters["searchData"]);
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// The results arrive through the service's SongSearchApple and SongSearchSpotify.
        /// </summary>
        async void Search(string searchData)
        {
            // Each search is awaited before the next begins, so Apple Music's request is sent
            // first.
            await _apiService.SearchSongAsync(searchData, TordevoAPIStrings.ProviderApple);
            await _apiService.SearchSongAsync(searchData, TordevoAPIStrings.ProviderSpotify);
        }

        /// <summary>
        /// iOS gets a black border at 0.1 opacity, Android a transparent one at 0 opacity, and any
        /// other platform a 1.0-wide red border at 0.1 opacity.
        /// </summary>
        void SetupForRuntimePlatform()
        {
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

        public DelegateCommand NavigateBackCommand { get; set; }
        async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand SelectAppleMusicCommand { get; set; }
        void SelectAppleMusic()
        {
            // Hides the group list that SelectGroup shows.
            GroupSelectVisibility = false;
            SpotifyVisibility = false;
            AppleMusicVisibility = true;
        }

        public DelegateCommand SelectSpotifyCommand { get; set; }
        void SelectSpotify()
        {
            GroupSelectVisibility = false;
            AppleMusicVisibility = false;
            SpotifyVisibility = true;
        }

        public DelegateCommand SelectGroupCommand { get; set; }
        /// <summary>
        /// The user's groups take the place of the song lists until a provider is chosen again.
        /// </summary>
        void SelectGroup()
        {
            AppleMusicVisibility = false;
            SpotifyVisibility = false;
            GroupSelectVisibility = true;
        }

        public DelegateCommand SavePostCommand { get; set; }
        /// <summary>
        /// Posts the chosen song to the user's feed, or to each chosen group, then goes back to
        /// the feed, which the service has reloaded from its first page.
        /// </summary>
        async void SavePost()
        {
            // Disables the save command until the page is left.
            _postActive = true;
            SavePostCommand.RaiseCanExecuteChanged();

            // A new post holds only the user, the song and the caption; a null caption is sent as
            // an empty one.
            Post post = new Post
            {
                User = _apiService.UserProfile.PublicProfileInfo,
                Song = _selectedSongViewModel.ThisPost.Song,
                Status = NewPostCaption ?? "",
            };

            // The paging of all three feeds goes back to the first page with their end flags
            // cleared, so the next load of any feed begins again from the start.
            _apiService.ProfilePostsIndex = 0;
            _apiService.ReachedProfilePostsEnd = false;
            _apiService.GeneralfeedIndex = 0;
            _apiService.ReachedGeneralfeedEnd = false;
            _apiService.NewsfeedIndex = 0;
            _apiService.ReachedNewsfeedEnd = false;

            // With two chosen groups, the same post object is sent twice, once per group Id, each
            // call awaited in turn.
            if (_postGroups.Count == 0)
            {
                await _apiService.NewPostAsync(post);
            }
            else
            {
                foreach (Group group in _postGroups)
                {
                    await _apiService.NewPostAsync(post, group.Id);
                }
            }

            // Posting reloads the feeds, which leaves their likes unmarked.
            await _apiService.CheckLikesAsync(_apiService.UserProfile.PublicProfileInfo.UserName, "Home");

            // Cleared before the page is left.
            _postActive = false;
            await _navigationService.GoBackAsync();
        }

        bool CanSavePost()
        {
            // Saving needs a chosen song and no post already being sent.
            return _selectedSongViewModel != null && !_postActive;
        }
    }
}
