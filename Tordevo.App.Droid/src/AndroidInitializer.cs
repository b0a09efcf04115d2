/*
 * Prism platform hook for Android; it registers no types in the container.
 */
using Prism;
using Prism.Ioc;

namespace Tordevo.App.Droid
{
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
