using Tordevo.App.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentFeedViewCell : ExtendedViewCell
    {
        #region Constructor
        public ContentFeedViewCell()
        {
            // Builds the markup-defined layout; named elements stay null until this runs.
            InitializeComponent();
        }
        #endregion

    }
}
