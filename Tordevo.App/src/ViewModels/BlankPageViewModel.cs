/*
 * A view model with no state or commands of its own.
 */
using Prism.Mvvm;

namespace Tordevo.App.ViewModels
{
    public class BlankPageViewModel : BindableBase
    {
        public BlankPageViewModel()
        {
        }
    }
}
