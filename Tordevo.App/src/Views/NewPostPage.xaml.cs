/*
 * Submits a new post when return is pressed in the caption entry, running the post button's
 * command if the caption has non-whitespace text and the command allows it, else refocusing the
 * entry.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewPostPage : ContentPage
    {
        public NewPostPage()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, which creates CaptionEntry.
            CaptionEntry.Completed += CaptionEntry_Completed;
        }

        void CaptionEntry_Completed(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(CaptionEntry.Text) && !string.IsNullOrEmpty(CaptionEntry.Text))
            {
                if (PostButton.Command.CanExecute(null))
                {
                    PostButton.Command.Execute(null);
                }
                else
                {
                    CaptionEntry.Focus();
                }
            }
        }
    }
}
