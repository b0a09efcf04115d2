/*
 * Opens a URI string in whichever installed app handles it, exposed as the IOpenApp dependency; if
 * no app can handle it, a fixed web page is opened instead, chosen by a keyword in the string.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Tordevo.App.Interfaces;
using Tordevo.App.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(OpenAppAndroid))]

namespace Tordevo.App.Droid
{
  [Activity(Label = "OpenAppAndroid")]
  public class OpenAppAndroid : Activity, IOpenApp
  {
    public OpenAppAndroid()
    {
    }

    public void OpenExternalApp(string parameter)
    {
      var call = Android.Net.Uri.Parse(parameter);
      var intent = new Intent(Intent.ActionView, call);
      
      // NewTask is required because the intent starts from the application context, not an
      // activity.
      intent.AddFlags(ActivityFlags.NewTask);
      
      try
      {
        Application.Context.StartActivity(intent);
      }
      catch (ActivityNotFoundException e)
      {
        Android.Net.Uri uri;
        // The keyword test is case-sensitive, so an upper-case variant falls through to the other
        // page.
        if (parameter.Contains("spotify"))
          uri = Android.Net.Uri.Parse("http://www.spotify.com");
        else
          uri = Android.Net.Uri.Parse("http://www.apple.com/music");

        // The fallback intent is rebuilt with the same view action and flag as the first.
        intent = new Intent(Intent.ActionView, uri);
        intent.AddFlags(ActivityFlags.NewTask);
        // If no browser is installed this second start throws uncaught.
        Application.Context.StartActivity(intent);
      }
    }
  }
}
