/*
 * Wraps one of another user's playlists for a list row and offers a single command that opens the
 * playlist's contents. The owner assigns the services through properties after construction, and
 * ShowItem does nothing until NavigationService is set. APIService and PageDialogService are only
 * held and exposed for binding, since no method in this class calls them. Platform layout values
 * are chosen once in the constructor from Device.RuntimePlatform.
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
    public class OtherUsersPlayListItemViewModel : BindableBase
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
        /// Busy flag for ShowItem; it is true only while a navigation that ShowItem started is
        /// being awaited.
        /// </summary>
        private bool _showItemActive;

        /// <summary>
        /// The passed playlist is stored as-is. A null item is accepted and leaves the command
        /// disabled.
        /// </summary>
        public OtherUsersPlayListItemViewModel(PlayList item)
        {
            SetupForRuntimePlatform();
            ThisPlayList = item;
            // CanShowItem runs whenever a bound control asks, and by then the playlist is already
            // set on the line above.
            ShowItemCommand = new DelegateCommand(ShowItem, CanShowItem);
        }

        private void SetupForRuntimePlatform()
        {
            // Uses the same three-way platform choice as the other item view models: iOS, Android,
            // and a default branch for everything else.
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

        private async void ShowItem()
        {
            // A tap is ignored while an earlier navigation is still being awaited.
            if (!_showItemActive)
            {
                _showItemActive = true;
                // With no playlist or no navigation service, the flag is set and cleared again
                // without navigating.
                if (ThisPlayList != null && _navigationService != null)
                {
                    var navParams = new NavigationParameters();
                    // The page receives the PlayList model itself under "playList", not this view
                    // model.
                    navParams.Add("playList", ThisPlayList);
                    // canEdit is always false from this view model, whereas PlayListItemViewModel
                    // passes its MenuIsAvailable value.
                    navParams.Add("canEdit", false);
                    await _navigationService.NavigateAsync("PlayListContentPage", navParams);
                }
                // Reached after the navigation task completes; clearing the flag here lets the
                // next tap through.
                _showItemActive = false;
            }
        }

        /// <summary>
        /// Enabled exactly when a playlist is wrapped; the navigation service is checked only
        /// inside ShowItem.
        /// </summary>
        private bool CanShowItem()
        {
            var result = false;
            if (ThisPlayList != null)
                result = true;
            return result;
        }

        public DelegateCommand ShowItemCommand { get; set; }
    }
}
