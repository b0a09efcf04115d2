/*
 * Wraps one Group for a list row and exposes a menu command and a show-item command, using the
 * same per-platform layout table as the follower item. The constructor sets the layout values,
 * stores the group, then builds the commands. The API, dialog and navigation services are null
 * until the creator assigns them, and each handler does nothing while the service it needs is
 * missing. The menu deletes the group through the API service, but only for a user listed among
 * the group's admins. Showing the item opens GroupContentPage with the group passed as a
 * navigation parameter.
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
    public class GroupItemViewModel : BindableBase
    {
        #region Constructor

        /// <summary>
        /// The group is stored before the commands are built, so CanDisplayMenu and CanShowItem see
        /// it when first queried; a null group disables both.
        /// </summary>
        public GroupItemViewModel(Group item)
        {
            SetupForRuntimePlatform();
            ThisGroup = item;
            DisplayMenuCommand = new DelegateCommand(DisplayMenu, CanDisplayMenu);
            ShowItemCommand = new DelegateCommand(ShowItem, CanShowItem);
        }

        #endregion

        #region Layout

        /// <summary>
        /// Runs once from the constructor. iOS gets a 20-unit first row and comment row, Android
        /// and any other platform get a 19-unit last row instead. Only the unknown-platform case
        /// draws a visible red 1-unit button border.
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

        public string RuntimeCommentMargin
        {
            get { return _runtimeCommentMargin; }
            set { SetProperty(ref _runtimeCommentMargin, value); }
        }
        string _runtimeCommentMargin;

        #endregion

        #region Service Properties

        /// <summary>
        /// The row's data and the object handed to GroupContentPage under the "group" key.
        /// </summary>
        public Group ThisGroup
        {
            get { return _group; }
            set { SetProperty(ref _group, value); }
        }
        Group _group;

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

        #region Background Color Binding

        /// <summary>
        /// Hex color string bound by the row; nothing in this class changes it after it is
        /// initialized.
        /// </summary>
        private string _backgroundColor = "#151515";

        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set { SetProperty(ref _backgroundColor, value); }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Offers one option, "Delete Group". Any other result, including Cancel, leaves the group
        /// untouched. Deleting needs APIService; the dialog service must also be set for the sheet
        /// to appear at all.
        /// </summary>
        async void DisplayMenu()
        {
            if (PageDialogService != null)
            {
                string[] list = new string[] { "Delete Group" };
                var action = await PageDialogService.DisplayActionSheetAsync("Select Option", "Cancel", null, list);
                if (action == list[0])
                {
                    if (APIService != null)
                    {
                        // Permission check done on the client side: the logged-in user's UserName
                        // is compared with each admin's UserName. If no admin matches, the loop
                        // ends and nothing is removed.
                        foreach (PublicProfile user in ThisGroup.Admins)
                        {
                            if (user.UserName == _apiService.UserProfile.PublicProfileInfo.UserName)
                            {
                                // The group is removed by its Name, and the return stops the loop,
                                // so RemoveGroupAsync runs at most once even if the same user is
                                // listed twice.
                                await APIService.RemoveGroupAsync(ThisGroup.Name);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables the menu only when a group is present.
        /// </summary>
        bool CanDisplayMenu()
        {
            bool result = false;
            if (ThisGroup != null)
                result = true;
            return result;
        }

        /// <summary>
        /// Blocks overlapping calls: while one navigation is awaiting, further taps return
        /// immediately. The flag is cleared only after NavigateAsync completes.
        /// </summary>
        bool _showItemActive;
        async void ShowItem()
        {
            if (_showItemActive == false)
            {
                _showItemActive = true;
                // Unlike the follower item, this navigates every time; it does not check whether
                // GroupContentPage is already on the stack.
                if (ThisGroup != null && _navigationService != null)
                {
                    NavigationParameters navParams = new NavigationParameters();
                    navParams.Add("group", ThisGroup);
                    await _navigationService.NavigateAsync("GroupContentPage", navParams);
                }
                _showItemActive = false;
            }
        }

        bool CanShowItem()
        {
            bool result = false;
            if (ThisGroup != null)
                result = true;
            return result;
        }

        #endregion

        #region Command Objects

        /// <summary>
        /// Set once in the constructor.
        /// </summary>
        public DelegateCommand DisplayMenuCommand { get; set; }

        public DelegateCommand ShowItemCommand { get; set; }

        #endregion
    }
}
