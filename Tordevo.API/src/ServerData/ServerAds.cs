/*
 * Maps the server's ads-setting JSON onto a Tordevo.Data.Ads: Newtonsoft parses the text into this
 * class's shape, and DeSerializeServerAds copies only the ads flag across.
 */
using System;
using Newtonsoft.Json;

namespace Tordevo.API.ServerData
{
    public class ServerAds
    {
        public class AdsEnabled_Srv
        {
            public bool ads { get; set; }

            public string account { get; set; }
        }


        public AdsEnabled_Srv AdsEnabled { get; set; }


        public string _id { get; set; }
        public string __v { get; set; }

        public Tordevo.Data.Ads DeSerializeServerAds(string AdsData)
        {
            // Parsing sits outside the try, so malformed JSON throws to the caller.
            ServerAds AdsTemp = JsonConvert.DeserializeObject<ServerAds>(AdsData);

            var Ads = new Tordevo.Data.Ads();
            try
            {
                if (AdsData != null)
                {
                    // If AdsEnabled is missing, this throws and is caught, and the returned Ads
                    // keeps the flag value a new Ads starts with.
                    Ads.AdsEnabled = AdsTemp.AdsEnabled.ads;
                }
                
                
            
            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;
            }

            return Ads;
        }
    }
}
