/*
 * Code-behind for a compiled XAML sign-up page that puts keyboard focus on its Email field each
 * time it appears.
 */
using Tordevo.App.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpEmailPage : ContentPage
    {
        public SignUpEmailPage()
        {
            // Builds the page from its XAML, which must happen before Email is touched.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            Email.Focus();
        }
    }
}
