using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentFeedViewCell : CustomControls.ExtendedViewCell
    {
        /// <summary>
        /// Cell layout and bindings live in the XAML; this only loads it.
        /// </summary>
        public ContentFeedViewCell()
        {
            // Must run before any named XAML element is touched.
            InitializeComponent();
        }
    }
}
