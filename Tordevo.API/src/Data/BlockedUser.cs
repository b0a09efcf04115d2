using System.Collections.Generic;

namespace Tordevo.Data
{
    /// <summary>
    /// The names of the users a user has blocked. BlockedUsers starts empty.
    /// </summary>
    public class BlockedUser
    {
        public List<string> BlockedUsers { get; } = new List<string>();
    }
}
