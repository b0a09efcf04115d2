/*
 * Backs the sign-in page: checks the entered credentials through the shared API service, then
 * loads the user's data and routes to the tutorial, the EULA page or the main tabs. While a
 * command runs, IsBusy is set and UpdateCommands re-queries all three commands so none can start
 * again. Changes to the service's "IsConnected" set or clear the failure message shown under the
 * form. On arrival, a stored logged-in preference skips the form entirely.
 */
using System;
using Prism.Navigation;
using Prism.Mvvm;
using Prism.Services;
using Prism.Commands;
using Tordevo.API;

using Xamarin.Forms;
using Xamarin.Essentials;

namespace Tordevo.App.ViewModels
{
    public class LoginPageViewModel : BindableBase, INavigationAware, INavigatedAware, IDestructible
    {
        private readonly ITordevoAPIService _apiService;
        private readonly INavigationService _navigationService;

        string _version = "";
        string _userNameEntry = "";
        string _passwordEntry = "";
        bool _loginFailure = false;
        string _loginFailureMessage = "";
        bool _isBusy;
        bool _testMode = false;

        public LoginPageViewModel(ITordevoAPIService apiService, INavigationService navigationService)
        {
            _apiService = apiService;
            _navigationService = navigationService;

            _apiService.PropertyChanged += _apiService_PropertyChanged;

            LoginCommand = new DelegateCommand(Login, CanLogin);
            SignUpCommand = new DelegateCommand(SignUp, CanSignUp);
            ForgotPasswordCommand = new DelegateCommand(ForgotPassword, CanForgotPassword);

            TordevoVersion = TordevoAPIStrings.TordevoVersion;
            TestModeMessageIsVisible = Preferences.Get("IsTestMode_Key", false);
        }

