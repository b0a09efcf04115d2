/*
 * Code-behind that builds this cell's layout from its compiled XAML when constructed.
 */
using Tordevo.App.CustomControls;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlayListViewCell : ExtendedViewCell
	{
		public PlayListViewCell()
		{
			InitializeComponent();
		}
	}
}
