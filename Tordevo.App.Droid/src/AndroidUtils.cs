/*
 * Posts a local notification on the channel named by MainActivity.ChannelID; tapping it reopens
 * MainActivity.
 */
using Android.App;
using AndroidX.Core.App;
using Android.Content;

namespace Tordevo.App.Droid
{
    public class AndroidUtils
    {
        /// <summary>
        /// Used as both request code and notification id, so each new notification replaces the one
        /// shown before.
        /// </summary>
        static int REQUEST_CODE = 1001;
        
        public static void ShowNotification(Context context, string contentTitle, string contentText)
        {
            var intent = new Intent(context, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            // OneShot lets the pending intent fire only once.
            PendingIntent pendingIntent = PendingIntent.GetActivity(context, REQUEST_CODE, intent, PendingIntentFlags.OneShot);

            NotificationCompat.Builder builder = new NotificationCompat.Builder(context, MainActivity.ChannelID)
                .SetSmallIcon(Resource.Drawable.ic_stat_firebase)
                .SetContentTitle(contentTitle)
                .SetContentText(contentText)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManagerCompat.From(context);
            notificationManager.Notify(REQUEST_CODE, builder.Build());
        }

        public static void ShowNotification(Context context, string contentText)
        {
            // Posts the notification with an empty title.
            ShowNotification(context, "", contentText);
        }
    }
}
