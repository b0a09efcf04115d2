using System.Collections.Generic;

namespace Tordevo.Data
{
    /// <summary>
    /// A group of users who share posts. Home and Global are local groups with an empty Id.
    /// </summary>
    public class Group
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Picture { get; set; }
        public List<IPublicProfile> Members { get; set; }
        public List<IPublicProfile> Admins { get; set; }
    }
}
