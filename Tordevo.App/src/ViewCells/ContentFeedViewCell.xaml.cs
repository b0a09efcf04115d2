/*
 * Code-behind for a compiled-XAML view cell derived from ExtendedViewCell; it only loads its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Tordevo.App.CustomControls;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentFeedViewCell : ExtendedViewCell
    {
        public ContentFeedViewCell()
        {
            // Builds the cell's elements from its XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
