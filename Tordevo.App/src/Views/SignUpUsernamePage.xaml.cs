/*
 * Code-behind for a compiled-XAML sign-up page that focuses its Username element whenever the page
 * appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpUsernamePage : ContentPage
    {
        public SignUpUsernamePage()
        {
            // Creates the XAML-declared elements, so Username exists before OnAppearing calls
            // Focus on it.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            Username.Focus();
        }
    }
}
