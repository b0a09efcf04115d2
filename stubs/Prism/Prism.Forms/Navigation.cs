// Stand-in for Prism.Forms' Prism.Navigation: parameters, the lifecycle interfaces and the page
// navigation service. "/Name" replaces the main page, "Name" pushes the page modally; each view
// model's service is bound to its own page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }

    /// <summary>
    /// Ordered and mutable; a key may be added twice, and the first entry of a key is the one read.
    /// </summary>
    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public NavigationParameters()
        {
        }

        internal NavigationParameters(IEnumerable<KeyValuePair<string, object>> entries)
        {
            if (entries != null)
                _entries.AddRange(entries);
        }

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        /// <summary>
        /// default(T) when the key is missing.
        /// </summary>
        public T GetValue<T>(string key) => ContainsKey(key) ? (T)this[key] : default(T);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    internal class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
    }

    public static class INavigationServiceExtensions
    {
        /// <summary>
        /// The names of the pages from the root to the service's page, e.g.
        /// /MainTabbedPage?selectedTab=NewsfeedPage/OtherUsersProfilePage.
        /// </summary>
        public static string GetNavigationUriPath(this INavigationService navigationService) =>
            ((PageNavigationService)navigationService).GetNavigationUriPath();
    }

    public class PageNavigationService : INavigationService
    {
        private readonly IContainerProvider _container;
        private readonly Page _page;

        /// <summary>
        /// True while this service moves pages, so the application leaves pops it sees to it.
        /// </summary>
        public static bool IsNavigating { get; private set; }

        /// <param name="page">The page the service navigates from; null for the application's own service.</param>
        public PageNavigationService(IContainerProvider container, Page page)
        {
            _container = container;
            _page = page;
        }

        private static Application App => Application.Current;

        private static IReadOnlyList<Page> ModalStack => App.MainPage?.Navigation.ModalStack ?? new List<Page>();

        /// <summary>
        /// The page on top: the last modal page, else the main page.
        /// </summary>
        public static Page TopPage => ModalStack.Count > 0 ? ModalStack[ModalStack.Count - 1] : App.MainPage;

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            IsNavigating = true;
            try
            {
                var absolute = name.StartsWith("/");
                // Each segment is looked up whole, so a segment that carries a query, as
                // MainTabbedPage?selectedTab=NewsfeedPage does, matches no registered name and the
                // navigation fails with that exception in its result; Prism splits the query off,
                // adds it to the parameters and selects the named tab.
                foreach (var segment in name.Trim('/').Split('/'))
                {
                    var pageType = PageNavigationRegistry.GetPageType(segment)
                        ?? throw new InvalidOperationException($"No page is registered for navigation as '{segment}'.");
                    var target = (Page)_container.Resolve(pageType);
                    var segmentParameters = new NavigationParameters(parameters);
                    PageUtilities.Initialize(target, segmentParameters);
                    var from = TopPage;
                    if (absolute)
                    {
                        var old = ModalStack.Reverse().ToList();
                        if (App.MainPage != null)
                            old.Add(App.MainPage);
                        while (ModalStack.Count > 0)
                            await App.MainPage.Navigation.PopModalAsync(false);
                        App.MainPage = target;
                        PageUtilities.OnNavigatedFrom(from, segmentParameters);
                        PageUtilities.OnNavigatedTo(target, segmentParameters);
                        old.ForEach(PageUtilities.Destroy);
                        absolute = false;
                    }
                    else
                    {
                        // Each relative segment is pushed modally on the main page without
                        // animation; Prism pushes onto the enclosing NavigationPage when the page
                        // it navigates from sits in one.
                        await App.MainPage.Navigation.PushModalAsync(target, false);
                        PageUtilities.OnNavigatedFrom(from, segmentParameters);
                        PageUtilities.OnNavigatedTo(target, segmentParameters);
                    }
                }
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"[prism] navigation to {name} failed: {ex}");
                return new NavigationResult { Exception = ex };
            }
            finally
            {
                IsNavigating = false;
            }
        }

        public async Task<INavigationResult> GoBackAsync()
        {
            if (ModalStack.Count == 0)
                return new NavigationResult { Exception = new InvalidOperationException("There is no page to go back to.") };
            IsNavigating = true;
            try
            {
                var popped = await App.MainPage.Navigation.PopModalAsync(false);
                PageUtilities.OnNavigatedBack(popped);
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"[prism] going back failed: {ex}");
                return new NavigationResult { Exception = ex };
            }
            finally
            {
                IsNavigating = false;
            }
        }

        internal string GetNavigationUriPath()
        {
            var main = App.MainPage;
            var path = "/" + PageNavigationRegistry.GetPageName(main.GetType());
            if (main is TabbedPage tabs)
            {
                var tab = tabs.Children.Contains(_page) ? _page : tabs.CurrentPage;
                path += "?selectedTab=" + PageNavigationRegistry.GetPageName(tab.GetType());
            }
            foreach (var modal in ModalStack)
            {
                if (_page == main || (main is TabbedPage t && t.Children.Contains(_page)))
                    break;
                path += "/" + PageNavigationRegistry.GetPageName(modal.GetType());
                if (modal == _page)
                    break;
            }
            return path;
        }
    }
}

