/*
 * Code-behind for a Xamarin.Forms page built wholly from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FollowersPage : ContentPage
	{
		public FollowersPage ()
		{
			InitializeComponent ();
		}
	}
}
