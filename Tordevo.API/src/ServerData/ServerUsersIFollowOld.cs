/*
 * Does the same conversion as ServerUsersIFollowNew, but for a document whose UserIFollow list
 * holds plain username strings. Each name becomes a PublicProfile with an empty ProfileId and the
 * default picture.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerUsersIFollowOld
    {
        public class Following_Srv
        {
            public List<string> UserIFollow { get; set; }

            public string UserName { get; set; }
        }

        public Following_Srv Following { get; set; }

        public string _id { get; set; }
        public string __v { get; set; }

        public List<Tordevo.Data.PublicProfile> DeSerializeServerUsersIFollow(string UsersIFollowData)
        {
            ServerUsersIFollowOld UsersIFollow = JsonConvert.DeserializeObject<ServerUsersIFollowOld>(UsersIFollowData);

            List<Tordevo.Data.PublicProfile> Users = new List<Tordevo.Data.PublicProfile>();
            // As in ServerUsersIFollowNew, nothing is caught here: a null document, Following
            // object or UserIFollow list throws to the caller.
            foreach (var user in UsersIFollow.Following.UserIFollow)
            {
                var Temp = new Tordevo.Data.PublicProfile
                {
                    ProfileId = "",
                    UserName = user,
                    PictureLink = "profilepic.png"
                };

                Users.Add(Temp);
            }

            return Users;
        }
    }
}
