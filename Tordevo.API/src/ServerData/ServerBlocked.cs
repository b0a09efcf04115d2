/*
 * Converts the server's block-list JSON into a Tordevo.Data.BlockedUser. The text is parsed into
 * this class's nested shape, and DeSerializeServerBlockUsers copies each blocked entry's UserName
 * into the result, dropping the per-entry _id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerBlocked
    {
        public class Blocked_Srv
        {
            public string UserName { get; set; }

            public List<BlockedUserItem_Srv> BlockedUsers { get; set; }
        }

        public class BlockedUserItem_Srv
        {
            public string _id { get; set; }

            public string UserName { get; set; }
        }

        public Blocked_Srv Blocked { get; set; }


        public string _id { get; set; }
        public string __v { get; set; }

        public Tordevo.Data.BlockedUser DeSerializeServerBlockUsers(string BlockData)
        {
            // Parsing is outside the try, so invalid JSON throws to the caller; only the mapping
            // below is guarded.
            ServerBlocked BlockDatas = JsonConvert.DeserializeObject<ServerBlocked>(BlockData);

            var Blocks = new Tordevo.Data.BlockedUser();
            try
            {
                if(BlockDatas != null)
                {
                    // A missing Blocked object throws here and is caught, so no names are added. A
                    // null list is skipped. Names keep the server's order, and duplicates are
                    // kept.
                    if (BlockDatas.Blocked.BlockedUsers != null)
                    {
                        foreach (var block in BlockDatas.Blocked.BlockedUsers)
                        {
                            Blocks.BlockedUsers.Add(block.UserName);
                        }
                    }
                }
                
            
            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;
            }

            return Blocks;
        }
    }
}
