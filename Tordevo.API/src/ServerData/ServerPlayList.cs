/*
 * Converts a JSON array of playlist documents into Tordevo.Data.PlayList objects. Each element
 * parses into ServerPlayList, and DeSerializeServerPlayList copies the name and songs. Songs
 * already parse straight into Tordevo.Data.Song, so they are added as they are. User and comment
 * ids are parsed but not copied.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerPlayList
    {
        public class PlayList_Srv
        {
            public string User { get; set; }

            public string Name { get; set; }

            public List<Comment_Srv> comment { get; set; }

            public List<Tordevo.Data.Song> Songs { get; set; }
        }

        public class Comment_Srv
        {
            public string _id { get; set; }
        }


        public PlayList_Srv PlayList { get; set; }


        public string _id { get; set; }
        public string __v { get; set; }

        public List<Tordevo.Data.PlayList> DeSerializeServerPlayList(string PlayListData)
        {
            // Parsing is outside the try, so malformed JSON or a non-array top level throws to the
            // caller.
            List<ServerPlayList> Lists = JsonConvert.DeserializeObject<List<ServerPlayList>>(PlayListData);

            var PlayList = new List<Tordevo.Data.PlayList>();
            try
            {
                foreach (var Post in Lists)
                {
                    // Elements without a PlayList object are skipped rather than producing empty
                    // playlists.
                    if (Post.PlayList != null)
                    {
                        var _PlayListTemp = new Tordevo.Data.PlayList();
                        _PlayListTemp.Songs = new List<Tordevo.Data.ISong>();
                        _PlayListTemp.Name = Post.PlayList.Name;

                        // A null Songs list throws here and is caught, ending the loop. Playlists
                        // already added are returned, and this one is dropped.
                        foreach (var song in Post.PlayList.Songs)
                        {
                            _PlayListTemp.Songs.Add(song);
                        }

                        PlayList.Add(_PlayListTemp);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;
            }

            return PlayList;
        }
    }
}
