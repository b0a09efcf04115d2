/*
 * Code-behind for a Xamarin.Forms sign-up page whose layout comes from its paired XAML.
 */
using Tordevo.App.ViewModels;
using Xamarin.Forms;

namespace Tordevo.App.Views
{
    public partial class SignUpPage : ContentPage
    {
        public SignUpPage()
        {
            // Creates the XAML-declared controls, so it must run before any named control is used.
            InitializeComponent();
        }

        void UserName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
