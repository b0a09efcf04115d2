/*
 * Drives the email step of sign-up. The bound entry is trimmed and lowercased as it is typed, Next
 * stays disabled while it is empty, and pressing Next runs IsValidEmail on it. A valid address
 * goes to the first-name page as the "email" navigation parameter, which starts the set of values
 * that later steps copy forward. An invalid one shows the error flag and message and stays on the
 * page.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Tordevo.App.ViewModels
{
    public class SignUpEmailPageViewModel : BindableBase
    {
        INavigationService _navigationService;

        public SignUpEmailPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            GoBackCommand = new DelegateCommand(GoBack);
            // CanGoNext is re-evaluated only when the EmailEntry setter raises can-execute-changed
            // after a real change of value.
            NextCommand = new DelegateCommand(Next, CanGoNext);
        }

        async void GoBack()
        {
            await _navigationService.GoBackAsync();            
        }

        async void Next()
        {
            if (IsValidEmail(EmailEntry))
            {
                EmailErrorIsVisible = false;
                ErrorMessage = "";
                var para = new NavigationParameters();
                para.Add("email", EmailEntry);
                await _navigationService.NavigateAsync("SignUpFirstNamePage", para);
            }
            else
            {
                EmailErrorIsVisible = true;
                ErrorMessage = "Invalid email format";
            }
        }

        bool CanGoNext()
        {
            return !String.IsNullOrEmpty(EmailEntry);
        }

        #region Properties

        // Entry Fields

        String _emailEntry;
        public String EmailEntry
        {
            get
            {
                return _emailEntry;
            }
            set
            {
                String result = value.Trim();
                result = result.ToLower();
                if (SetProperty(ref _emailEntry, result))
                {
                    NextCommand.RaiseCanExecuteChanged();
                }
            }
        }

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

        // Error Fields

        bool _userNameErrorIsVisible;
        public bool EmailErrorIsVisible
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

        string _errorMessage = "";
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

        #endregion

        public DelegateCommand NextCommand { get; set; }
        public DelegateCommand GoBackCommand { get; set; }

        /// <summary>
        /// Returns false for null, empty or whitespace input, for a domain the IDN conversion
        /// rejects, and for a regex timeout; otherwise the result is the shape check at the end.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            try
            {
                // Normalize the domain
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper,
                                      RegexOptions.None, TimeSpan.FromMilliseconds(200));

                // Examines the domain part of the email and normalizes it.
                string DomainMapper(Match match)
                {
                    // Use IdnMapping class to convert Unicode domain names.
                    var idn = new IdnMapping();

                    // Pull out and process domain name (throws ArgumentException on invalid)
                    var domainName = idn.GetAscii(match.Groups[2].Value);

                    // Rebuilds the match as "@" plus the ASCII domain, so a Unicode domain is
                    // checked in its "xn--" form by the pattern below.
                    return match.Groups[1].Value + domainName;
                }
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            try
            {
                return Regex.IsMatch(email,
                    @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
