/*
 * Firebase messaging service. Each incoming message becomes a local notification titled Tordevo
 * that shows the data payload's message entry. Each new token is registered through SNSUtils for
 * Android.
 */
using Firebase.Messaging;

using System;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using Android.Graphics;
using Android.Views;
using static Android.Views.View;

namespace Tordevo.App.Droid
{
  [Service]
  [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT", "com.google.firebase.INSTANCE_ID_EVENT" })]
  public class MyFirebaseMessagingService : FirebaseMessagingService
  {
    const string TAG = "MyFirebaseMsgService";

    public override void OnMessageReceived(RemoteMessage message)
    {
      base.OnMessageReceived(message);

      // Reads the "message" entry of the data payload, not the notification block.
      AndroidUtils.ShowNotification(this, "Tordevo", message.Data["message"]);
    }

    public override async void OnNewToken(string token)
    {
      base.OnNewToken(token);

      // OnNewToken is async void, so the caller does not wait for registration to finish.
      await SNSUtils.RegisterDevice(SNSUtils.Platform.Android, token);
    }
  }
}
