/*
 * Code-behind for a content page that only loads its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Tordevo.App.Views
{
    public partial class MessengerPage : ContentPage
    {
        public MessengerPage()
        {
            InitializeComponent();
        }
    }
}
