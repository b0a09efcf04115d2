/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled ahead of time.
 */
using Tordevo.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectNewsfeedGroupPage : ContentPage
    {
        public SelectNewsfeedGroupPage()
        {
            // Builds the controls declared in the page's XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
