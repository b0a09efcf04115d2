namespace Tordevo.Data
{
    /// <summary>
    /// What another user did that the user is told of.
    /// </summary>
    public enum NotificationType
    {
        None = 0,
        Comment,
        Like,
        Share,
        TaggedUser,
        FollowUser,
        AddedToGroup,
        Welcome
    }

    public class Notification
    {
        public string DateCreated { get; set; }
        public NotificationType NotifyType { get; set; }
        public string OtherUserName { get; set; }
        public string PostID { get; set; }
        public string PostPicture { get; set; }
        public string ProfilePicture { get; set; }
    }
}
