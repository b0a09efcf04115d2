namespace Tordevo.App.Interfaces
{
    /// <summary>
    /// Opens a song's link in its music app, else on the web; the platform implements it.
    /// </summary>
    public interface IOpenApp
    {
        void OpenExternalApp(string parameter);
    }
}
