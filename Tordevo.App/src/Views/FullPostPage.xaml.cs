/*
 * Xamarin.Forms page whose layout is defined in its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullPostPage : ContentPage
    {
        public FullPostPage()
        {
            // Without this call, the XAML-defined content never loads.
            InitializeComponent();
        }
    }
}
