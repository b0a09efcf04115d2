/*
 * Sets the page title through the shared view-model base and does nothing else.
 */
using Prism.Navigation;

namespace Tordevo.App.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        public MainPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            Title = "Main Page";
        }
    }
}
