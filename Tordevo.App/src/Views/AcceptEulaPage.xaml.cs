/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AcceptEulaPage : ContentPage
	{
		public AcceptEulaPage()
		{
			// Builds the XAML-defined content; named elements are null before this call.
			InitializeComponent();
		}
	}
}
