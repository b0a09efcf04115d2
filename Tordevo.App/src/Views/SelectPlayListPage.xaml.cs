/*
 * Builds a Xamarin.Forms content page from its compiled XAML markup, adding no behavior of its
 * own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectPlayListPage : ContentPage
	{
		public SelectPlayListPage()
		{
			// Loads the XAML-defined layout; page elements exist only after this call.
			InitializeComponent();
		}
	}
}
