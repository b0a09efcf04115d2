/*
 * Code-behind for a tabbed page; its tabs and contents are declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Tordevo.App.Views
{
    public partial class MainTabbedPage : TabbedPage
    {
        public MainTabbedPage()
        {
            InitializeComponent();
        }
    }
}
