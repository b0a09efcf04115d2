/*
 * Wraps one follower's PublicProfile for a list row and exposes two Prism commands that a row
 * binds to: a menu command and a show-item command. The constructor fills platform-dependent
 * layout values first, then stores the profile, then builds the commands. The API, dialog and
 * navigation services start out null and must be assigned from outside before either command does
 * anything. The menu offers "Add to Group", which opens SelectGroupPage with the profile. Showing
 * the item records the user name on the shared API service and then either opens the other user's
 * profile page or refreshes it if that page is already open.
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
    /// Every property setter goes through BindableBase.SetProperty, which stores the value and
    /// raises PropertyChanged only when the value actually changes.
    /// </summary>
    public class FollowerItemViewModel : BindableBase
    {
        #region Constructor

        /// <summary>
        /// ThisUser is assigned before the commands are created, so their can-execute checks see
        /// the profile passed in here; a null item leaves both commands disabled.
        /// </summary>
        public FollowerItemViewModel(PublicProfile item)
        {
            SetupForRuntimePlatform();
            ThisUser = item;
            DisplayMenuCommand = new DelegateCommand(DisplayMenu, CanDisplayMenu);
            ShowItemCommand = new DelegateCommand(ShowItem, CanShowItem);
        }

        #endregion

        #region Layout

        /// <summary>
        /// Picks one fixed set of row heights, button styling and comment margin from
        /// Device.RuntimePlatform. It runs once, from the constructor, so later platform checks
        /// never change these values.
        /// </summary>
        void SetupForRuntimePlatform()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    RuntimeSongFirstRowHeight = 20;
                    RuntimeSongLastRowHeight = 0;
                    RuntimeCommentRowHeight = 20;
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    RuntimeCommentMargin = "10,5,5,30";
                    break;
                case Device.Android:
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    RuntimeCommentMargin = "10,5,5,0";
                    break;
                // Any platform other than iOS and Android gets Android's row heights, but a red
                // 1-unit button border and 0.1 opacity.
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

        /// <summary>
        /// Kept as a string of four comma-separated numbers; only the last one differs by platform
        /// (30 on iOS, 0 on Android, 20 otherwise).
        /// </summary>
        public string RuntimeCommentMargin
        {
            get { return _runtimeCommentMargin; }
            set { SetProperty(ref _runtimeCommentMargin, value); }
        }
        string _runtimeCommentMargin;

        #endregion

        #region Service Properties

        public PublicProfile ThisUser
        {
            get { return _user; }
            set { SetProperty(ref _user, value); }
        }
        PublicProfile _user;

        /// <summary>
        /// Not set by the constructor; the code that creates this item has to assign it, otherwise
        /// ShowItem does nothing.
        /// </summary>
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

        /// <summary>
        /// Shows an action sheet with one option. Cancel, or dismissing the sheet, returns a value
        /// that does not equal "Add to Group", so nothing happens. Choosing the option navigates to
        /// SelectGroupPage with the profile under the "user" key. A null dialog service, profile or
        /// navigation service skips the whole step quietly.
        /// </summary>
        async void DisplayMenu()
        {
            if (PageDialogService != null)
            {
                string[] list = new string[] { "Add to Group" };
                var action = await PageDialogService.DisplayActionSheetAsync("Select Option", "Cancel", null, list);
                if (action == list[0])
                {
                    if (ThisUser != null && _navigationService != null)
                    {
                        NavigationParameters navParams = new NavigationParameters();
                        navParams.Add("user", ThisUser);
                        await _navigationService.NavigateAsync("SelectGroupPage", navParams);
                    }
                }
            }
        }

        /// <summary>
        /// Enables the menu command only when a profile is present.
        /// </summary>
        bool CanDisplayMenu()
        {
            bool result = false;
            if (ThisUser != null)
                result = true;
            return result;
        }

        /// <summary>
        /// Re-entrancy guard: a second call while the first is still awaiting navigation or loading
        /// returns at once, so a double tap cannot push the page twice.
        /// </summary>
        bool _showItemActive;
        async void ShowItem()
        {
            if (_showItemActive == false)
            {
                _showItemActive = true;
                if (_navigationService != null && APIService != null)
                {
                    // The target user is handed over through the shared API service rather than as
                    // a navigation parameter, so the profile page reads OtherUserName from there.
                    APIService.OtherUserName = ThisUser.UserName;
                    // If the current navigation path already contains OtherUsersProfilePage,
                    // pushing another copy is skipped and the open page's data is reloaded for the
                    // new name instead.
                    if (!_navigationService.GetNavigationUriPath().Contains(nameof(Views.OtherUsersProfilePage)))
                    {
                        await _navigationService.NavigateAsync(nameof(Views.OtherUsersProfilePage));
                    }
                    else
                    {
                        await APIService.GetOtherUserProfileAsync(APIService.OtherUserName);
                    }
                }
                _showItemActive = false;
            }
        }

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
        /// Both commands are built in the constructor with their can-execute checks.
        /// </summary>
        public DelegateCommand DisplayMenuCommand { get; set; }

        public DelegateCommand ShowItemCommand { get; set; }

        #endregion
    }
}
