/*
 * Shows the logged-in user's playlists and adds the song received on navigation to the chosen one.
 * The constructor builds the list from the playlists the API service already holds and asks the
 * service to reload them. The list is rebuilt and replaced whenever the service raises
 * UserPlayLists. Prism calls OnNavigatedTo after the constructor, so rows can appear before the
 * song is known, and adding waits until it is. Selecting a row and pressing a row's own button
 * both lead to AddSong, which a flag keeps to one add at a time and which shows a message for
 * every outcome.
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
    /// Lists the user's playlists for the song passed as "song"; choosing one adds the song to it
    /// and goes back.
    /// </summary>
    public class SelectPlayListPageViewModel : BindableBase, INavigationAware
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// The song to add, taken from the "song" navigation parameter; while it is null, AddSong
        /// does nothing.
        /// </summary>
        ISong _song;
        /// <summary>
        /// True during an add, so further taps are ignored until its dialogs and navigation finish.
        /// </summary>
        bool _addActive;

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

        ObservableCollection<PlayListItemViewModel> _userPlayListsItemViewModel;
        public ObservableCollection<PlayListItemViewModel> UserPlayListsItemViewModel
        {
            get => _userPlayListsItemViewModel;
            set => SetProperty(ref _userPlayListsItemViewModel, value);
        }

        PlayListItemViewModel _selectedPlayListItemViewModel;
        public PlayListItemViewModel SelectedPlayListItemViewModel
        {
            get => _selectedPlayListItemViewModel;
            set
            {
                // Choosing the row already selected adds nothing again, since SetProperty returns
                // false for an unchanged value.
                if (SetProperty(ref _selectedPlayListItemViewModel, value) && value != null)
                {
                    AddSong(value);
                }
            }
        }

        public SelectPlayListPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);

            // Cached playlists show at once; the reloaded ones arrive through
            // _apiService_PropertyChanged.
            BuildPlayListList();
            LoadPlayLists();
        }

        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITordevoAPIService.UserPlayLists))
            {
                BuildPlayListList();
            }
        }

        /// <summary>
        /// The row's own button adds the song too, in place of opening the playlist; the playlist
        /// menu is not offered here.
        /// </summary>
        void BuildPlayListList()
        {
            ObservableCollection<PlayListItemViewModel> items = new ObservableCollection<PlayListItemViewModel>();
            // With no playlists loaded yet, the list is empty.
            foreach (PlayList playList in _apiService.UserPlayLists ?? new List<PlayList>())
            {
                PlayListItemViewModel item = new PlayListItemViewModel(playList)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                    MenuIsAvailable = false,
                };
                // item is declared inside the loop, so each lambda adds the song to its own row's
                // playlist.
                item.ShowItemCommand = new DelegateCommand(() => AddSong(item));
                items.Add(item);
            }
            UserPlayListsItemViewModel = items;
        }

        async void LoadPlayLists()
        {
            // Loads the playlists of the logged-in user; the result comes back through the
            // UserPlayLists event, not through this call.
            await _apiService.GetPlaylistAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("song"))
            {
                // A value that is not an ISong makes the cast throw; a missing key leaves _song as
                // it was.
                _song = (ISong)parameters["song"];
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// The service answers false when the server refuses the song, and throws when the server
        /// cannot be reached.
        /// </summary>
        async void AddSong(PlayListItemViewModel playList)
        {
            if (_addActive || _song == null)
                return;
            _addActive = true;
            // The name is read before the awaits and is used both for the call and for the
            // messages.
            string name = playList.ThisPlayList.Name;
            try
            {
                if (await _apiService.AddSongToPlaylistAsync(name, _apiService.UserProfile.PublicProfileInfo.UserName, _song))
                {
                    await _pageDialogService.DisplayAlertAsync("Add Song", $"{_song.Title} was added to {name}.", "OK");
                    // GoBackAsync runs only once the alert is closed, since DisplayAlertAsync
                    // completes on dismissal.
                    await _navigationService.GoBackAsync();
                }
                else
                    await _pageDialogService.DisplayAlertAsync("Add Song", $"{_song.Title} could not be added to {name}.", "OK");
            }
            catch (System.Exception)
            {
                // A thrown exception ends the same way as a refusal: the same message, the page
                // left open, and the flag below reset.
                await _pageDialogService.DisplayAlertAsync("Add Song", $"{_song.Title} could not be added to {name}.", "OK");
            }
            _addActive = false;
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
