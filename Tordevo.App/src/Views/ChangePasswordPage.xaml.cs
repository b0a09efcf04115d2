/*
 * Moves keyboard focus through the three password entries in a fixed cycle: pressing return in one
 * entry focuses the next, and the repeat entry returns focus to the old-password entry.
 */
using System;

using Prism.Mvvm;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    public partial class ChangePasswordPage : ContentPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent, which creates the XAML-named
            // entries.
            OldPasswordEntry.Completed += OldPasswordEntry_Completed;
            NewPasswordEntry.Completed += NewPasswordEntry_Completed;
            NewPasswordRepeat.Completed += NewPasswordRepeat_Completed;
        }

        private void OldPasswordEntry_Completed(object sender, EventArgs e)
        {
            NewPasswordEntry.Focus();
        }

        private void NewPasswordEntry_Completed(object sender, EventArgs e)
        {
            NewPasswordRepeat.Focus();
        }

        private void NewPasswordRepeat_Completed(object sender, EventArgs e)
        {
            // Completing the repeat entry starts the cycle again rather than submitting anything.
            OldPasswordEntry.Focus();
        }
    }
}
