namespace Tordevo.Data
{
    /// <summary>
    /// Whether the app shows ads; off by default.
    /// </summary>
    public class Ads
    {
        public bool AdsEnabled { get; set; }
    }
}
