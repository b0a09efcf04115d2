/*
 * A view cell whose content is built from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FollowingViewCell : Tordevo.App.CustomControls.ExtendedViewCell
    {
        public FollowingViewCell()
        {
            // Loads the XAML-defined layout; without this call the cell has no content.
            InitializeComponent();
        }
    }
}
