using Xamarin.Forms;

namespace Tordevo.App.Views
{
    public partial class SignUpFirstNamePage : ContentPage
    {
        public SignUpFirstNamePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page is shown, including when navigating back here.
        /// </summary>
        protected override void OnAppearing()
        {
            // set the current focus to the input field
            FirstName.Focus();
        }
    }
}
