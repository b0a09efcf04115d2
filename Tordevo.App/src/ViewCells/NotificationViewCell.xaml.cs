using FFImageLoading.Forms;
using FFImageLoading.Transformations;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Tordevo.App.CustomControls;

namespace Tordevo.App.ViewCells
{
    /* Custom view cell with extended functionality
     * Note that the xaml file contains references to properties and commands in the bounded view model
     */
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationViewCell : ExtendedViewCell
    {
        public NotificationViewCell()
        {
            // Builds the XAML tree, whose transparent buttons overlay the picture and the message
            // area to catch taps.
            InitializeComponent();
        }
    }
}
