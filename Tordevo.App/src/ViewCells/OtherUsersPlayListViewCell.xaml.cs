/*
 * Code-behind for a ViewCell subclass whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherUsersPlayListViewCell : Tordevo.App.CustomControls.ExtendedViewCell
    {
        public OtherUsersPlayListViewCell()
        {
            // Builds the cell's views from its XAML, so any code using named elements must run
            // after it.
            InitializeComponent();
        }
    }
}
