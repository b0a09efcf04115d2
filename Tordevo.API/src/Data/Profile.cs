namespace Tordevo.Data
{
    /// <summary>
    /// A user's full profile, with the account settings the app keeps for the logged in user.
    /// </summary>
    public interface IProfile
    {
        PublicProfile PublicProfileInfo { get; }
        bool IsLoggedIn { get; set; }
        bool AllowExplicitContent { get; set; }
        bool AcceptedEULA { get; set; }
        bool AcceptedPrivacy { get; set; }
        bool Over13 { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Email { get; set; }
        string Password { get; set; }
        string Phone { get; set; }
        string Bio { get; set; }
    }

    /// <summary>
    /// A new profile is logged out and holds an empty PublicProfile.
    /// </summary>
    public class Profile : IProfile
    {
        public PublicProfile PublicProfileInfo { get; } = new PublicProfile();
        public bool IsLoggedIn { get; set; }
        public bool AllowExplicitContent { get; set; }
        public bool AcceptedEULA { get; set; }
        public bool AcceptedPrivacy { get; set; }
        public bool Over13 { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Phone { get; set; }
        public string Bio { get; set; }
    }
}
