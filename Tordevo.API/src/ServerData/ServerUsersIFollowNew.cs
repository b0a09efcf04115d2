/*
 * Converts a followed-users document into PublicProfile entries. The JSON parses into a Following
 * object whose UserIFollow list holds objects with _id, UserName and ProfilePic.
 * DeSerializeServerUsersIFollow maps each of them to a profile. The Following object's own
 * UserName and ProfilePic are parsed but not used.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerUsersIFollowNew
    {
        public class Following_Srv
        {
            public List<UserFollowed_Srv> UserIFollow { get; set; }

            public string UserName { get; set; }

            public string ProfilePic { get; set; }
        }

        public class UserFollowed_Srv
        {
            public string _id { get; set; }

            public string UserName { get; set; }

            public string ProfilePic { get; set; }
        }

        public Following_Srv Following { get; set; }


        public string _id { get; set; }
        public string __v { get; set; }

        public List<Tordevo.Data.PublicProfile> DeSerializeServerUsersIFollow(string UsersIFollowData)
        {
            ServerUsersIFollowNew UsersIFollow = JsonConvert.DeserializeObject<ServerUsersIFollowNew>(UsersIFollowData);

            List<Tordevo.Data.PublicProfile> Users = new List<Tordevo.Data.PublicProfile>();
            // There is no try and no null check: a JSON null, a missing Following object or a null
            // UserIFollow list throws to the caller. An empty list returns an empty result.
            foreach (var user in UsersIFollow.Following.UserIFollow)
            {
                // Each entry's own _id becomes the ProfileId. ProfilePic is copied without a
                // fallback, so a missing picture stays null.
                var Temp = new Tordevo.Data.PublicProfile
                {
                    ProfileId = user._id,
                    UserName = user.UserName,
                    PictureLink = user.ProfilePic
                };

                Users.Add(Temp);
            }

            return Users;
        }
    }
}
