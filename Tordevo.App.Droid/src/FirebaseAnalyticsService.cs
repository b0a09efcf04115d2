/*
 * Sends the user id and named events to Firebase Analytics, and is registered as the Xamarin.Forms
 * dependency for IFirebaseAnalyticsService. Each call fetches the instance for the application
 * context.
 */
using Firebase.Analytics;
using Tordevo.App.Droid;
using Tordevo.App.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(FirebaseAnalyticsService))]
namespace Tordevo.App.Droid
{
  /// <summary>
  /// The app's analytics events on Firebase Analytics.
  /// </summary>
  public class FirebaseAnalyticsService : IFirebaseAnalyticsService
  {
    public void SetUserId(string userId)
    {
      FirebaseAnalytics.GetInstance(Android.App.Application.Context).SetUserId(userId);
    }

    public void LogEvent(string eventId)
    {
      // Events are logged with no parameters.
      FirebaseAnalytics.GetInstance(Android.App.Application.Context).LogEvent(eventId, null);
    }
  }
}
