/*
 * Code-behind for a cell whose content is declared in XAML, which is compiled at build time.
 */
using Tordevo.App.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupViewCell : ExtendedViewCell
    {
        public GroupViewCell():base()
        {
            // Loads the XAML-declared children; without this call the cell would have no content.
            InitializeComponent();
        }
    }
}
