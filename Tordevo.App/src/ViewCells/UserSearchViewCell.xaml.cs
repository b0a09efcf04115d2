/*
 * Code-behind for a list cell built on ExtendedViewCell whose layout comes from compiled XAML.
 */
using Tordevo.App.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserSearchViewCell : ExtendedViewCell
	{
		public UserSearchViewCell()
		{
			// Builds the XAML layout; named elements stay unset until this runs.
			InitializeComponent ();
		}
	}
}
