using System;
using Xamarin.Forms;

namespace Tordevo.App.Views
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            // UserName, Password and LoginButton come from the XAML, so the Completed handlers are
            // attached only after InitializeComponent creates them.
            InitializeComponent();
            UserName.Completed += UserName_Completed;
            Password.Completed += Password_Completed;
        }

        private void UserName_Completed(object sender, EventArgs e)
        {
            var username = UserName.Text;
            // A blank or whitespace-only user name keeps focus on the user name field; otherwise
            // focus moves to the password field.
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(username))
                UserName.Focus();
            else
                Password.Focus();
        }

        private void Password_Completed(object sender, EventArgs e)
        {
            var username = UserName.Text;
            var password = Password.Text;
            // Pressing Enter in the password field does nothing unless both fields contain
            // non-whitespace text.
            if (string.IsNullOrWhiteSpace(username) ||
                string.IsNullOrEmpty(username) ||
                string.IsNullOrWhiteSpace(password) ||
                string.IsNullOrEmpty(password))
                return;
            // Runs the login button's command with a null parameter when it can execute; otherwise
            // focus returns to the user name field.
            if (LoginButton.Command.CanExecute(null))
                LoginButton.Command.Execute(null);
            else
                UserName.Focus();
        }

    }
}
