/*
 * Xamarin.Forms page code-behind whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectGroupPage : ContentPage
    {
        public SelectGroupPage()
        {
            // Builds the controls declared in XAML.
            InitializeComponent();
        }
    }
}
