/*
 * Code-behind for a carousel page whose content is defined in its XAML markup.
 */
using Tordevo.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Tordevo.App.Views
{
    public partial class TutorialCarouselPage : CarouselPage
	{
		public TutorialCarouselPage ()
		{
            // Loads the page's XAML, so nothing declared there exists until this runs.
            InitializeComponent ();
		}
	}
}
