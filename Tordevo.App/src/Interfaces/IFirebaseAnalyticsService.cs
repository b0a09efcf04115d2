namespace Tordevo.App.Interfaces
{
    /// <summary>
    /// Logs the user's id and events such as "login" and "sign_up"; the platform implements it.
    /// </summary>
    public interface IFirebaseAnalyticsService
    {
        void SetUserId(string userId);

        void LogEvent(string eventId);
    }
}
