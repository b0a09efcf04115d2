/*
 * Turns a JSON array of user documents into Tordevo.Data.PublicProfile entries. Each element
 * parses into ServerUserList. DeSerializeServerUserList copies the document _id as ProfileId, the
 * username and the picture, substituting a default image when none is given. FavoriteSong is
 * parsed but never used.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerUserList
    {
        public class PublicProfile_Srv
        {
            public string UserName { get; set; }

            public string FavoriteSong { get; set; }

            public string profile_pic { get; set; }
        }


        public string _id { get; set; }

        public PublicProfile_Srv User { get; set; }




        public List<Tordevo.Data.PublicProfile> DeSerializeServerUserList(string UserListData)
        {
            // Parsing is outside the try, so malformed JSON or a non-array top level throws to the
            // caller.
            List<ServerUserList> Profiles = JsonConvert.DeserializeObject<List<ServerUserList>>(UserListData);

            var Users = new List<Tordevo.Data.PublicProfile>();

            try
            {
                foreach (var user in Profiles)
                {
                    // Null array elements are skipped. An element with no User object throws
                    // below, and the catch ends the loop. Only profiles added before that are
                    // returned.
                    if (user != null)
                    {
                        var _PublicProfileTemp = new Tordevo.Data.PublicProfile();
                        _PublicProfileTemp.ProfileId = user._id;
                        _PublicProfileTemp.UserName = user.User.UserName;
                        // Only null falls back to the default image; an empty string is kept.
                        if ((user.User.profile_pic) != null)
                        {
                            _PublicProfileTemp.PictureLink = user.User.profile_pic;
                        }
                        else
                        {
                            _PublicProfileTemp.PictureLink = "profilepic.png";
                        }

                        Users.Add(_PublicProfileTemp);
                    }

                }
            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;
            }

            return Users;
        }
    }
}
