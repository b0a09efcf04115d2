/*
 * Turns a JSON array of group documents into Tordevo.Data.Group objects. Each element parses into
 * ServerGroup. DeSerializeServerGroup builds a Group from the document _id, the name, a fixed
 * picture, and member and admin lists of placeholder PublicProfile objects that hold only a
 * username. GroupPic and PostIds are parsed but never copied.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerGroup
    {
        public class Group_Srv
        {
            public string GroupName { get; set; }

            public string GroupPic { get; set; }

            public List<string> GroupUsers { get; set; }

            public List<string> PostIds { get; set; }

            public List<string> Admin { get; set; }
        }


        public Group_Srv Group { get; set; }


        public string _id { get; set; }
        public string __v { get; set; }

        public List<Tordevo.Data.Group> DeSerializeServerGroup(string GroupData)
        {
            // The whole string must be a JSON array. Parsing is outside the try, so bad JSON
            // throws to the caller.
            List<ServerGroup> Groups = JsonConvert.DeserializeObject<List<ServerGroup>>(GroupData);

            var Group = new List<Tordevo.Data.Group>();

            try
            {
                // Elements with a null Group are skipped. An exception part-way, such as a null
                // GroupUsers or Admin list, is caught and ends the loop. Groups finished before it
                // are still returned, and the one being built is dropped.
                foreach (var serverGroup in Groups)
                {
                    if (serverGroup.Group != null)
                    {
                        var _GroupTemp = new Tordevo.Data.Group();

                        
                        _GroupTemp.Members = new List<Tordevo.Data.IPublicProfile>();
                        _GroupTemp.Admins = new List<Tordevo.Data.IPublicProfile>();
                        _GroupTemp.Id = serverGroup._id;
                        _GroupTemp.Name = serverGroup.Group.GroupName;
                        // The server's GroupPic is ignored; every group gets this bundled image
                        // name.
                        _GroupTemp.Picture = "newsfeedselectgroup.png";



                        foreach (var username in serverGroup.Group.GroupUsers)
                        {
                            // GroupUsers holds plain usernames, so each member gets an empty
                            // ProfileId and the default picture.
                            var temp = new Tordevo.Data.PublicProfile()
                            {
                                UserName = username,
                                ProfileId = "",
                                PictureLink = "profilepic.png"
                            };
                            _GroupTemp.Members.Add(temp);

                        }

                        // Admins are built apart from members, so a user in both lists becomes two
                        // separate profile objects.
                        foreach (var username in serverGroup.Group.Admin)
                        {
                            var temp = new Tordevo.Data.PublicProfile()
                            {
                                UserName = username,
                                ProfileId = "",
                                PictureLink = "profilepic.png"
                            };
                            _GroupTemp.Admins.Add(temp);

                        }

                        Group.Add(_GroupTemp);
                    }

                }
            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;
            }

            return Group;
        }
    }
}
