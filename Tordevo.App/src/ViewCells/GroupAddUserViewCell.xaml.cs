/*
 * A list cell whose layout comes from compiled XAML, with behaviour inherited from
 * ExtendedViewCell.
 */
using Tordevo.App.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupAddUserViewCell : ExtendedViewCell
    {
        #region Constructors

        public GroupAddUserViewCell()
        {
            // Builds the XAML-defined content for this cell.
            InitializeComponent();
        }

        #endregion
    }
}
