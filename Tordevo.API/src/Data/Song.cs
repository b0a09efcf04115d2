namespace Tordevo.Data
{
    /// <summary>
    /// A song from Spotify or Apple Music.
    /// </summary>
    public interface ISong
    {
        string Title { get; set; }
        string Artist { get; set; }
        string PlayLink { get; set; }
        string PreviewLink { get; set; }
        string CoverArtLink { get; set; }
        int Provider { get; set; }
        string ProviderName { get; set; }
        string ExplicitContent { get; set; }
    }

    /// <summary>
    /// Read from the server's JSON as it is. Provider is 1 for Spotify and 2 for Apple Music;
    /// ExplicitContent is the text "true" or "false".
    /// </summary>
    public class Song : ISong
    {
        public string Title { get; set; }
        public string Artist { get; set; }
        public string PlayLink { get; set; }
        public string PreviewLink { get; set; }
        public string CoverArtLink { get; set; }
        public int Provider { get; set; }
        public string ProviderName { get; set; }
        public string ExplicitContent { get; set; }
    }
}
