/*
 * Carries the ad unit id, the ad size and the height text that a platform renderer reads to load
 * an ad. The view itself only holds these three bindable values.
 */
using Xamarin.Forms;

namespace Tordevo.App.CustomControls
{
    /// <summary>
    /// Size names as the renderer reads them; MediumRectangle is the default.
    /// </summary>
    public enum AdSizeTypes
    {
        Banner,
        FullBanner,
        LargeBanner,
        Leaderboard,
        MediumRectangle
    }

    /// <summary>
    /// An ad among the posts. Its renderer loads the ad and writes the height the ad size takes.
    /// </summary>
    public class AdMobView : View
    {
        /// <summary>
        /// Empty by default, so a unit id must be set before an ad can load.
        /// </summary>
        public static readonly BindableProperty AdUnitIdProperty =
            BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobView), string.Empty);

        public static readonly BindableProperty AdSizeProperty =
            BindableProperty.Create(nameof(AdSize), typeof(AdSizeTypes), typeof(AdMobView), AdSizeTypes.MediumRectangle);

        /// <summary>
        /// Text rather than a number; the default "250" is the height of a MediumRectangle, the
        /// default size.
        /// </summary>
        public static readonly BindableProperty AdHeightProperty =
            BindableProperty.Create(nameof(AdHeight), typeof(string), typeof(AdMobView), "250");

        public string AdUnitId
        {
            get => (string)GetValue(AdUnitIdProperty);
            set => SetValue(AdUnitIdProperty, value);
        }

        public AdSizeTypes AdSize
        {
            get => (AdSizeTypes)GetValue(AdSizeProperty);
            set => SetValue(AdSizeProperty, value);
        }

        public string AdHeight
        {
            get => (string)GetValue(AdHeightProperty);
            set => SetValue(AdHeightProperty, value);
        }
    }
}
