/*
 * Code-behind for a XAML page whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileImageEditPage
    {
        public ProfileImageEditPage()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
