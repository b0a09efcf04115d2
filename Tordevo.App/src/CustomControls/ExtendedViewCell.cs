/*
 * Holds the two background colours that the renderer shows for a selected and an unselected cell,
 * as bindable properties so that a template can set them per cell.
 */
using Xamarin.Forms;

namespace Tordevo.App.CustomControls
{
    /// <summary>
    /// A view cell with the background colours its renderer shows when the cell is selected or not.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        /// <summary>
        /// Both colours default to Color.Default, which leaves the platform's own colour unchanged.
        /// </summary>
        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Default);

        public static readonly BindableProperty UnselectedBackgroundColorProperty =
            BindableProperty.Create(nameof(UnselectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Default);

        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        public Color UnselectedBackgroundColor
        {
            get => (Color)GetValue(UnselectedBackgroundColorProperty);
            set => SetValue(UnselectedBackgroundColorProperty, value);
        }
    }
}
