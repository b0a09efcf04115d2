// Stand-in for Prism.Forms' Prism.Services page dialogs, shown on the top page through
// Xamarin.Forms' own DisplayAlert and DisplayActionSheet.
using System.Threading.Tasks;
using Prism.Navigation;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    public class PageDialogService : IPageDialogService
    {
        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            PageNavigationService.TopPage.DisplayAlert(title, message, acceptButton, cancelButton);

        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            PageNavigationService.TopPage.DisplayAlert(title, message, cancelButton);

        /// <summary>
        /// Answers the text of the pressed button.
        /// </summary>
        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons) =>
            PageNavigationService.TopPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
    }
}

namespace Prism.AppModel
{
    /// <summary>
    /// A page or view model told when the application sleeps and resumes.
    /// </summary>
    public interface IApplicationLifecycleAware
    {
        void OnResume();

        void OnSleep();
    }
}
