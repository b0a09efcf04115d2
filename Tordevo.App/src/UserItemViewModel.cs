/*
 * View model for one user row in a group screen, supplying platform-specific layout values, a
 * context menu and a tap-to-open-profile command. The owner assigns ThisGroupDisplayOption,
 * GroupForThisUser and the Prism services after construction. The display option then decides what
 * the menu offers. Adding a user navigates to a group picker with the user as a parameter.
 * Removing calls APIService for GroupForThisUser and reports any refusal or failure in an alert.
 * Tapping the row stores the user's name on the API service before navigating to the other-user
 * profile page.
 */
using System;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using Prism.Navigation;

using Tordevo.API;
using Tordevo.Data;
using Xamarin.Forms;

namespace Tordevo.App
{
    public class UserItemViewModel: BindableBase
    {
        #region Private Members
        /// <summary>
        /// The Runtime* fields are set once per platform by SetupForRuntimePlatform and bound by
        /// the row's view.
        /// </summary>
        private double _runtimeSongFirstRowHeight;
        private double _runtimeSongLastRowHeight;
        private double _runtimeCommentRowHeight;
        private Color _runtimeButtonBorderColor;
        private double _runtimeButtonBorderWidth;
        private double _runtimeButtonOpacity;
        private string _runtimeCommentMargin;
        PublicProfile _user;
        Group _groupForThisUser;
        ITordevoAPIService _apiService;
        IPageDialogService _pageDialogService;
        INavigationService _navigationService;
        /// <summary>
        /// Chooses which actions DisplayMenu offers for this row.
        /// </summary>
        GroupDisplayOption _thisGroupDisplayOption;
        bool _isUserAdminForThisGroup;
        #endregion

        #region Constructor
        public UserItemViewModel(PublicProfile item)
        {
            SetupForRuntimePlatform();
            ThisUser = item;
            DisplayMenuCommand = new DelegateCommand(DisplayMenu, CanDisplayMenu);
            ShowItemCommand = new DelegateCommand(ShowItem, CanShowItem);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// iOS puts height into the first song row and the comment row, while other platforms move
        /// it to the last song row instead. Android and the default branch differ only in button
        /// border and comment margin, the default using a red 1-unit border.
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
                    RuntimeButtonBorderWidth = 0.0;
                    RuntimeButtonOpacity = 0.1;
                    RuntimeCommentMargin = "10,5,5,30";

                    break;

                case Device.Android:
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;

                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0.0;
                    RuntimeButtonOpacity = 0.0;
                    RuntimeCommentMargin = "10,5,5,0";
                    break;

                default:
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;

                    RuntimeButtonBorderColor = Color.Red;
                    RuntimeButtonBorderWidth = 1.0;
                    RuntimeButtonOpacity = 0.1;
                    RuntimeCommentMargin = "10,5,5,20";
                    break;
            }
        }

        public double RuntimeSongFirstRowHeight
        {
            set { SetProperty(ref _runtimeSongFirstRowHeight, value); }
            get { return _runtimeSongFirstRowHeight; }
        }

        public double RuntimeSongLastRowHeight
        {
            set { SetProperty(ref _runtimeSongLastRowHeight, value); }
            get { return _runtimeSongLastRowHeight; }
        }

        public double RuntimeCommentRowHeight
        {
            set { SetProperty(ref _runtimeCommentRowHeight, value); }
            get { return _runtimeCommentRowHeight; }
        }

        public Color RuntimeButtonBorderColor
        {
            set { SetProperty(ref _runtimeButtonBorderColor, value); }
            get { return _runtimeButtonBorderColor; }
        }

        public double RuntimeButtonBorderWidth
        {
            set { SetProperty(ref _runtimeButtonBorderWidth, value); }
            get { return _runtimeButtonBorderWidth; }
        }

        public double RuntimeButtonOpacity
        {
            set { SetProperty(ref _runtimeButtonOpacity, value); }
            get { return _runtimeButtonOpacity; }
        }

        public string RuntimeCommentMargin
        {
            set { SetProperty(ref _runtimeCommentMargin, value); }
            get { return _runtimeCommentMargin; }
        }

        public PublicProfile ThisUser
        {
            set {  SetProperty(ref _user, value);  }
            get { return _user; }
        }

        public Group GroupForThisUser
        {
            set { SetProperty(ref _groupForThisUser, value); }
            get { return _groupForThisUser; }
        }

        public bool IsUserAdminForThisGroup
        {
            set { SetProperty(ref _isUserAdminForThisGroup, value); }
            get { return _isUserAdminForThisGroup; }
        }

