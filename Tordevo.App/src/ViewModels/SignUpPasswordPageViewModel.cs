/*
 * Finishes sign-up. The user enters a password twice, and Submit checks that both match and fills
 * a new profile from the values earlier steps passed in plus the password. It then asks the API
 * service to accept the password, create the account and create the profile, stopping at the first
 * failure with a message. On success it reports the sign-up to an analytics service if one is
 * registered, and Login resets stored preferences, records the logged-in user and password, and
 * restarts navigation at the startup page. A flag keeps a second Submit from starting while the
 * first is still awaiting.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Tordevo.API;
using Tordevo.App.Interfaces;
using Tordevo.Data;
using Xamarin.Essentials;
using FFImageLoading;
using FFImageLoading.Cache;

namespace Tordevo.App.ViewModels
{
    public class SignUpPasswordPageViewModel : BindableBase, INavigationAware
    {
        INavigationService _navigationService;
        ITordevoAPIService _apiService;

        public SignUpPasswordPageViewModel(ITordevoAPIService apiService, INavigationService navigationService)
        {
            _navigationService = navigationService;
            _apiService = apiService;

            IsBusy = false;

            GoBackCommand = new DelegateCommand(GoBack);
            SubmitCommand = new DelegateCommand(Submit, CanSubmit);
            LoginCommand = new DelegateCommand(GoLogin);

            // The profile that Submit fills; it is created once, so a retry after a failure
            // overwrites the same object's fields.
            NewUserProfile = new Profile();

        }


        async void GoBack()
        {
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Example: "abc" in both fields gives true; either field empty, or the mismatch error
        /// showing, gives false.
        /// </summary>
        bool CanSubmit()
        {
            return !String.IsNullOrEmpty(PasswordEntry) &&
                !String.IsNullOrEmpty(ReEnterPasswordEntry) &&
                    !PasswordConfirmErrorIsVisible;
        }

        async void GoLogin()
        {
            await _navigationService.NavigateAsync("LoginPage");
        }

        /// <summary>
        /// Set for the whole Submit attempt, across its awaits, so a second tap during the API
        /// calls falls through the check below and does nothing.
        /// </summary>
        bool _submitActive;
        async void Submit()
        {
            // Both values are trimmed by their setters, so "pw " and "pw" are equal here.
            if (ReEnterPasswordEntry == PasswordEntry)
            {
                PasswordConfirmErrorIsVisible = false;
                ErrorMessage = "";
            }
            else
            {
                PasswordConfirmErrorIsVisible = true;
                ErrorMessage = "Password Confirm does not match Password";
                // Returning here, before the busy flag and guard are touched, means a mismatch
                // never reaches the API.
                return;
            }


            if (!_submitActive)
            {
                _submitActive = true;
                _apiService.ResetAPI();
                IsBusy = true;

                // Set profile information
                NewUserProfile.FirstName = prevParams.GetValue<String>("firstName");
                NewUserProfile.LastName = prevParams.GetValue<String>("lastName");
                NewUserProfile.Email = prevParams.GetValue<String>("email");
                NewUserProfile.PublicProfileInfo.UserName = prevParams.GetValue<String>("username");
                NewUserProfile.Password = PasswordEntry;

                // The password check returns its bool directly and is not awaited.
                if (_apiService.PasswordAcceptableAsync(NewUserProfile.Password))
                {
                    PasswordErrorIsVisible = false;
                    ErrorMessage = "";

                    // Account creation uses only the user name, password and email; the profile
                    // with both names is sent afterwards, and only if this call succeeds.
                    if (await _apiService.SignupAsync(NewUserProfile.PublicProfileInfo.UserName, NewUserProfile.Password, NewUserProfile.Email))
                    {
                        // The cast matches the Profile type that the constructor stored in this
                        // IProfile property.
                        if (await _apiService.CreateUserProfileAsync((Profile)NewUserProfile))
                        {
                            // DependencyService.Get returns null when no implementation is
                            // registered, so both calls are null-conditional and sign-up goes on
                            // without analytics.
                            IFirebaseAnalyticsService remoteAnalyticsService = DependencyService.Get<IFirebaseAnalyticsService>();
                            remoteAnalyticsService?.SetUserId(this.NewUserProfile.PublicProfileInfo.UserName);
                            remoteAnalyticsService?.LogEvent("sign_up");

                            ErrorMessage = "Signup Successful. Logging you in...";
                            // Hiding Finish and Back keeps the user from resubmitting or leaving
                            // while Login runs.
                            FinishButtonIsVisible = false;
                            BackButtonIsVisible = false;
                            IsBusy = false;
                            // Login is async void and not awaited, so the lines after this branch
                            // reset IsBusy and the guard while Login may still be running.
                            Login();
                        }
                        else
                        {
                            ErrorMessage = "Unable to Create Profile";
                            // Each failure path shows Back and Finish again, so the user can
                            // correct the input and retry.
                            BackButtonIsVisible = true;
                            FinishButtonIsVisible = true;
                        }
                    }
                    else
                    {
                        ErrorMessage = "Unable to Sign Up";
                        BackButtonIsVisible = true;
                        FinishButtonIsVisible = true;

                    }
                }
                else
                {
                    PasswordErrorIsVisible = true;
                    ErrorMessage = "Password is not acceptable";
                    BackButtonIsVisible = true;
                    FinishButtonIsVisible = true;
                }

                // Reached by every path past the guard, which releases the guard for the next
                // attempt.
                IsBusy = false;
                _submitActive = false;
            }
        }

        /// <summary>
        /// Prepares a fresh session. Per-user preference keys are reset, and the in-memory image
        /// cache is cleared so images from an earlier session are not reused. The logged-in flag,
        /// password and user name are then stored. The leading "/" in "/StartupPage" makes Prism
        /// replace the whole navigation stack, so Back cannot return to the sign-up pages.
        /// </summary>
        async void Login()
        {
            Preferences.Set("ARNUpdateIsNeeded_Key", true);
            Preferences.Set("IsTestMode_Key", false);
            Preferences.Set("PushNotificationsARN_Key", "");
            Preferences.Set("PushNotificationsToken_Key", "");
            Preferences.Set("TutorialHasBeenShown_Key", false);
            await ImageService.Instance.InvalidateCacheAsync(CacheType.Memory);

            Preferences.Set("IsLoggedIn_Key", true);
            // The stored password is the trimmed PasswordEntry, the same value that was sent to
            // the API.
            await StartupPageViewModel.StorePasswordAsync(PasswordEntry);
            Preferences.Set("LoggedInUserName_Key", NewUserProfile.PublicProfileInfo.UserName);

            IsBusy = true;
            UpdateCommands();

            await _navigationService.NavigateAsync("/StartupPage");

            IsBusy = false;
        }

        #region NAVIGATION

        INavigationParameters prevParams;

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Overwritten on every arrival rather than kept from the first arrival.
            prevParams = parameters;
        }

        #endregion

        #region Commands

        // Command Enablers

        void UpdateCommands()
        {
            // Called by the password setters and by Login, so the Submit button re-reads
            // CanSubmit.
            SubmitCommand.RaiseCanExecuteChanged();
        }

        public DelegateCommand GoBackCommand { get; set; }
        public DelegateCommand SubmitCommand { get; set; }
        public DelegateCommand LoginCommand { get; set; }

        #endregion

        #region Properties

        bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                SetProperty(ref _isBusy, value);
            }
        }
        

        IProfile _newUserProfile;
        public IProfile NewUserProfile
        {
            get
            {
                return _newUserProfile;
            }
            set
            {
                SetProperty(ref _newUserProfile, value);
            }
        }

        /// <summary>
        /// Finish and Back start visible; only a successful Submit hides them.
        /// </summary>
        bool _finishIsVisible = true;
        public bool FinishButtonIsVisible
        {
            get
            {
                return _finishIsVisible;
            }
            set
            {
                SetProperty(ref _finishIsVisible, value);
            }
        }

        bool _loginIsVisible;
        public bool LoginButtonIsVisible
        {
            get
            {
                return _loginIsVisible;
            }
            set
            {
                SetProperty(ref _loginIsVisible, value);
            }
        }
        
        // ENTRY FIELDS
        string _firstNameEntry;
        public String FirstNameEntry
        {
            get
            {
                return _firstNameEntry;
            }
            set
            {
                SetProperty(ref _firstNameEntry, value.Trim());
            }
        }

        string _lastNameEntry;
        public String LastNameEntry
        {
            get
            {
                return _lastNameEntry;
            }
            set
            {
                SetProperty(ref _lastNameEntry, value.Trim());
            }
        }

        string _emailEntry;
        public String EmailEntry
        {
            get
            {
                return _emailEntry;
            }
            set
            {
                SetProperty(ref _emailEntry, value.Trim());
            }
        }

        string _userNameEntry;
        public String UserNameEntry
        {
            get
            {
                return _userNameEntry;
            }
            set
            {
                String result = value.Trim();
                result = result.ToLower();
                SetProperty(ref _userNameEntry, result);
            }
        }

        string _passwordEntry;
        public String PasswordEntry
        {
            get
            {
                return _passwordEntry;
            }
            // Trimming means leading and trailing spaces are never part of the password sent to
            // the API or stored at login.
            set
            {
                SetProperty(ref _passwordEntry, value.Trim());
                UpdateCommands();
            }
        }

        string _reEnterPasswordEntry;
        public String ReEnterPasswordEntry
        {
            get
            {
                return _reEnterPasswordEntry;
            }
            set
            {
                // Any edit to the confirmation clears the mismatch error, which is what lets
                // CanSubmit return true again after a failed match.
                SetProperty(ref _reEnterPasswordEntry, value.Trim());
                PasswordConfirmErrorIsVisible = false;
                ErrorMessage = "";
                UpdateCommands();
            }
        }

        string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                SetProperty(ref _errorMessage, value);
            }
        }

        bool _userNameErrorIsVisible;
        public bool UserNameErrorIsVisible
        {
            get
            {
                return _userNameErrorIsVisible;
            }
            set
            {
                SetProperty(ref _userNameErrorIsVisible, value);
            }
        }

        bool _passwordErrorIsVisible;
        public bool PasswordErrorIsVisible
        {
            get
            {
                return _passwordErrorIsVisible;
            }
            set
            {
                SetProperty(ref _passwordErrorIsVisible, value);
            }
        }

        bool _backButtonIsVisible = true;
        public bool BackButtonIsVisible
        {
            get
            {
                return _backButtonIsVisible;
            }
            set
            {
                SetProperty(ref _backButtonIsVisible, value);
            }
        }

        bool _passwordConfirmErrorIsVisible;
        public bool PasswordConfirmErrorIsVisible
        {
            get
            {
                return _passwordConfirmErrorIsVisible;
            }
            set
            {
                SetProperty(ref _passwordConfirmErrorIsVisible, value);
            }
        }
        #endregion

    }
}
