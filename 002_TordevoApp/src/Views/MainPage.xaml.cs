using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Tordevo.App.Views
{
    [XamlFilePath("Views\\MainPage.xaml")]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Builds the layout from MainPage.xaml; anything touching page content must come after
            // this call.
            InitializeComponent();
        }
    }
}