        void _apiService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsConnected")
            {
                // When the connection returns, any failure message is cleared, including a
                // wrong-password one; when it drops, the connection message is shown unless a
                // failure is already displayed.
                if(_apiService.IsConnected)
                {
                    if(LoginFailure == true)
                    {
                        LoginFailureMessage = "";
                        LoginFailure = false;
                    }
                }
                else
                {
                    if(LoginFailure != true)
                    {
                        LoginFailureMessage = "Unable to connect to server...";
                        LoginFailure = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the feed paging before reloading, and fetches blocked users and hidden posts
        /// ahead of the feed request. Login calls it without awaiting, so its calls interleave with
        /// Login's own awaits.
        /// </summary>
        async void RefreshGeneralFeed()
        {
            _apiService.GeneralfeedIndex = 0;
            _apiService.ReachedGeneralfeedEnd = false;
            await _apiService.GetBlockedUserAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
            await _apiService.GetHiddenPostAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
            await _apiService.GetGeneralFeedAsync(_apiService.UserProfile.PublicProfileInfo.UserName, _apiService.UserProfile.AllowExplicitContent);
            await _apiService.CheckLikesAsync(_apiService.UserProfile.PublicProfileInfo.UserName, "Home");
        }

        /// <summary>
        /// Same pattern for the user's own posts: paging is reset, then the posts are fetched, then
        /// their likes are checked.
        /// </summary>
        async void RefreshUserPosts()
        {
            _apiService.ProfilePostsIndex = 0;
            _apiService.ReachedProfilePostsEnd = false;
            await _apiService.GetPostAsync(_apiService.UserProfile.PublicProfileInfo.UserName, _apiService.UserProfile.AllowExplicitContent);
            await _apiService.CheckLikesAsync(_apiService.UserProfile.PublicProfileInfo.UserName, "Global");
        }

        #region Commands

        public DelegateCommand LoginCommand { get; set; }
        async void Login()
        {
            // Set before the first await so CanLogin, CanSignUp and CanForgotPassword all return
            // false during the request.
            IsBusy = true;
            UpdateCommands();

            if (_apiService.IsConnected)
            {
                if (await _apiService.LoginAsync(UserNameEntry, PasswordEntry))
                {
                    // A successful LoginAsync is not enough; the profile must also report logged
                    // in before any data is loaded.
                    if (_apiService.UserProfile.IsLoggedIn)
                    {
                        await _apiService.UpdateFollowersCountAsync(UserNameEntry);
                        if (await _apiService.GetUserProfileAsync(UserNameEntry))
                        {
                            // These preferences are what OnNavigatedTo reads on a later visit to
                            // skip the form.
                            Preferences.Set("IsLoggedIn_Key", true);
                            Preferences.Set("LoggedInUserName_Key", UserNameEntry);
                            await StartupPageViewModel.StorePasswordAsync(PasswordEntry);
                            // Not awaited, so the feed and post refreshes run alongside the
                            // playlist, group, notification and follower loads below.
                            RefreshGeneralFeed();
                            RefreshUserPosts();
                            await _apiService.GetPlaylistAsync(UserNameEntry);
                            await _apiService.GetUserGroupListAsync(UserNameEntry);
                            await _apiService.GetNotificationsAsync(UserNameEntry);
                            await _apiService.GetUsersIFollowAsync(UserNameEntry, false);
                            await _apiService.GetUsersFollowMeAsync(UserNameEntry, false);
                            await _apiService.GetTopFollowersAsync();
                            // The push endpoint kept in preferences is copied onto the service
                            // before UpdateArnEndPointAsync sends it for this user.
                            _apiService.PushNotificationARN = Preferences.Get("PushNotificationsARN_Key", "");
                            await _apiService.UpdateArnEndPointAsync(UserNameEntry);
                            // The tutorial opens only when the stored value is false; with no
                            // stored value the default of true skips it, and the EULA check is not
                            // made on the tutorial path.
                            if (!Preferences.Get("TutorialHasBeenShown_Key", true))
                            {
                                await _navigationService.NavigateAsync("TutorialCarouselPage");
                                Preferences.Set("TutorialHasBeenShown_Key", true);
                            }
                            else if (!_apiService.UserProfile.AcceptedEULA || !_apiService.UserProfile.AcceptedPrivacy)
                            {
                                // The leading slash makes this an absolute Prism navigation that
                                // replaces the stack, so back does not return to the login form.
                                await _navigationService.NavigateAsync("/AcceptEulaPage");
                            }
                            else
                            {
                                await _navigationService.NavigateAsync("/MainTabbedPage");
                            }
                        }
                    }
                }
                else
                {
                    LoginFailureMessage = "Login Failure. Check UserName and Password";
                }
                // The flag follows the profile's IsLoggedIn, so the message set above is shown
                // whenever the service did not mark the user as logged in.
                LoginFailure = !_apiService.UserProfile.IsLoggedIn;
            }
            else
            {
                LoginFailureMessage = "Unable to connect to server...";
                LoginFailure = true;
            }

            IsBusy = false;
            UpdateCommands();
        }
        bool CanLogin()
        {
            bool retVal = false;

            // Both fields must be non-empty after trimming, which the setters do, and no command
            // may be running.
            if (!String.IsNullOrEmpty(UserNameEntry) && !String.IsNullOrEmpty(PasswordEntry) && !IsBusy)
            {
                retVal = true;
            }

            return retVal;
        }

        public DelegateCommand SignUpCommand { get; set; }
        async void SignUp()
        {
            IsBusy = true;
            UpdateCommands();
            await _navigationService.NavigateAsync("SignUpEmailPage");
            IsBusy = false;
            UpdateCommands();
        }
        bool CanSignUp()
        {
            return !IsBusy;
        }

        public DelegateCommand ForgotPasswordCommand { get; set; }
        async void ForgotPassword()
        {
            IsBusy = true;
            UpdateCommands();
            await _navigationService.NavigateAsync("ForgotPasswordPage");
            IsBusy = false;
            UpdateCommands();
        }
        bool CanForgotPassword()
        {
            return !IsBusy;
        }

        void UpdateCommands()
        {
            LoginCommand.RaiseCanExecuteChanged();
            SignUpCommand.RaiseCanExecuteChanged();
            ForgotPasswordCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Properties

        public String TordevoVersion
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public String UserNameEntry
        {
            get => _userNameEntry;
            set
            {
                // Trimmed and lowercased before storing, so " User1 " is stored as "user1"; any
                // real change also hides an earlier failure message.
                string newValue = value.Trim();
                newValue = newValue.ToLower();
                if (SetProperty(ref _userNameEntry, newValue))
                {
                    LoginFailure = false;
                    LoginCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PasswordEntry
        {
            get => _passwordEntry;
            set
            {
                // Only trimmed, keeping case, so leading and trailing spaces are never part of the
                // password that is sent.
                string newValue = value.Trim();
                if (SetProperty(ref _passwordEntry, newValue))
                {
                    LoginFailure = false;
                    LoginCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Boolean LoginFailure
        {
            get => _loginFailure;
            set => SetProperty(ref _loginFailure, value);
        }
        public Boolean IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }
        public Boolean TestModeMessageIsVisible
        {
            get => _testMode;
            set => SetProperty(ref _testMode, value);
        }
        public String LoginFailureMessage
        {
            get => _loginFailureMessage;
            set => SetProperty(ref _loginFailureMessage, value);
        }
        #endregion

        #region Navigation
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // A stored logged-in flag sends the user straight on without credentials; the EULA
            // check uses whatever profile the service currently holds.
            if (Preferences.Get("IsLoggedIn_Key", false))
            {
                if (!_apiService.UserProfile.AcceptedEULA || !_apiService.UserProfile.AcceptedPrivacy)
                {
                    await _navigationService.NavigateAsync("/AcceptEulaPage");
                }
                else
                {
                    await _navigationService.NavigateAsync("/MainTabbedPage");
                }
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// The shared service outlives this page, so its handler goes with the page.
        /// </summary>
        public void Destroy()
        {
            _apiService.PropertyChanged -= _apiService_PropertyChanged;
        }


        #endregion Navigation

    }
}
