// Stand-in for Prism.Forms' Prism.Ioc and Prism.IPlatformInitializer: the container as the app and
// the navigation see it; Prism.Unity.Forms implements it on the Unity container.
using System;
using Prism.Common;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(Ioc.IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry Register(Type from, Type to);
    }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom =>
            containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        /// <summary>
        /// The page is navigated to by its type's name, or by the name given.
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            PageNavigationRegistry.Register(name ?? typeof(TView).Name, typeof(TView));
            return containerRegistry;
        }
    }
}

namespace Prism.Common
{
    /// <summary>
    /// The pages registered for navigation, by name.
    /// </summary>
    internal static class PageNavigationRegistry
    {
        private static readonly System.Collections.Generic.Dictionary<string, Type> _pages = new System.Collections.Generic.Dictionary<string, Type>();

        public static void Register(string name, Type pageType) => _pages[name] = pageType;

        public static Type GetPageType(string name) => _pages.TryGetValue(name, out var type) ? type : null;

        public static string GetPageName(Type pageType)
        {
            foreach (var entry in _pages)
                if (entry.Value == pageType)
                    return entry.Key;
            return pageType.Name;
        }
    }
}
