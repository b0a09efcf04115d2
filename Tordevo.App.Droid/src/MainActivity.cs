/*
 * Starts the app on Android by creating the notification channel named by ChannelID, setting up
 * Xamarin.Forms, and then loading the shared App with the Android initializer.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Tordevo.App.Droid
{
  /// <summary>
  /// The launcher: makes the notification channel the push messages are shown on, then loads the app.
  /// </summary>
  [Activity(Label = "Tordevo", MainLauncher = true)]
  public class MainActivity : FormsAppCompatActivity
  {
    internal static readonly string ChannelID = "tordevo_notifications";

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      // This runs on every launch, and Android leaves an existing channel with the same id as it
      // is, so a second channel is never made.
      CreateNotificationChannel();
      Forms.Init(this, savedInstanceState);
      LoadApplication(new App(new AndroidInitializer()));
    }

    void CreateNotificationChannel()
    {
      var channel = new NotificationChannel(ChannelID, "Tordevo", NotificationImportance.Default);
      var notificationManager = (NotificationManager)GetSystemService(NotificationService);
      notificationManager.CreateNotificationChannel(channel);
    }
  }
}