        public GroupDisplayOption ThisGroupDisplayOption
        {
            set { SetProperty(ref _thisGroupDisplayOption, value); }
            get { return _thisGroupDisplayOption; }
        }

        public ITordevoAPIService APIService
        {
            set { SetProperty(ref _apiService, value); }
            get { return _apiService; }
        }

        public IPageDialogService PageDialogService
        {
            set { SetProperty(ref _pageDialogService, value); }
            get { return _pageDialogService; }
        }

        public INavigationService NavigationService
        {
            set { SetProperty(ref _navigationService, value); }
            get { return _navigationService; }
        }
        #endregion

        #region CommandMethods

        /// <summary>
        /// Does nothing without a dialog service. The two Show options only inform the user and set
        /// userAction to an empty string, so neither action branch below runs. Any other option
        /// falls back to offering both Add and Remove.
        /// </summary>
        async void DisplayMenu()
        {
            if(PageDialogService != null)
            {
                string userAction;
                if(ThisGroupDisplayOption == GroupDisplayOption.RemoveUser)
                {
                    userAction = await PageDialogService.DisplayActionSheetAsync("Select Option", "Cancel", null,"Remove from Group");
                }else if(ThisGroupDisplayOption == GroupDisplayOption.AddUser)
                {
                    userAction = await PageDialogService.DisplayActionSheetAsync("Select Option", "Cancel", null, "Add to Group");
                }else if(ThisGroupDisplayOption == GroupDisplayOption.ShowGroupAdmin)
                {
                    userAction = "";
                    await PageDialogService.DisplayAlertAsync("Group Admin","The Group Admin cannot be changed.","Ok");
                }else if(ThisGroupDisplayOption == GroupDisplayOption.ShowGroupUser)
                {
                    userAction = "";
                    await PageDialogService.DisplayAlertAsync("Group Member", "Only the Group Admin can change this user.", "Ok");
                }
                else
                {
                    userAction = await PageDialogService.DisplayActionSheetAsync("Select Option", "Cancel", null, "Add to Group", "Remove from Group");
                }

                // The compared strings must match the sheet captions exactly; Cancel or dismissal
                // matches neither.
                if (userAction == "Add to Group")
                {
                    if(ThisUser != null)
                    {
                        if(_navigationService != null)
                        {
                            // The user object is passed under the key "user" to SelectGroupPage,
                            // which does the group choice.
                            NavigationParameters param = new NavigationParameters();
                            param.Add("user", this.ThisUser);
                            await _navigationService.NavigateAsync("SelectGroupPage", param);                          
                        }
                        
                    }
                    
                }
                else if (userAction == "Remove from Group")
                {
                    try
                    {
                        if(this.APIService != null)
                        {
                            // This needs GroupForThisUser to be set, otherwise reading Name fails;
                            // the catch then tells the user, as a refused removal does.
                            if (!await this.APIService.RemoveUserFromGroupAsync(this.GroupForThisUser.Name, this.ThisUser))
                                await PageDialogService.DisplayAlertAsync("Remove from Group", $"{ThisUser.UserName} could not be removed.", "Ok");

                        }
                    }
                    
                    catch (Exception e)
                    {
                        string test = e.Message;
                        await PageDialogService.DisplayAlertAsync("Remove from Group", $"{ThisUser.UserName} could not be removed.", "Ok");

                    }
                    
                }
            }


        }

        bool CanDisplayMenu()
        {
            bool result = false;
            if(ThisUser != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The chosen user's name travels through the shared API service rather than through
        /// navigation parameters, so it is assigned before navigating. Nothing happens unless both
        /// the navigation and API services have been assigned.
        /// </summary>
        void ShowItem()
        {
            if(ThisUser != null)
            {
                if(_navigationService != null && _apiService != null)
                {
                    _apiService.OtherUserName = ThisUser.UserName;
                    _navigationService.NavigateAsync("OtherUsersProfilePage");
                }
            }
        }

        /// <summary>
        /// True only when a user is set.
        /// </summary>
        bool CanShowItem()
        {
            bool result = false;

            if (ThisUser != null)
            {
                result = true;
            }
            return result;
        }
        #endregion

        #region Command Properties

        /// <summary>
        /// Created in the constructor and bound by the row's view; each pairs an action with its
        /// can-execute check above.
        /// </summary>
        public DelegateCommand DisplayMenuCommand { set; get; }
        public DelegateCommand ShowItemCommand { set; get; }
        #endregion
    }
}
