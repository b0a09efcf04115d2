/*
 * Code-behind for a XAML page whose constructor only builds the layout that is compiled from its
 * markup at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoConnectionPage : ContentPage
	{
		public NoConnectionPage()
		{
			InitializeComponent();
		}
	}
}
