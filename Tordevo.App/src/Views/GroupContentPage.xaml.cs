/*
 * Xamarin.Forms page whose constructor just builds the layout declared in its XAML markup.
 */
using Xamarin.Forms;

namespace Tordevo.App.Views
{
    public partial class GroupContentPage : ContentPage
	{
        public GroupContentPage ()
		{
            this.InitializeComponent();
        }

    }
}
