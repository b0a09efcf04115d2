/*
 * Code-behind for a profile page where pressing return in either of two text entries runs the
 * command bound to its matching button, just as tapping that button would.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Tordevo.App.Behaviors;
using Tordevo.App.Renderers;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent, because the named entries exist
            // only once the XAML has loaded.
            PlaylistEntry.Completed += PlaylistEntry_Completed;
            GroupEntry.Completed += GroupEntry_Completed;

        }

        void PlaylistEntry_Completed(object sender, System.EventArgs e)
        {
            bool isBlank = string.IsNullOrWhiteSpace(this.PlaylistEntry.Text);
            bool isEmpty = string.IsNullOrEmpty(this.PlaylistEntry.Text);
            // Text that is null, empty or only whitespace does nothing, so an entry holding "  "
            // is skipped.
            if (isBlank == false && isEmpty == false)
            {
                // The command runs with a null parameter only when it allows it; otherwise focus
                // returns to the entry so the user can keep editing.
                if (PlaylistButton.Command.CanExecute(null))
                {
                    PlaylistButton.Command.Execute(null);
                }
                else
                {
                    PlaylistEntry.Focus();
                }


            }

           
        }
        /// <summary>
        /// Works like the playlist handler, but with the group entry and group button.
        /// </summary>
        void GroupEntry_Completed(object sender, System.EventArgs e)
        {
            bool isBlank = string.IsNullOrWhiteSpace(this.GroupEntry.Text);
            bool isEmpty = string.IsNullOrEmpty(this.GroupEntry.Text);
            if (isBlank == false && isEmpty == false)
            {
                if (GroupButton.Command.CanExecute(null))
                {
                    GroupButton.Command.Execute(null);
                }
                else
                {
                    GroupEntry.Focus();
                }


            }

           
        }


    }
}
