/*
 * Data shape for the server's notifications JSON: a username, the document ids, and a list of
 * entries. Each entry holds the other user, a type, a post id, a creation date and picture links,
 * all as strings. The class has no conversion method of its own.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using Tordevo.Data;

namespace Tordevo.API.ServerData
{
    public class ServerNotifications
    {
        public class Notification_Srv
        {
            public string _id { get; set; }

            public string OtherUser { get; set; }

            public string NotifyType { get; set; }

            public string PostID { get; set; }

            /// <summary>
            /// Kept as the raw server string; nothing here parses it as a date.
            /// </summary>
            public string DateCreated { get; set; }

            public string PostPic { get; set; }

            public string ProfilePic { get; set; }
        }

        public List<Notification_Srv> Notifications { get; set; }

        public string UserName { get; set; }


        public string _id { get; set; }
        public string __v { get; set; }
    }
}
