/*
 * List cell built on the custom cell base, with its layout defined entirely in compiled XAML.
 */
using Tordevo.App.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupSelectionViewCell : ExtendedViewCell
    {
        public GroupSelectionViewCell()
        {
            // Builds the markup's controls, so elements named in XAML exist only after this call.
            InitializeComponent();
        }
    }
}
