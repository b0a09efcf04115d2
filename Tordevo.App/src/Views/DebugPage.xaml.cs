/*
 * Code-behind for a XAML page whose constructor only builds its compiled markup.
 */
using Tordevo.API;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugPage : ContentPage
    {
        public DebugPage()
        {
            // Creates the XAML-declared elements, which must exist before any is used.
            InitializeComponent();
        }
    }
}
