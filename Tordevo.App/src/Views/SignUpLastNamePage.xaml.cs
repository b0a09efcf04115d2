/*
 * Sign-up page with a compiled XAML layout that focuses its last-name field whenever the page
 * appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpLastNamePage : ContentPage
    {
        public SignUpLastNamePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Runs on each appearance, so focus returns here whenever the page is shown again.
            LastName.Focus();
        }
    }
}
