/*
 * Lets the signed-in user change their password after checking the old one against the locally
 * stored password. Three trimmed entry properties drive SubmitCommand: each change re-queries
 * CanSubmit, which needs all three entries non-empty and the two new ones equal. Submit compares
 * the old entry, tests the new one with the API service's acceptability check, asks the service to
 * change it for the profile's user name, and on success stores the new password locally; every
 * outcome shows an alert. The page goes back after any server attempt but stays put on the two
 * rejection paths.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Xamarin.Essentials;

namespace Tordevo.App.ViewModels
{
    public class ChangePasswordPageViewModel : BindableBase
    {
        #region Fields

        readonly ITordevoAPIService _apiService;
        readonly INavigationService _navigationService;
        readonly IPageDialogService _pageDialogService;
        private string _oldPasswordEntry;
        private string _newPasswordEntry;
        private string _newPasswordRepeatEntry;
        private bool _isBusy;

        #endregion

        #region Constructor

        public ChangePasswordPageViewModel(ITordevoAPIService apiService,
            INavigationService navigationService,
            IPageDialogService pageDialogService)
        {
            _apiService = apiService;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            // CanSubmit is the can-execute predicate, so a bound control stays disabled until the
            // entries pass it.
            SubmitCommand = new DelegateCommand(Submit, CanSubmit);
            CancelCommand = new DelegateCommand(Cancel);
            IsBusy = false;
        }

        #endregion

        #region Methods

        async void Submit()
        {
            IsBusy = true;
            UpdateCommands();
            // The old entry is checked against the password kept in StartupPageViewModel's local
            // store, not against the server.
            if (OldPasswordEntry != await StartupPageViewModel.GetStoredPasswordAsync())
            {
                await _pageDialogService.DisplayAlertAsync("Change Password", "Old Password is not correct.", "Ok");
            }
            else if (_apiService.PasswordAcceptableAsync(NewPasswordEntry))
            {
                if (await _apiService.ChangePasswordAsync(_apiService.UserProfile.PublicProfileInfo.UserName, NewPasswordEntry))
                {
                    // The local copy is replaced only after the server reports success, so later
                    // old-password checks match what the server holds.
                    await StartupPageViewModel.StorePasswordAsync(NewPasswordEntry);
                    await _pageDialogService.DisplayAlertAsync("Change Password", "Password Changed Successfully.", "Ok");
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync("Change Password", "Password was not changed! Please Try Again.", "Ok");
                }
                // Runs after both server success and failure, so a failed change still leaves the
                // page; only the wrong-old-password and unacceptable-password branches keep the
                // user here to retry.
                await _navigationService.GoBackAsync();
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Change Password", "Password is not acceptable.", "Ok");
            }
            UpdateCommands();
            IsBusy = false;
        }


        
        /// <summary>
        /// Example: old "a", new "b", repeat "b" gives true; repeat "B" or an empty old entry gives
        /// false, since the comparison is ordinal and case-sensitive.
        /// </summary>
        bool CanSubmit()
        {
            bool submitEnable = false;

            if (!string.IsNullOrEmpty(OldPasswordEntry)
                && !string.IsNullOrEmpty(NewPasswordEntry)
                && !string.IsNullOrEmpty(NewPasswordRepeatEntry)
                && (NewPasswordEntry == NewPasswordRepeatEntry))
            {
                submitEnable = true;
            }
            return submitEnable;
        }

        void Cancel()
        {
            _navigationService.GoBackAsync();
        }



        void UpdateCommands()
        {
            SubmitCommand.RaiseCanExecuteChanged();
        }



        #endregion

        #region Commands

        public DelegateCommand SubmitCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        #endregion

        #region Fields
        public string OldPasswordEntry
        {
            get => _oldPasswordEntry;
            set
            {
                // Values are trimmed before storing, so " pass " and "pass" are the same entry and
                // surrounding spaces never reach the comparison or the server.
                if (SetProperty(ref _oldPasswordEntry, value.Trim()))
                    SubmitCommand.RaiseCanExecuteChanged();
            }

        }


        public string NewPasswordEntry
        {
            get => _newPasswordEntry;
            set
            {
                if (SetProperty(ref _newPasswordEntry, value.Trim()))
                    SubmitCommand.RaiseCanExecuteChanged();
            }

        }



        public string NewPasswordRepeatEntry
        {
            get => _newPasswordRepeatEntry;
            set
            {
                if (SetProperty(ref _newPasswordRepeatEntry, value.Trim()))
                    SubmitCommand.RaiseCanExecuteChanged();
            }

        }


        /// <summary>
        /// Set to true at the start of Submit and back to false at its end.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }



        #endregion
    }
}
