/*
 * Handles the last-name step in the same way as the first-name step. The entry is trimmed and
 * capitalised, and Next needs a non-empty value. Next adds "lastName" to a copy of the
 * first-arrival parameters before going to the username page.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;

namespace Tordevo.App.ViewModels
{
    public class SignUpLastNamePageViewModel : BindableBase, INavigationAware
    {
        INavigationService _navigationService;

        public SignUpLastNamePageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            GoBackCommand = new DelegateCommand(GoBack);
            NextCommand = new DelegateCommand(Next, CanGoNext);
        }

        async void GoBack()
        {
            await _navigationService.GoBackAsync();
        }

        async void Next()
        {
            // Each Next sends a copy, so a value changed after coming back replaces the old one.
            var nextParams = new NavigationParameters();
            // On first arrival these hold "email" and "firstName" from the two earlier steps.
            foreach (var entry in prevParams)
                nextParams.Add(entry.Key, entry.Value);
            nextParams.Add("lastName", LastNameEntry);
            await _navigationService.NavigateAsync("SignUpUsernamePage", nextParams);
        }

        bool CanGoNext()
        {
            return !String.IsNullOrEmpty(LastNameEntry);
        }

        #region Properties

        String _lastNameEntry;
        public String LastNameEntry
        {
            get
            {
                return _lastNameEntry;
            }
            set
            {
                // Trimmed before capitalising, so " de la cruz" becomes "De la cruz"; only index 0
                // is upper-cased.
                String result = value.Trim();
                // An input of only spaces trims to empty and skips the indexing, which leaves Next
                // disabled.
                if (!String.IsNullOrEmpty(result))
                {
                    result = Char.ToUpper(result[0]) + result.Substring(1);
                }

                // Can-execute is raised only when the stored value actually changes, which is what
                // re-enables Next once the first letter is typed.
                if (SetProperty(ref _lastNameEntry, result))
                {
                    NextCommand.RaiseCanExecuteChanged();
                }
            }
        }


        #endregion

        #region Commands

        public DelegateCommand NextCommand { get; set; }
        public DelegateCommand GoBackCommand { get; set; }

        #endregion

        #region Navigation Interface

        INavigationParameters prevParams;
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Coming back from the next step brings none of the earlier steps' values, so the
            // parameters of the first arrival stay.
            prevParams = prevParams ?? parameters;
        }

        #endregion

    }
}
