/*
 * Xamarin.Forms page code-behind whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherUsersProfilePage : ContentPage
    {
        public OtherUsersProfilePage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
