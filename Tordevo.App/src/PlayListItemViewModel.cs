/*
 * Wraps one of the current user's playlists for a list row and offers two commands. One opens the
 * playlist contents; the other shows an options sheet whose single option deletes the playlist
 * through the API service. MenuIsAvailable controls both whether the sheet is shown and the
 * canEdit value passed to the contents page. Services are assigned through properties after
 * construction, and each command checks for the services it needs before using them. Layout values
 * are chosen once per platform in the constructor.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.Data;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Tordevo.App
{
    public class PlayListItemViewModel : BindableBase
    {
        private double _runtimeSongFirstRowHeight;
        private double _runtimeSongLastRowHeight;
        private double _runtimeCommentRowHeight;
        private Color _runtimeButtonBorderColor;
        private double _runtimeButtonBorderWidth;
        private double _runtimeButtonOpacity;
        private string _runtimeCommentMargin;
        private PlayList _playList;
        private ITordevoAPIService _apiService;
        private IPageDialogService _pageDialogService;
        private INavigationService _navigationService;
        /// <summary>
        /// Starts true, so the menu is offered and canEdit is passed as true until the owner sets
        /// this to false.
        /// </summary>
        private bool _menuIsAvailable = true;
        private bool _showItemActive;

        public PlayListItemViewModel(PlayList item)
        {
            SetupForRuntimePlatform();
            ThisPlayList = item;
            // Both can-execute checks test only that a playlist is wrapped.
            DisplayMenuCommand = new DelegateCommand(DisplayMenu, CanDisplayMenu);
            ShowItemCommand = new DelegateCommand(ShowItem, CanShowItem);
        }

        private void SetupForRuntimePlatform()
        {
            // Uses the same per-platform values as the other item view models; unknown platforms
            // take the default branch.
            switch (Device.RuntimePlatform)
            {
                case "iOS":
                    RuntimeSongFirstRowHeight = 20;
                    RuntimeSongLastRowHeight = 0;
                    RuntimeCommentRowHeight = 20;
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = .1;
                    RuntimeCommentMargin = "10,5,5,30";
                    break;
                case "Android":
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    RuntimeCommentMargin = "10,5,5,0";
                    break;
                default:
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;
                    RuntimeButtonBorderColor = Color.Red;
                    RuntimeButtonBorderWidth = 1;
                    RuntimeButtonOpacity = .1;
                    RuntimeCommentMargin = "10,5,5,20";
                    break;
            }
        }

        public double RuntimeSongFirstRowHeight 
        {
            get { return _runtimeSongFirstRowHeight; }
            set { SetProperty(ref _runtimeSongFirstRowHeight, value); }
        }

        public double RuntimeSongLastRowHeight
        {
            get { return _runtimeSongLastRowHeight; }
            set { SetProperty(ref _runtimeSongLastRowHeight, value); }
        }

        public double RuntimeCommentRowHeight
        {
            get { return _runtimeCommentRowHeight; }
            set { SetProperty(ref _runtimeCommentRowHeight, value); }
        }

        public Color RuntimeButtonBorderColor
        {
            get { return _runtimeButtonBorderColor; }
            set { SetProperty(ref _runtimeButtonBorderColor, value); }
        }

        public double RuntimeButtonBorderWidth
        {
            get { return _runtimeButtonBorderWidth; }
            set { SetProperty(ref _runtimeButtonBorderWidth, value); }
        }

        public double RuntimeButtonOpacity
        {
            get { return _runtimeButtonOpacity; }
            set { SetProperty(ref _runtimeButtonOpacity, value); }
        }

        public string RuntimeCommentMargin
        {
            get { return _runtimeCommentMargin; }
            set { SetProperty(ref _runtimeCommentMargin, value); }
        }

        public PlayList ThisPlayList
        {
            get { return _playList; }
            set { SetProperty(ref _playList, value); }
        }

        public ITordevoAPIService APIService
        {
            get { return _apiService; }
            set { SetProperty(ref _apiService, value); }
        }

        public IPageDialogService PageDialogService
        {
            get { return _pageDialogService; }
            set { SetProperty(ref _pageDialogService, value); }
        }

        public INavigationService NavigationService
        {
            get { return _navigationService; }
            set { SetProperty(ref _navigationService, value); }
        }

        public bool MenuIsAvailable
        {
            get { return _menuIsAvailable; }
            set { SetProperty(ref _menuIsAvailable, value); }
        }

        private async void DisplayMenu()
        {
            // With the menu turned off or no dialog service, the command does nothing, even though
            // CanDisplayMenu still reports it as executable.
            if (MenuIsAvailable && PageDialogService != null)
            {
                // The arguments are title, cancel text, destruction text and buttons. The null
                // destruction text means no destructive button, so the sheet shows Cancel plus
                // "Delete Playlist" and returns the text of the chosen button.
                var actionSheet = await PageDialogService.DisplayActionSheetAsync("Select Option", "Cancel", default(string), "Delete Playlist");
                // Cancel or any other result matches no case and falls to default, which does
                // nothing.
                switch (actionSheet)
                {
                    case "Rename Playlist":
                        break;
                    case "Delete Playlist":
                        // The playlist is removed by its Name. A null APIService and a false
                        // result from the call both lead to the alert below. The ||
                        // short-circuits, so RemovePlaylistAsync is never called when APIService
                        // is null.
                        if (APIService == null || !await APIService.RemovePlaylistAsync(ThisPlayList.Name))
                            await PageDialogService.DisplayAlertAsync("Delete Playlist", $"{ThisPlayList.Name} could not be deleted.", "OK");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Checks only for a wrapped playlist; MenuIsAvailable and the dialog service are checked
        /// inside DisplayMenu.
        /// </summary>
        private bool CanDisplayMenu()
        {
            var result = false;
            if (ThisPlayList != null)
                result = true;
            return result;
        }

        private async void ShowItem()
        {
            // Ignores taps while an earlier navigation is still being awaited; the flag is cleared
            // once NavigateAsync completes.
            if (!_showItemActive)
            {
                _showItemActive = true;
                if (ThisPlayList != null && _navigationService != null)
                {
                    var navParams = new NavigationParameters();
                    navParams.Add("playList", ThisPlayList);
                    // canEdit mirrors MenuIsAvailable, so a row with its menu turned off also
                    // passes canEdit false.
                    navParams.Add("canEdit", MenuIsAvailable);
                    await _navigationService.NavigateAsync("PlayListContentPage", navParams);
                }
                _showItemActive = false;
            }
        }

        /// <summary>
        /// Enabled exactly when a playlist is wrapped; the navigation service is checked in
        /// ShowItem.
        /// </summary>
        private bool CanShowItem()
        {
            var result = false;
            if (ThisPlayList != null)
                result = true;
            return result;
        }

        public DelegateCommand DisplayMenuCommand { get; set; }

        public DelegateCommand ShowItemCommand { get; set; }
    }
}
