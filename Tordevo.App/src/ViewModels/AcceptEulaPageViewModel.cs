/*
 * Shows the user's agreement state and lets them open the EULA and privacy pages in the device
 * browser, accept all three terms, or decline. The constructor seeds the three checkbox flags from
 * the user profile already held by the API service. Accepting sends three updates in sequence,
 * each with the profile's user name and the string "true", then resets navigation to the main
 * tabbed page. Declining clears the saved login flag and resets navigation to the login page.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Tordevo.API;
using Xamarin.Essentials;

namespace Tordevo.App.ViewModels
{
    public class AcceptEulaPageViewModel : BindableBase
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;

        public AcceptEulaPageViewModel(ITordevoAPIService apiService, INavigationService navigationService)
        {
            _apiService = apiService;
            _navigationService = navigationService;

            ViewEulaCommand = new DelegateCommand(ViewEula);
            ViewPrivacyCommand = new DelegateCommand(ViewPrivacy);
            AcceptCommand = new DelegateCommand(Accept);
            DoNotAgreeCommand = new DelegateCommand(DoNotAgree);

            // The flags start from the profile already loaded in the API service, so a returning
            // user sees earlier choices; UserProfile must be set before this view model is built.
            EulaIsAccepted = _apiService.UserProfile.AcceptedEULA;
            PrivacyIsAccepted = _apiService.UserProfile.AcceptedPrivacy;
            Over13IsAccepted = _apiService.UserProfile.Over13;
        }

        async void ViewEula()
        {
            await OpenTordevoWebAsync("https://tordevo.example/index.php/tordevo-eula");
        }

        async void ViewPrivacy()
        {
            await OpenTordevoWebAsync("https://tordevo.example/index.php/privacy-policy");
        }

        /// <summary>
        /// Asks the platform launcher whether it can handle the address first; if it cannot,
        /// nothing opens and no message is shown.
        /// </summary>
        public async Task OpenTordevoWebAsync(string url)
        {

            if (await Launcher.CanOpenAsync(url))
                await Launcher.OpenAsync(url);
        }

        /// <summary>
        /// Each update is awaited in turn, and navigation runs only after the last one completes;
        /// "true" is sent for all three whatever the checkbox properties hold.
        /// </summary>
        async void Accept()
        {
            await _apiService.UpdateEULAAsync(_apiService.UserProfile.PublicProfileInfo.UserName, "true");
            await _apiService.UpdatePrivacyAsync(_apiService.UserProfile.PublicProfileInfo.UserName, "true");
            await _apiService.UpdateOver13Async(_apiService.UserProfile.PublicProfileInfo.UserName, "true");

            // The leading slash makes this an absolute navigation that replaces the page stack, so
            // Back cannot return here.
            await _navigationService.NavigateAsync("/MainTabbedPage");
        }

        async void DoNotAgree()
        {
            // Sets the saved login preference to false before leaving, so it no longer records a
            // logged-in session.
            Preferences.Set("IsLoggedIn_Key", false);
            await _navigationService.NavigateAsync("/LoginPage");
        }


        private bool _eulaIsAccepted;
        /// <summary>
        /// Each of the three setters notifies only when the value actually changes (SetProperty
        /// returns true) and then asks AcceptCommand to re-query whether it can run.
        /// </summary>
        public bool EulaIsAccepted
        {
            get => _eulaIsAccepted;
            set
            {
                if (SetProperty(ref _eulaIsAccepted, value))
                    AcceptCommand.RaiseCanExecuteChanged();
            }

        }

        private bool _privacyIsAccepted;
        public bool PrivacyIsAccepted
        {
            get => _privacyIsAccepted;
            set
            {
                if (SetProperty(ref _privacyIsAccepted, value))
                    AcceptCommand.RaiseCanExecuteChanged();
            }

        }


        private bool _Over13IsAccepted;
        public bool Over13IsAccepted
        {
            get => _Over13IsAccepted;
            set
            {
                if (SetProperty(ref _Over13IsAccepted, value))
                    AcceptCommand.RaiseCanExecuteChanged();
            }

        }


        public DelegateCommand ViewEulaCommand { get; set; }
        public DelegateCommand ViewPrivacyCommand { get; set; }
        public DelegateCommand AcceptCommand { get; set; }
        public DelegateCommand DoNotAgreeCommand { get; set; }
    }
}
