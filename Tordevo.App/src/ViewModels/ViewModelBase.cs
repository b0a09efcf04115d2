/*
 * A base view model that gives subclasses the navigation service and a bindable Title. It has
 * empty virtual hooks for Prism's initialize, navigation and destroy callbacks, so a subclass
 * overrides only the ones it needs.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace Tordevo.App.ViewModels
{
    public class ViewModelBase : BindableBase,
                                 IInitialize,
                                 INavigationAware,
                                 INavigatedAware,
                                 IDestructible
    {
        private string _title;

        /// <summary>
        /// Only this class can set it, and it does so once in the constructor. Subclasses can read
        /// it.
        /// </summary>
        protected INavigationService NavigationService { get; private set; }
        public string Title
        {
            get { return _title; }
            // SetProperty raises a change notification only when the new title differs from the
            // current one.
            set { SetProperty(ref _title, value); }
        }

        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public virtual void Initialize(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
