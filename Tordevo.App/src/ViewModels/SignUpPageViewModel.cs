/*
 * Opens the sign-up flow by offering a choice of sign-up methods, of which only the email button
 * is made visible. Choosing email pushes the email page with no parameters, so that page starts
 * the parameter set that later steps build on. GoBack returns to the page that opened this one.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;

namespace Tordevo.App.ViewModels
{
    public class SignUpPageViewModel : BindableBase
    {
        INavigationService _navigationService;

        public SignUpPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            // Each button command is built once here with no can-execute check, so all of them
            // stay enabled.
            UseEmailCommand = new DelegateCommand(UseEmail);
            UseFacebookCommand = new DelegateCommand(UseFacebook);
            UseAppleCommand = new DelegateCommand(UseApple);
            UseGoogleCommand = new DelegateCommand(UseGoogle);
            GoBackCommand = new DelegateCommand(GoBack);

            // Starting visibility: the email button is shown and the other three are hidden.
            EmailButtonIsVisible = true;
            FacebookButtonIsVisible = false;
            AppleButtonIsVisible = false;
            GoogleButtonIsVisible = false;

        }


        async void UseEmail()
        {
            // Relative navigation pushes the email page on top of this one, so its GoBack returns
            // here.
            await _navigationService.NavigateAsync("SignUpEmailPage");
        }

        void UseFacebook()
        {

        }

        void UseApple()
        {

        }

        void UseGoogle()
        {

        }

        async void GoBack()
        {
            // Pops this page off the navigation stack.
            await _navigationService.GoBackAsync();
        }


        #region Commands

        public DelegateCommand UseEmailCommand { get; set; }
        public DelegateCommand UseFacebookCommand { get; set; }
        public DelegateCommand UseAppleCommand { get; set; }
        public DelegateCommand UseGoogleCommand { get; set; }
        public DelegateCommand GoBackCommand { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Each visibility property goes through SetProperty, which raises a change notification
        /// only when the value differs.
        /// </summary>
        bool _emailButtonIsVisible;
        public bool EmailButtonIsVisible
        {
            get
            {
                return _emailButtonIsVisible;
            }
            set
            {
                SetProperty(ref _emailButtonIsVisible, value);
            }
        }

        bool _facebookButtonIsVisible;
        public bool FacebookButtonIsVisible
        {
            get
            {
                return _facebookButtonIsVisible;
            }
            set
            {
                SetProperty(ref _facebookButtonIsVisible, value);
            }
        }

        bool _appleButtonIsVisible;
        public bool AppleButtonIsVisible
        {
            get
            {
                return _appleButtonIsVisible;
            }
            set
            {
                SetProperty(ref _appleButtonIsVisible, value);
            }
        }

        bool _googleButtonIsVisible;
        public bool GoogleButtonIsVisible
        {
            get
            {
                return _googleButtonIsVisible;
            }
            set
            {
                SetProperty(ref _googleButtonIsVisible, value);
            }
        }

        #endregion
    }
}
