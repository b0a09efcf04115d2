/*
 * Pressing return in the search entry with non-blank text runs the new-post button's command when
 * it can execute, and otherwise puts focus back in the entry; blank or empty text does nothing.
 */
using Tordevo.App.Renderers;
using Xamarin.Forms;

namespace Tordevo.App.Views
{
    public partial class NewsfeedPage : ContentPage
    {
        public NewsfeedPage()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, which creates SearchEntry from the XAML.
            SearchEntry.Completed += SearchEntry_Completed;
        }

        void SearchEntry_Completed(object sender, System.EventArgs e)
        {
            var isBlank = string.IsNullOrWhiteSpace(SearchEntry.Text);
            var isEmpty = string.IsNullOrEmpty(SearchEntry.Text);

            if (!isBlank && !isEmpty)
            {
                if (NewPostButton.Command.CanExecute(null))
                {
                    NewPostButton.Command.Execute(null);
                }
                else
                {
                    // Keeps the keyboard on the entry.
                    SearchEntry.Focus();
                }
            }
        }
    }
}
