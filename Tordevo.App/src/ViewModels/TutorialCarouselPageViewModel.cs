/*
 * Backs the tutorial carousel with one command that returns to the previous page through Prism
 * navigation. StartupPageViewModel pushes this page with a relative navigation, which leaves it a
 * page to go back to.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Tordevo.API;

namespace Tordevo.App.ViewModels
{
    public class TutorialCarouselPageViewModel : BindableBase
    {
        INavigationService _navigationService;

        public TutorialCarouselPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);
        }

        public DelegateCommand NavigateBackCommand { get; set; }

        async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
