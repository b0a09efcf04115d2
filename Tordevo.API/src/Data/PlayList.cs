using System.Collections.Generic;

namespace Tordevo.Data
{
    /// <summary>
    /// A user's named list of songs. Songs stays null until a song is added.
    /// </summary>
    public class PlayList
    {
        public string Name { get; set; }
        public IPublicProfile User { get; set; }
        public List<ISong> Songs { get; set; }
        public string CoverArtLink { get; set; }
    }
}
