/*
 * Reads the server's hidden-posts JSON into a Tordevo.Data.HiddenPost. The text parses into a
 * Hidden object holding a username and a list of post entries. DeSerializeServerHidden then copies
 * the username and each entry's PostId.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerHidden
    {
        public class Hidden_Srv
        {
            public string UserName { get; set; }

            public List<PostIds> Posts { get; set; }
        }

        public class PostIds
        {
            public string _id { get; set; }

            public string PostId { get; set; }
        }

        public Hidden_Srv Hidden { get; set; }


        public string _id { get; set; }
        public string __v { get; set; }

        public Tordevo.Data.HiddenPost DeSerializeServerHidden(string HiddenData)
        {
            ServerHidden HiddenPost = JsonConvert.DeserializeObject<ServerHidden>(HiddenData);

            var Hidden = new Tordevo.Data.HiddenPost();
            try
            {
                // This one check covers both a JSON null document and a missing Hidden object.
                // Either way the HiddenPost comes back untouched.
                if(HiddenPost?.Hidden != null)
                {
                    Hidden.User = HiddenPost.Hidden.UserName;
                    Hidden.PostIds = new List<string>();

                    // A null Posts list throws here and is caught. The User and the empty PostIds
                    // list assigned above stay in the result.
                    foreach (var Id in HiddenPost.Hidden.Posts)
                    {
                        Hidden.PostIds.Add(Id.PostId);
                    }

                }
                
            
            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;
            }

            return Hidden;
        }
    }
}
