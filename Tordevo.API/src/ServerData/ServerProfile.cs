/*
 * Builds a Tordevo.Data.Profile from the server's profile JSON. The text parses into an outer
 * object with _id and __v that wraps a Profile_Srv user. DeSerializeServerProfile copies the
 * contact fields and fills PublicProfileInfo with the username, document id and picture. It also
 * turns the follower and following counts into display text such as "1.5K Followers". The consent
 * flags default to true in Profile_Srv's constructor.
 */
using System;
using Newtonsoft.Json;

using Tordevo.Data;

namespace Tordevo.API.ServerData
{
    public class ServerProfile
    {
        public class Profile_Srv
        {
            public string address { get; set; }

            public string name { get; set; }

            public string password { get; set; }

            public string email { get; set; }

            public string username { get; set; }

            public string Bio { get; set; }

            public string FirstName { get; set; }

            public string LastName { get; set; }

            public string Phone { get; set; }

            public string profile_pic { get; set; }

            public string Following { get; set; }

            public string Followers { get; set; }



            public bool AcceptedEULA { get; set; }

            public bool AcceptedPrivacy {get; set; }

            public bool Over13 { get; set; }

            public bool ExplicitContent { get; set; }

            /// <summary>
            /// Json.NET runs this constructor before filling properties. A flag missing from the
            /// JSON stays true; only an explicit false turns it off.
            /// </summary>
            public Profile_Srv()
	        {
                AcceptedEULA = true;
                AcceptedPrivacy = true;
                Over13 = true;
                ExplicitContent = true;
	        }
        }


        public string _id { get; set; }
        public string __v { get; set; }

        public Profile_Srv user { get; set; }

        public Tordevo.Data.Profile DeSerializeServerProfile(string ProfileData)
        {
            // Parsing is outside the try, so malformed JSON throws to the caller.
            ServerProfile ProfileTemp = JsonConvert.DeserializeObject<ServerProfile>(ProfileData);

            var Profile = new Tordevo.Data.Profile();
            try
            {
                // A missing user object throws on the first copy below and is caught, returning a
                // Profile with nothing copied from the server.
                if(ProfileTemp != null)
                {
                    Profile.Bio = ProfileTemp.user.Bio;
                    Profile.Email = ProfileTemp.user.email;
                    Profile.FirstName = ProfileTemp.user.FirstName;
                    Profile.LastName = ProfileTemp.user.LastName;
                    Profile.PublicProfileInfo.UserName = ProfileTemp.user.username;
                    Profile.PublicProfileInfo.ProfileId = ProfileTemp._id;
                    Profile.Phone = ProfileTemp.user.Phone;
                    // Only null falls back to the bundled default image; an empty string is kept
                    // as is.
                    if ((ProfileTemp.user.profile_pic) != null)
                    {
                        Profile.PublicProfileInfo.PictureLink = ProfileTemp.user.profile_pic;
                    }
                    else
                    {
                        Profile.PublicProfileInfo.PictureLink = "profilepic.png";
                    }

                    // Counts arrive as strings. An empty or missing count gives "No Followers",
                    // and text that does not parse as a number is shown unchanged with the suffix.
                    if (!string.IsNullOrEmpty(ProfileTemp.user.Followers))
                    {
                        string displayFollowers = "";
                        // Example: "1500" is at least 1000, so it becomes 1.5 and then "1.5K".
                        // "2500000" becomes "2.5M", and "999" stays "999". F1 rounds to one
                        // decimal, so 999999 gives "1000.0K". Parsing and formatting use the
                        // current culture, so the decimal separator follows the device locale.
                        if (double.TryParse(ProfileTemp.user.Followers, out double followerValue))
                        {
                            if (followerValue >= 1000000)
                            {
                                followerValue /= 1000000;
                                displayFollowers = $"{followerValue:F1}M";
                            }
                            else if (followerValue >= 1000)
                            {
                                followerValue /= 1000;
                                displayFollowers = $"{followerValue:F1}K";
                            }
                            else
                            {
                                // Below 1000 the parsed value prints as a plain number: "42.0"
                                // becomes "42 Followers".
                                displayFollowers = followerValue.ToString();
                            }

                            Profile.PublicProfileInfo.Followers = displayFollowers + " Followers";
                        }
                        else
                        {
                            Profile.PublicProfileInfo.Followers = ProfileTemp.user.Followers + " Followers";
                        }


                    }
                    else
                    {
                        Profile.PublicProfileInfo.Followers = "No Followers";
                    }

                    // Mirrors the follower formatting, except that an empty or missing count gives
                    // an empty string instead of a "No ..." message.
                    if (!string.IsNullOrEmpty(ProfileTemp.user.Following))
                    {
                        string displayFollows = "";
                        

                        // Same thresholds: "12000" divides to 12 and shows as "12.0K Following".
                        if (double.TryParse(ProfileTemp.user.Following, out double followingValue))
                        {
                            if (followingValue >= 1000000)
                            {
                                followingValue /= 1000000;
                                displayFollows = $"{followingValue:F1}M";
                            }
                            else if (followingValue >= 1000)
                            {
                                followingValue /= 1000;
                                displayFollows = $"{followingValue:F1}K";
                            }
                            else
                            {
                                displayFollows = followingValue.ToString();
                            }

                            Profile.PublicProfileInfo.Following = displayFollows + " Following";
                        }
                        else
                        {
                            Profile.PublicProfileInfo.Following = ProfileTemp.user.Following + " Following";
                        }
                    }
                    else
                    {
                        Profile.PublicProfileInfo.Following = "";
                    }

                    // These come from Profile_Srv, so each is true unless the JSON held false.
                    Profile.AcceptedEULA = ProfileTemp.user.AcceptedEULA;
                    Profile.AcceptedPrivacy = ProfileTemp.user.AcceptedPrivacy;
                    Profile.Over13 = ProfileTemp.user.Over13;
                    Profile.AllowExplicitContent = ProfileTemp.user.ExplicitContent;
                }
                
                
            
            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;
            }

            return Profile;
        }


    }
}
