/*
 * Shows the songs of a playlist that the previous page passes in as a navigation parameter,
 * together with whether it may be edited. OnNavigatedTo builds the song list from that playlist.
 * When the playlist is editable, each later change to the service's UserPlayLists finds the
 * playlist again by name and rebuilds the list from the new copy, so edits made through the song
 * items show here. Going back to this page keeps the playlist it already had.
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
    /// The songs of a playlist, opened with the parameters "playList" and "canEdit". Where the
    /// playlist is the user's own, a deleted song leaves the list.
    /// </summary>
    public class PlayListContentPageViewModel : BindableBase, INavigationAware
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// Comes from the "canEdit" parameter; it is passed to each song item and decides whether
        /// playlist reloads rebuild this list.
        /// </summary>
        bool _canEdit;

        /// <summary>
        /// The button-look properties are set once, from the platform, exactly as on the other
        /// profile page.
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

        PlayList _selectedPlayList;
        public PlayList SelectedPlayList
        {
            get => _selectedPlayList;
            set => SetProperty(ref _selectedPlayList, value);
        }

        ObservableCollection<SongItemViewModel> _songs;
        public ObservableCollection<SongItemViewModel> Songs
        {
            get => _songs;
            set => SetProperty(ref _songs, value);
        }

        SongItemViewModel _selectedSong;
        public SongItemViewModel SelectedSong
        {
            get => _selectedSong;
            set => SetProperty(ref _selectedSong, value);
        }

        public PlayListContentPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);
            // An empty list gives the page something to bind before the navigation parameters
            // arrive.
            Songs = new ObservableCollection<SongItemViewModel>();
        }

        /// <summary>
        /// Removing a song reloads the user's playlists; the shown one is found again by name.
        /// </summary>
        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an editable playlist that is already shown reacts; other playlist changes leave
            // the songs as they are.
            if (e.PropertyName == nameof(ITordevoAPIService.UserPlayLists) && _canEdit && SelectedPlayList != null)
            {
                // Matched by name, since the reload brings new objects; a null list counts as
                // empty, and with no match the page keeps its current songs.
                PlayList playList = (_apiService.UserPlayLists ?? new List<PlayList>()).Find(p => p.Name == SelectedPlayList.Name);
                if (playList != null)
                {
                    // The new copy replaces the old one, so the next rebuild and the next name
                    // match use it.
                    SelectedPlayList = playList;
                    BuildSongList();
                }
            }
        }

        void BuildSongList()
        {
            ObservableCollection<SongItemViewModel> items = new ObservableCollection<SongItemViewModel>();
            // A null song list counts as empty; each entry is passed to its item as a Song.
            foreach (ISong song in SelectedPlayList.Songs ?? new List<ISong>())
            {
                // Each item receives the playlist's name and the edit flag along with the three
                // services.
                items.Add(new SongItemViewModel((Song)song, SelectedPlayList.Name)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                    CanEdit = _canEdit,
                });
            }
            Songs = items;
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Going back to this page brings no playlist.
            if (parameters.ContainsKey("playList"))
            {
                // A new playlist replaces the old one and the list is rebuilt from it with the new
                // edit flag.
                SelectedPlayList = (PlayList)parameters["playList"];
                _canEdit = parameters.GetValue<bool>("canEdit");
                BuildSongList();
            }
        }

        /// <summary>
        /// Leaving the page needs no action; the service subscription stays in place.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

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
    }
}
