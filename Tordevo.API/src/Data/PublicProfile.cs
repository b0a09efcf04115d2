namespace Tordevo.Data
{
    /// <summary>
    /// The part of a user's profile that other users see.
    /// </summary>
    public interface IPublicProfile
    {
        string UserName { get; set; }
        string ProfileId { get; set; }
        string PictureLink { get; set; }
    }

    /// <summary>
    /// A user as shown in lists, posts and groups. Followers and Following hold display text.
    /// </summary>
    public class PublicProfile : IPublicProfile
    {
        public string UserName { get; set; }
        public string ProfileId { get; set; }
        public string PictureLink { get; set; }
        public string Followers { get; set; }
        public string Following { get; set; }
    }
}
