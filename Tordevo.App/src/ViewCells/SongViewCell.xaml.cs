/*
 * Code-behind for a list cell whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SongViewCell : CustomControls.ExtendedViewCell
    {
        public SongViewCell()
        {
            // Builds the cell's views from the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