namespace Prism.Common
{
    using Prism.Navigation;

    /// <summary>
    /// Calls the lifecycle interfaces on a page and its view model; a tabbed or carousel page
    /// passes them on to its children (OnNavigatedTo to the current one).
    /// </summary>
    public static class PageUtilities
    {
        private static void Invoke<T>(Page page, Action<T> action)
        {
            if (page == null)
                return;
            if (page is T pageItself)
                action(pageItself);
            if (page.BindingContext is T viewModel)
                action(viewModel);
        }

        private static Page Current(Page page) => page is TabbedPage tabs ? tabs.CurrentPage : page is CarouselPage carousel ? carousel.CurrentPage : null;

        private static IEnumerable<Page> Children(Page page) => page is TabbedPage tabs ? tabs.Children : page is CarouselPage carousel ? carousel.Children.Cast<Page>() : Enumerable.Empty<Page>();

        public static void Initialize(Page page, INavigationParameters parameters)
        {
            Invoke<IInitialize>(page, p => p.Initialize(parameters));
            foreach (var child in Children(page))
                Invoke<IInitialize>(child, p => p.Initialize(parameters));
        }

        public static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            Invoke<INavigatedAware>(page, p => p.OnNavigatedFrom(parameters));
            var current = Current(page);
            if (current != null && current.BindingContext != page?.BindingContext)
                Invoke<INavigatedAware>(current, p => p.OnNavigatedFrom(parameters));
        }

        public static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            Invoke<INavigatedAware>(page, p => p.OnNavigatedTo(parameters));
            var current = Current(page);
            if (current != null && current.BindingContext != page?.BindingContext)
                Invoke<INavigatedAware>(current, p => p.OnNavigatedTo(parameters));
        }

        public static void Destroy(Page page)
        {
            foreach (var child in Children(page))
                Destroy(child);
            Invoke<IDestructible>(page, p => p.Destroy());
            page.BindingContext = null;
        }

        /// <summary>
        /// After a modal page is popped: OnNavigatedFrom on it, OnNavigatedTo on the page below,
        /// then it is destroyed.
        /// </summary>
        public static void OnNavigatedBack(Page popped)
        {
            var parameters = new NavigationParameters();
            // The mode is stored here as the string "Back", where Prism stores its
            // NavigationMode.Back value under this key.
            parameters.Add("__NavigationMode", "Back");
            OnNavigatedFrom(popped, parameters);
            OnNavigatedTo(PageNavigationService.TopPage, parameters);
            Destroy(popped);
        }
    }
}
