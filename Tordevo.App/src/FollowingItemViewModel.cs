/*
 * Represents one followed user in a list row and, on tap, opens or reloads that user's profile.
 * The constructor sets per-platform layout values, stores the profile and builds the tap command.
 * The owning code must assign APIService and NavigationService afterwards; until both are set, a
 * tap does nothing. The selected user name reaches the profile page through the shared
 * APIService.OtherUserName, not through a navigation parameter, so that value must be written
 * before navigating or reloading.
 */
using Tordevo.API;
using Tordevo.Data;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using Xamarin.Forms;

namespace Tordevo.App
{
    /// <summary>
    /// Row view model for a followed user. It has only a tap action; services are assigned after
    /// construction.
    /// </summary>
    public class FollowingItemViewModel : BindableBase
    {
        #region Constructor

        public FollowingItemViewModel(PublicProfile item)
        {
            // Same layout values as the other row view models, so the rows line up in shared
            // templates.
            SetupForRuntimePlatform();
            ThisUser = item;
            // CanShowItem is evaluated against the profile passed in here; replacing ThisUser
            // later does not re-enable or disable the command unless RaiseCanExecuteChanged is
            // called.
            ShowItemCommand = new DelegateCommand(ShowItem, CanShowItem);
        }

        #endregion

        #region Layout

        void SetupForRuntimePlatform()
        {
            // iOS reserves 20 for the first row and the comment row and none for the last row.
            // Android and every other platform do the reverse, with 19 for the last row. The
            // default branch differs from Android only in its red, 1-wide border, its 0.1 opacity
            // and its bottom margin.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    RuntimeSongFirstRowHeight = 20;
                    RuntimeSongLastRowHeight = 0;
                    RuntimeCommentRowHeight = 20;
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    // The bottom margin is 30 here, against 0 on Android and 20 on other
                    // platforms.
                    RuntimeCommentMargin = "10,5,5,30";
                    break;
                case Device.Android:
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    // Opacity 0 makes the button fully transparent on Android, where iOS and other
                    // platforms use 0.1.
                    RuntimeButtonOpacity = 0;
                    RuntimeCommentMargin = "10,5,5,0";
                    break;
                default:
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;
                    RuntimeButtonBorderColor = Color.Red;
                    RuntimeButtonBorderWidth = 1;
                    RuntimeButtonOpacity = 0.1;
                    RuntimeCommentMargin = "10,5,5,20";
                    break;
            }
        }

        /// <summary>
        /// Through SetProperty, each layout setter raises PropertyChanged only when the new value
        /// differs from the stored one.
        /// </summary>
        public double RuntimeSongFirstRowHeight
        {
            get { return _runtimeSongFirstRowHeight; }
            set { SetProperty(ref _runtimeSongFirstRowHeight, value); }
        }
        double _runtimeSongFirstRowHeight;

        public double RuntimeSongLastRowHeight
        {
            get { return _runtimeSongLastRowHeight; }
            set { SetProperty(ref _runtimeSongLastRowHeight, value); }
        }
        double _runtimeSongLastRowHeight;

        public double RuntimeCommentRowHeight
        {
            get { return _runtimeCommentRowHeight; }
            set { SetProperty(ref _runtimeCommentRowHeight, value); }
        }
        double _runtimeCommentRowHeight;

        public Color RuntimeButtonBorderColor
        {
            get { return _runtimeButtonBorderColor; }
            set { SetProperty(ref _runtimeButtonBorderColor, value); }
        }
        Color _runtimeButtonBorderColor;

        public double RuntimeButtonBorderWidth
        {
            get { return _runtimeButtonBorderWidth; }
            set { SetProperty(ref _runtimeButtonBorderWidth, value); }
        }
        double _runtimeButtonBorderWidth;

        public double RuntimeButtonOpacity
        {
            get { return _runtimeButtonOpacity; }
            set { SetProperty(ref _runtimeButtonOpacity, value); }
        }
        double _runtimeButtonOpacity;

        public string RuntimeCommentMargin
        {
            get { return _runtimeCommentMargin; }
            set { SetProperty(ref _runtimeCommentMargin, value); }
        }
        string _runtimeCommentMargin;

        #endregion

        #region Service Properties

        /// <summary>
        /// ShowItem reads UserName from this profile without a null check, so it must be set
        /// whenever both services are present.
        /// </summary>
        public PublicProfile ThisUser
        {
            get { return _user; }
            set { SetProperty(ref _user, value); }
        }
        PublicProfile _user;

        public ITordevoAPIService APIService
        {
            get { return _apiService; }
            set { SetProperty(ref _apiService, value); }
        }
        ITordevoAPIService _apiService;

        public IPageDialogService PageDialogService
        {
            get { return _pageDialogService; }
            set { SetProperty(ref _pageDialogService, value); }
        }
        IPageDialogService _pageDialogService;

        public INavigationService NavigationService
        {
            get { return _navigationService; }
            set { SetProperty(ref _navigationService, value); }
        }
        INavigationService _navigationService;

        #endregion

        #region Event Handlers

        bool _showItemActive;
        /// <summary>
        /// The re-entry flag drops repeated taps until this navigation or reload finishes.
        /// </summary>
        async void ShowItem()
        {
            if (_showItemActive == false)
            {
                _showItemActive = true;
                // When either service is missing, nothing happens, and the flag is still cleared
                // below, so a later tap can try again.
                if (_navigationService != null && APIService != null)
                {
                    // This is written before either branch because both the newly pushed profile
                    // page and the in-place reload read the name from the shared service.
                    APIService.OtherUserName = ThisUser.UserName;
                    // When a profile page is already open, the code reloads the shared profile
                    // instead of pushing another page.
                    if (!_navigationService.GetNavigationUriPath().Contains(nameof(Views.OtherUsersProfilePage)))
                    {
                        // nameof yields the plain page name, which serves both as the navigation
                        // segment and as the text searched for in the current path.
                        await _navigationService.NavigateAsync(nameof(Views.OtherUsersProfilePage));
                    }
                    else
                    {
                        await APIService.GetOtherUserProfileAsync(APIService.OtherUserName);
                        // If the followers list is open over the profile, stepping back shows the
                        // profile that was just reloaded.
                        if (_navigationService.GetNavigationUriPath().Contains(nameof(Views.OtherFollowersPage)))
                        {
                            await _navigationService.GoBackAsync();
                        }
                    }
                }
                // The flag is cleared only after the awaited navigation or reload returns, so taps
                // during a slow profile load are ignored.
                _showItemActive = false;
            }
        }

        /// <summary>
        /// Same as ThisUser != null; for example, a row built with a null profile has a disabled
        /// tap command.
        /// </summary>
        bool CanShowItem()
        {
            bool result = false;
            if (ThisUser != null)
                result = true;
            return result;
        }

        #endregion

        #region Command Objects

        /// <summary>
        /// This is the only command on this row, bound by the view to the row's tap.
        /// </summary>
        public DelegateCommand ShowItemCommand { get; set; }

        #endregion
    }
}
