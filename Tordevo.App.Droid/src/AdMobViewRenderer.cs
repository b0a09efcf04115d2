/*
 * Shows the shared AdMobView as a native Android AdView. When an element is attached and no native
 * control exists yet, the renderer builds an AdView with the element's ad unit id. It maps the
 * element's size choice to an AdMob size, writes the matching height back to the element as a
 * string, and requests an ad at once. Later AdUnitId changes are copied onto the same native view.
 */
using Android.Content;
using Android.Gms.Ads;
using Android.Widget;
using Tordevo.App.CustomControls;
using Tordevo.App.Droid;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AdMobView), typeof(AdMobViewRenderer))]
namespace Tordevo.App.Droid
{
  public class AdMobViewRenderer : ViewRenderer<AdMobView, AdView>
  {
    public AdMobViewRenderer(Context context) : base(context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<AdMobView> e)
    {
      base.OnElementChanged(e);

      // Only the first attachment builds a control; a later element change keeps the existing
      // AdView.
      if (e.NewElement != null && Control == null)
        SetNativeControl(CreateAdView());
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnElementPropertyChanged(sender, e);

      if (e.PropertyName == "AdUnitId")
        Control.AdUnitId = Element.AdUnitId;
    }

    private AdView CreateAdView()
    {
      AdView adView = new AdView(Context)
      {
        AdUnitId = this.Element.AdUnitId
      };

      // Each case sets the native size and its height string on the element. Any unlisted size
      // falls back to MediumRectangle with height "250".
      switch (this.Element.AdSize)
      {
        case AdSizeTypes.Banner:
          adView.AdSize = AdSize.Banner;
          this.Element.AdHeight = "50";
          break;

        case AdSizeTypes.FullBanner:
          adView.AdSize = AdSize.FullBanner;
          this.Element.AdHeight = "60";
          break;

        case AdSizeTypes.LargeBanner:
          adView.AdSize = AdSize.LargeBanner;
          this.Element.AdHeight = "100";
          break;

        case AdSizeTypes.Leaderboard:
          adView.AdSize = AdSize.Leaderboard;
          this.Element.AdHeight = "90";
          break;

        case AdSizeTypes.MediumRectangle:
          adView.AdSize = AdSize.MediumRectangle;
          this.Element.AdHeight = "250";
          break;

        default:
          adView.AdSize = AdSize.MediumRectangle;
          this.Element.AdHeight = "250";
          break;
      }

      adView.LayoutParameters = new LinearLayout.LayoutParams(
        LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
      // The ad request starts here, before the view is returned and attached.
      adView.LoadAd(new AdRequest.Builder().Build());

      return adView;
    }
  }
}
