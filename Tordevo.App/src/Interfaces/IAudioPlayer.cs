namespace Tordevo.App.Interfaces
{
    /// <summary>
    /// Plays a song's preview; the platform implements it.
    /// </summary>
    public interface IAudioPlayer
    {
        bool IsPlaying { get; }

        string MediaUrl { get; set; }

        void Play(string url);

        void Stop();
    }
}
