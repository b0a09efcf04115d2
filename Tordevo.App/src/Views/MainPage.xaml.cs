/*
 * Code-behind for a Xamarin.Forms content page whose layout comes entirely from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Tordevo.App.Views
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
