/*
 * A Xamarin.Forms content page that builds its controls from XAML markup.
 */
using Tordevo.App.ViewCells;

using Xamarin.Forms;


namespace Tordevo.App.Views
{
    public partial class OtherFollowersPage : ContentPage
    {
        public OtherFollowersPage()
        {
            InitializeComponent();
        }
    }
}
