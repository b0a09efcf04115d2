/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Prism.Mvvm;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayListContentPage : ContentPage
    {
        public PlayListContentPage()
        {
            // Builds the controls declared in the XAML; they exist only after this call.
            InitializeComponent();
        }
    }
}
