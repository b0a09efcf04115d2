/*
 * Xamarin.Forms page whose only logic is loading its XAML layout.
 */
using Xamarin.Forms;

namespace Tordevo.App.Views
{
    public partial class StartupPage : ContentPage
    {
        public StartupPage()
        {
            // Builds the controls declared in the matching XAML markup.
            InitializeComponent();
        }
    }
}
