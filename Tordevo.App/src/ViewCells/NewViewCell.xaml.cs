/*
 * A view cell whose layout comes from its XAML markup, compiled at build time.
 */
using Tordevo.App.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewViewCell : ExtendedViewCell
    {
        public NewViewCell()
        {
            // Builds the views declared in the XAML; its named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
