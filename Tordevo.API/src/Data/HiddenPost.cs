using System.Collections.Generic;

namespace Tordevo.Data
{
    /// <summary>
    /// The posts a user has hidden. PostIds starts empty.
    /// </summary>
    public class HiddenPost
    {
        public string User { get; set; }
        public List<string> PostIds { get; set; } = new List<string>();
    }
}
