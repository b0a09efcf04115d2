/*
 * Code-behind for the search page: finishing input in the entry runs the search button's command
 * when allowed, otherwise refocuses the entry.
 */
using Prism.Navigation;
using Tordevo.App.ViewCells;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    public partial class SearchPage : ContentPage
    {
        public SearchPage()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates SearchEntry.
            SearchEntry.Completed += SearchEntry_Completed;
        }

        private void SearchEntry_Completed(object sender, System.EventArgs e)
        {
            // Blank or whitespace-only text does nothing, neither searching nor refocusing.
            if (!string.IsNullOrWhiteSpace(SearchEntry.Text) && !string.IsNullOrEmpty(SearchEntry.Text))
            {
                // A command that refuses to run returns focus to the entry so the user can keep
                // editing.
                if (SearchButton.Command.CanExecute(null))
                    SearchButton.Command.Execute(null);
                else
                    SearchEntry.Focus();
            }
        }
    }
}
