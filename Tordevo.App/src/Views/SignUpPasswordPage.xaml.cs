/*
 * Builds the sign-up password page from XAML and focuses the Password element whenever the page
 * appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPasswordPage : ContentPage
    {
        public SignUpPasswordPage()
        {
            // Creates the named XAML elements, including Password, which OnAppearing uses.
            InitializeComponent();
        }
        protected override void OnAppearing ()
        {
            Password.Focus();
        }
    }
}
