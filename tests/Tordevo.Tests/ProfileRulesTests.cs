/*
 * Checks how a server profile's JSON becomes a Data.Profile and how the API client formats dates,
 * without the phone. Read builds the profile JSON from a follower count, a following count and an
 * optional picture, then parses it with ServerProfile. The other tests compare the resulting
 * display text. Tests that format numbers or dates switch the current culture to the invariant one
 * and restore it in finally, so the expected text does not depend on the machine's locale.
 */
using System;
using System.Globalization;
using Tordevo.API;
using Tordevo.API.ServerData;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// The rules the profile and feed pages show their text by.
    /// </summary>
    public class ProfileRulesTests
    {
        /// <summary>
        /// The counts are written into the JSON as raw tokens, so callers pass them already quoted
        /// (for example "\"5\"") or as null.
        /// </summary>
        private static Data.Profile Read(string followers, string following, string picture = null)
        {
            // A missing picture becomes a JSON null, not an empty string.
            var pic = picture == null ? "null" : $"\"{picture}\"";
            var json = $"{{\"_id\":\"id1\",\"user\":{{\"username\":\"alice\",\"Followers\":{followers},\"Following\":{following},\"profile_pic\":{pic}}}}}";
            return new ServerProfile().DeSerializeServerProfile(json);
        }

        /// <summary>
        /// Counts of 1000 and above are shortened to one decimal, so 2300000 reads "2.3M
        /// Followers", while an empty count reads "No Followers".
        /// </summary>
        [Theory]
        [InlineData("\"999\"", "999 Followers")]
        [InlineData("\"1000\"", "1.0K Followers")]
        [InlineData("\"2300000\"", "2.3M Followers")]
        [InlineData("\"\"", "No Followers")]
        public void FollowerCountsAreShortened(string count, string shown)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(shown, Read(count, "\"5\"").PublicProfileInfo.Followers);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ProfileFieldsAreReadAndAMissingPictureIsTheDefault()
        {
            var profile = Read("\"3\"", "\"1500\"");
            Assert.Equal("alice", profile.PublicProfileInfo.UserName);
            Assert.Equal("id1", profile.PublicProfileInfo.ProfileId);
            Assert.Equal("profilepic.png", profile.PublicProfileInfo.PictureLink);
            Assert.EndsWith("K Following", profile.PublicProfileInfo.Following);
            Assert.True(profile.AcceptedEULA);
            Assert.False(profile.IsLoggedIn);
            // A null following count comes out as an empty string, unlike the empty follower count
            // in the theory, which reads "No Followers".
            Assert.Equal("", Read("\"3\"", "null").PublicProfileInfo.Following);
        }

        [Fact]
        public void ServerDatesBecomeLocalShortDates()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using var service = new TordevoAPIService();
                Assert.Equal("03/04/2026", service.ConvertDateFromUTCToLocal("2026-03-04T12:00:00.000Z"));
                // A date with no time part throws rather than parsing, so the method needs the
                // full timestamp form.
                Assert.Throws<ArgumentOutOfRangeException>(() => service.ConvertDateFromUTCToLocal("2026-03-04"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
