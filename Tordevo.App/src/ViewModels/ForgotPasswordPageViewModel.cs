/*
 * Drives a forgot-password form. The user enters a name, Submit passes it to the API service's
 * ResetPasswordAsync and shows either a success or a failure message, and Cancel navigates back.
 * Submit is enabled only while the trimmed entry is non-empty. While a reset is awaited, a guard
 * flag and the hidden entry keep a second submit from starting.
 */
using System;
using System.Runtime.CompilerServices;
using Tordevo.API;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace Tordevo.App.ViewModels
{
    public class ForgotPasswordPageViewModel : BindableBase
    {
        bool _isBusy;
        bool _passwordResetIsVisible;
        bool _passwordResetFailIsVisible;
        /// <summary>
        /// This is the only visibility flag that starts true, so the entry is shown first and both
        /// result messages are hidden.
        /// </summary>
        bool _userEntryIsVisible = true;

        ITordevoAPIService _apiService;
        INavigationService _navigationService;

        string _errorMessage;
        /// <summary>
        /// It starts as an empty string, so CanSubmit is false from the start and the setter is not
        /// run during construction.
        /// </summary>
        string _userNameEntry = "";
        bool _submitActive;
        bool _cancelActive;

        public ForgotPasswordPageViewModel(ITordevoAPIService apiService, INavigationService navigationService)
        {
            _apiService = apiService;
            _navigationService = navigationService;

            SubmitCommand = new DelegateCommand(Submit, CanSubmit);
            CancelCommand = new DelegateCommand(Cancel);

            PasswordResetIsVisible = false;
            PasswordResetFailIsVisible = false;

            IsBusy = false;
        }

        async void Submit()
        {
            // A call that arrives while an earlier submit is still awaiting returns here without
            // doing anything.
            if (!_submitActive)
            {
                _submitActive = true;
                IsBusy = true;
                UserEntryIsVisible = false;
                // CanSubmit checks only the entry text, so this re-query leaves Submit enabled;
                // the _submitActive flag is what actually blocks re-entry.
                UpdateCommands();

                // Exactly one of the two result messages is left visible, and a later submit
                // switches between them.
                if (await _apiService.ResetPasswordAsync(UserNameEntry))
                {
                    PasswordResetIsVisible = true;
                    PasswordResetFailIsVisible = false;
                }
                else
                {
                    PasswordResetFailIsVisible = true;
                    PasswordResetIsVisible = false;
                }

                UpdateCommands();
                IsBusy = false;
                UserEntryIsVisible = true;
                _submitActive = false;
            }
        }

        /// <summary>
        /// An entry such as " bob " is stored trimmed as "bob" and allows submitting. An entry of
        /// only spaces is stored as an empty string and does not.
        /// </summary>
        bool CanSubmit()
        {
            bool canSubmit = false;
            if (!string.IsNullOrEmpty(UserNameEntry))
            {
                canSubmit = true;
            }
            return canSubmit;
        }

        async void Cancel()
        {
            // Works the same way as the Submit guard, so repeated taps cannot trigger a second
            // GoBackAsync while the first is pending.
            if (!_cancelActive)
            {
                _cancelActive = true;
                await _navigationService.GoBackAsync();
                _cancelActive = false;
            }
        }

        void UpdateCommands()
        {
            SubmitCommand.RaiseCanExecuteChanged();
        }

        public DelegateCommand SubmitCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        public string UserNameEntry
        {
            get => _userNameEntry;
            set
            {
                // Input is stored trimmed, so surrounding spaces never reach the reset call, and a
                // null value would throw at Trim. Raising CanExecuteChanged only on a real change
                // keeps the Submit button's enabled state matched to the text.
                if (SetProperty(ref _userNameEntry, value.Trim()))
                {
                    SubmitCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// The entry and its buttons give way to the busy indicator while a reset is sent.
        /// </summary>
        public bool UserEntryIsVisible
        {
            get => _userEntryIsVisible;
            set => SetProperty(ref _userEntryIsVisible, value);
        }

        public bool PasswordResetIsVisible
        {
            get => _passwordResetIsVisible;
            set => SetProperty(ref _passwordResetIsVisible, value);
        }

        public bool PasswordResetFailIsVisible
        {
            get => _passwordResetFailIsVisible;
            set => SetProperty(ref _passwordResetFailIsVisible, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

    }
}
