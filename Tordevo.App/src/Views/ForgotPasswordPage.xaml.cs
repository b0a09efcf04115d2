/*
 * Code-behind for a Xamarin.Forms page that only loads its build-compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordPage : ContentPage
	{
		public ForgotPasswordPage()
		{
			// Creates the XAML-declared controls; named elements are null until this runs.
			InitializeComponent();
		}
	}
}
