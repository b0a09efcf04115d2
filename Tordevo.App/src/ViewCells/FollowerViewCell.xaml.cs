/*
 * Code-behind for a list cell whose layout comes from XAML compiled at build time.
 */
using Tordevo.App.CustomControls;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FollowerViewCell : ExtendedViewCell
    {
        public FollowerViewCell()
        {
            // Builds the XAML-defined children; they are null until this runs.
            InitializeComponent();
        }
    }
}
