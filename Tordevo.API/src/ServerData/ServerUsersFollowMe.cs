/*
 * Converts a JSON list of users into PublicProfile entries and accepts two server formats. One is
 * an array of objects with UserName and ProfilePic, matching this class's own two properties. The
 * other is an array of plain username strings. DeSerializeServerUsersFollowMe picks the format by
 * a text search before parsing, and nothing here catches exceptions.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tordevo.Data;

namespace Tordevo.API.ServerData
{
    public class ServerUsersFollowMe
    {
        public string UserName { get; set; }

        public string ProfilePic { get; set; }

        public List<PublicProfile> DeSerializeServerUsersFollowMe(string UsersFollowMeData)
        {
            List<PublicProfile> Users = new List<PublicProfile>();

            // Any occurrence of the text "UserName" selects the object format. A null input throws
            // here.
            if (UsersFollowMeData.Contains("UserName"))
            {
                List<ServerUsersFollowMe> UsersFollowMe = JsonConvert.DeserializeObject<List<ServerUsersFollowMe>>(UsersFollowMeData); 

                foreach (var follower in UsersFollowMe)
                {
                    // ProfilePic is copied as is, so a missing picture gives a null PictureLink,
                    // unlike the string format below.
                    var Temp = new PublicProfile
                    {
                        UserName = follower.UserName,
                        PictureLink = follower.ProfilePic
                    };
                    Users.Add(Temp);
                }
            }
            else if (!UsersFollowMeData.Contains("[{}]"))
            {
                List<string> UsersFollowMe = JsonConvert.DeserializeObject<List<string>>(UsersFollowMeData);
                    foreach (var follower in UsersFollowMe)
                    {
                        var Temp = new PublicProfile
                        {
                            UserName = follower,
                            PictureLink = "profilepic.png"
                        };
                        Users.Add(Temp);
                    }
            }

            
            return Users;
        }
    }
}
