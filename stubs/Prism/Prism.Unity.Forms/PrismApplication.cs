// Stand-in for Prism.Unity.Forms' PrismApplication: the Unity container, the navigation and
// page-dialog services, the view model factory, and the page lifecycle on a device's back press.
using System;
using Prism.AppModel;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        private readonly UnityContainerExtension _container;

        /// <summary>
        /// Registers the services, the platform's and the app's types, then runs OnInitialized.
        /// </summary>
        protected PrismApplication(IPlatformInitializer initializer)
        {
            _container = new UnityContainerExtension(new UnityContainer());
            _container.Instance.RegisterInstance<IContainerProvider>(_container);
            _container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
                _container.Instance.Resolve(type, new DependencyOverride<INavigationService>(new PageNavigationService(_container, view as Page))));
            initializer?.RegisterTypes(_container);
            RegisterTypes(_container);
            NavigationService = new PageNavigationService(_container, null);
            // A modal page popped by the device (its back button), not by the navigation service.
            ModalPopped += (sender, e) =>
            {
                if (!PageNavigationService.IsNavigating)
                    PageUtilities.OnNavigatedBack(e.Modal);
            };
            OnInitialized();
        }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        protected override void OnSleep() => Lifecycle(aware => aware.OnSleep());

        protected override void OnResume() => Lifecycle(aware => aware.OnResume());

        private static void Lifecycle(Action<IApplicationLifecycleAware> action)
        {
            var page = PageNavigationService.TopPage;
            if (page is IApplicationLifecycleAware pageAware)
                action(pageAware);
            if (page?.BindingContext is IApplicationLifecycleAware viewModelAware)
                action(viewModelAware);
        }
    }

    /// <summary>
    /// Prism's container interfaces on Unity.
    /// </summary>
    internal class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container;
        }

        public IUnityContainer Instance { get; }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterType(from, to, new ContainerControlledLifetimeManager());
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
            return this;
        }

        public object Resolve(Type type) => Instance.Resolve(type);
    }
}
