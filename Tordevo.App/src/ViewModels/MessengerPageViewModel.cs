/*
 * Provides an empty bindable view model with no state or commands.
 */
using Prism.Mvvm;
namespace Tordevo.App.ViewModels
{
    public class MessengerPageViewModel : BindableBase
    {
        public MessengerPageViewModel()
        {
        }
    }
}
