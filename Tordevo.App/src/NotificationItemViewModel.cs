/*
 * Wraps one Notification for a list row. It builds a display message from the notification's type
 * and date, and offers two commands: one opens the other user's profile and one opens the notified
 * post. The API, dialog and navigation services are not passed to the constructor; the owner
 * assigns them through the properties, and each command does nothing while its navigation service
 * is null. Both handlers are async void and use a busy flag, so repeated taps are ignored while
 * one is still awaiting. Layout values are set per platform with the same values as the other item
 * view models here.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.Data;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Tordevo.App
{
    public class NotificationItemViewModel : BindableBase
    {
        private double _runtimeSongFirstRowHeight;
        private double _runtimeSongLastRowHeight;
        private double _runtimeCommentRowHeight;
        private Color _runtimeButtonBorderColor;
        private double _runtimeButtonBorderWidth;
        private double _runtimeButtonOpacity;
        private string _runtimeCommentMargin;
        private Notification _notification;
        private ITordevoAPIService _apiService;
        private IPageDialogService _pageDialogService;
        private INavigationService _navigationService;
        private string _notifyTypeMessage;
        private bool _showUserActive;
        private bool _showPostActive;

        public NotificationItemViewModel(Notification item)
        {
            SetupForRuntimePlatform();
            ThisNotification = item;
            // The can-execute delegates are evaluated when a bound control queries the command.
            // Nothing in this class calls RaiseCanExecuteChanged, so they reflect the notification
            // as it stands at that moment.
            ShowUserCommand = new DelegateCommand(ShowUser, CanShowUser);
            ShowPostCommand = new DelegateCommand(ShowPost, CanShowPost);
            // A type not listed below leaves msg empty, so the message becomes only the bracketed
            // date.
            var msg = "";
            switch (ThisNotification.NotifyType)
            {
                case NotificationType.Comment:
                    msg = "Commented on your post";
                    break;
                case NotificationType.Like:
                    msg = "Liked your post";
                    break;
                case NotificationType.Share:
                    msg = "Shared your post";
                    break;
                case NotificationType.TaggedUser:
                    msg = "Tagged you in a post";
                    break;
                case NotificationType.FollowUser:
                    msg = "Followed you";
                    break;
                case NotificationType.Welcome:
                    msg = "Welcome to Tordevo!";
                    break;
                case NotificationType.AddedToGroup:
                    msg = "You have been added to a group";
                    break;
            }
            // Every type but Welcome gets its creation date appended. For example, a Like becomes
            // "Liked your post (" + DateCreated + ")", with the date in whatever form its ToString
            // gives.
            if (ThisNotification.NotifyType != NotificationType.Welcome)
                NotifyTypeMessage = msg + " (" + ThisNotification.DateCreated + ")";
            else
                NotifyTypeMessage = msg;
        }

        private void SetupForRuntimePlatform()
        {
            // Only the exact strings "iOS" and "Android" get their own branch; everything else
            // takes the default, which also sets a red 1-unit border.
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

        public Notification ThisNotification
        {
            get { return _notification; }
            set { SetProperty(ref _notification, value); }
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

        public string NotifyTypeMessage
        {
            get { return _notifyTypeMessage; }
            set { SetProperty(ref _notifyTypeMessage, value); }
        }

        private async void ShowUser()
        {
            // The flag is set before the first await and cleared in finally. A second tap during
            // navigation or the profile fetch therefore returns at once, and an exception cannot
            // leave the flag set.
            if (!_showUserActive)
            {
                _showUserActive = true;
                try
                {
                    if (_navigationService != null)
                    {
                        // The name is stored on the shared API service before navigating; the
                        // reload path below reads it back from there.
                        _apiService.OtherUserName = ThisNotification.OtherUserName;
                        // GetNavigationUriPath describes the current navigation stack, and a
                        // substring test decides whether a profile page is already showing.
                        var currentUri = _navigationService.GetNavigationUriPath();
                        // If a profile page is already showing, the code fetches the profile for
                        // the new name through the API service instead of pushing a second profile
                        // page.
                        if (!currentUri.Contains("OtherUsersProfilePage"))
                            await _navigationService.NavigateAsync("OtherUsersProfilePage");
                        else
                            await _apiService.GetOtherUserProfileAsync(_apiService.OtherUserName);
                    }
                }
                catch (Exception)
                {
                    // A failed reload or navigation leaves the notification as it was; the next
                    // tap tries again.
                }
                finally
                {
                    _showUserActive = false;
                }
            }
        }

        /// <summary>
        /// True only when there is a notification with a non-blank other user name; null, "" or "
        /// " all disable the command.
        /// </summary>
        private bool CanShowUser()
        {
            var result = false;
            if (ThisNotification != null && !String.IsNullOrWhiteSpace(ThisNotification.OtherUserName))
                result = true;
            return result;
        }

        private async void ShowPost()
        {
            // Uses the same re-entry guard as ShowUser: the flag is set before any await and
            // cleared in finally, which also runs on the early return after a failed fetch.
            if (!_showPostActive)
            {
                _showPostActive = true;
                try
                {
                    if (NavigationService != null)
                    {
                        // The fetch stores its result on the API service; NotificationPost is read
                        // next, so the order of these two lines matters. A failed fetch would leave
                        // an earlier post there, so nothing is opened.
                        if (!await APIService.GetSinglePostAsync(ThisNotification.PostID))
                            return;
                        // The fetched post is wrapped in a new PostItemViewModel. That view
                        // model's constructor takes only the post, so it is then given this item's
                        // three services.
                        var vm = new PostItemViewModel(APIService.NotificationPost);
                        vm.APIService = APIService;
                        vm.NavigationService = NavigationService;
                        vm.PageDialogService = PageDialogService;
                        var navParams = new NavigationParameters();
                        navParams.Add("post", vm);
                        // forEdit is always false from here.
                        navParams.Add("forEdit", false);
                        await NavigationService.NavigateAsync("FullPostPage", navParams);
                    }
                }
                catch (Exception)
                {
                    // A failed fetch or navigation opens nothing; the next tap tries again.
                }
                finally
                {
                    _showPostActive = false;
                }
            }
        }

        /// <summary>
        /// Enabled whenever the notification carries a PostID. Whether the post can actually be
        /// fetched is found out only when ShowPost calls the API.
        /// </summary>
        private bool CanShowPost()
        {
            var result = false;
            if (ThisNotification.PostID != null)
                result = true;
            return result;
        }

        /// <summary>
        /// Created in the constructor with CanShowUser as its can-execute check.
        /// </summary>
        public DelegateCommand ShowUserCommand { get; set; }

        public DelegateCommand ShowPostCommand { get; set; }
    }
}
