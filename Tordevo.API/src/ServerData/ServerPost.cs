/*
 * Data shape for one post document from the server. An outer object with _id, __v and profile_pic
 * wraps a Post_Srv holding status, author, time fields, the attached song, comments, likes, a
 * group marker and share fields. No conversion method exists here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerPost
    {
        public class Post_Srv
        {
            public string status { get; set; }

            /// <summary>
            /// Both time and date stay raw strings; nothing here parses them.
            /// </summary>
            public string time { get; set; }

            public string username { get; set; }

            public List<Comment_Srv> comment { get; set; }

            public List<Like_Srv> likes { get; set; }

            /// <summary>
            /// Parses straight into Tordevo.Data.Song, so the song's JSON keys are matched against
            /// that type's property names.
            /// </summary>
            public Tordevo.Data.Song song { get; set; }

            public string date { get; set; }

            public string profileimage { get; set; }

            public bool grouppost { get; set; }

            public string originalpostid { get; set; }
            public string originalusername { get; set; }
            public string shareprofileimage { get; set; }
            public int numberofshares { get; set; }
        }

        public class Comment_Srv
        {
            public string _id { get; set; }

            public string comment { get; set; }

            public string username { get; set; }

            public string profileimage { get; set; }

            public string profileid { get; set; }
        }

        /// <summary>
        /// Each like carries only its _id.
        /// </summary>
        public class Like_Srv
        {
            public string _id { get; set; }
        }

        public Post_Srv Post { get; set; }

        public string profile_pic { get; set; }

        public string _id { get; set; }
        public string __v { get; set; }
    }
}
