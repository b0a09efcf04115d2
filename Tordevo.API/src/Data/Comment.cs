/*
 * A comment on a post as the interface defines it, plus the commenter's profile picture and id,
 * which only the class carries.
 */
namespace Tordevo.Data
{
    /// <summary>
    /// A comment on a post.
    /// </summary>
    public interface IComment
    {
        string User { get; set; }
        string Content { get; set; }
    }

    public class Comment : IComment
    {
        public string User { get; set; }
        public string Content { get; set; }
        public string ProfileImage { get; set; }
        public string ProfileId { get; set; }
    }
}
