/*
 * Collects a username during sign-up and checks with the API that it is available. If it is, the
 * username is passed on to the password page along with the values that earlier sign-up steps sent
 * here. OnNavigatedTo keeps the parameters from the first arrival, and Next copies them and adds
 * the normalized username. While a check runs, _nextActive blocks repeat taps and IsBusy is true.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Tordevo.API;

namespace Tordevo.App.ViewModels
{
    public class SignUpUsernamePageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        INavigationService _navigationService;
        ITordevoAPIService _apiService;

        /// <summary>
        /// Holds the parameters of the first arrival on this page. OnNavigatedTo sets it once, and
        /// Next reads it each time.
        /// </summary>
        INavigationParameters prevParams;

        string _userNameEntry;
        bool _isBusy;
        bool _userNameErrorIsVisible;
        string _errorMessage = "";

        /// <summary>
        /// True from the start of Next until its check and any navigation finish. A second tap
        /// during that time does nothing.
        /// </summary>
        bool _nextActive;

        #region Public Properties
        public string UsernameEntry
        {
            get { return _userNameEntry; }
            set
            {
                // The value is trimmed and then lowercased before it is stored, so " Alice "
                // becomes "alice". Both the availability check and the value passed on use this
                // form.
                string str = value.Trim();
                str = str.ToLower();
                // SetProperty returns false when the normalized value equals the stored one, as
                // when only a trailing space is typed. Only a real change makes NextCommand check
                // again whether it can run.
                if (SetProperty(ref _userNameEntry, str))
                    NextCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public bool UserNameErrorIsVisible
        {
            get { return _userNameErrorIsVisible; }
            set { SetProperty(ref _userNameErrorIsVisible, value); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetProperty(ref _errorMessage, value); }
        }

        public DelegateCommand NextCommand { get; set; }
        public DelegateCommand GoBackCommand { get; set; }
        #endregion

        public SignUpUsernamePageViewModel(ITordevoAPIService apiService, INavigationService navigationService)
        {
            _navigationService = navigationService;

            _apiService = apiService;

            GoBackCommand = new DelegateCommand(GoBack);
            // CanGoNext decides whether Next can run, and the UsernameEntry setter asks for that
            // check again.
            NextCommand = new DelegateCommand(Next, CanGoNext);
        }

        async void GoBack()
        {
            await _navigationService.GoBackAsync();
        }

        async void Next()
        {
            if (_nextActive == false)
            {
                _nextActive = true;
                _apiService.ResetAPI();

                // IsBusy stays true through the availability check and through navigation if the
                // name is free.
                IsBusy = true;

                if (await _apiService.UserNameAvailableAsync(UsernameEntry))
                {
                    UserNameErrorIsVisible = false;
                    ErrorMessage = "";

                    // Copies the parameters received on arrival so values from earlier steps carry
                    // through, and a name changed after coming back replaces the old one.
                    var nextParams = new NavigationParameters();
                    foreach (var entry in prevParams)
                        nextParams.Add(entry.Key, entry.Value);
                    nextParams.Add("username", UsernameEntry);
                    await _navigationService.NavigateAsync("SignUpPasswordPage", nextParams);
                }
                else
                {
                    // When the name is taken, the error is shown and the page stays where it is.
                    UserNameErrorIsVisible = true;
                    ErrorMessage = "User Name is not available";
                }

                // Both flags are cleared on either branch, once navigation or the error display
                // has finished.
                IsBusy = false;
                _nextActive = false;
            }
        }

        bool CanGoNext()
        {
            // Input made only of spaces is empty after trimming, so it also keeps Next disabled.
            return !(String.IsNullOrEmpty(UsernameEntry));
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Coming back from the next step brings none of the earlier steps' values, so the
            // parameters of the first arrival stay.
            prevParams = prevParams ?? parameters;
        }
    }
}
