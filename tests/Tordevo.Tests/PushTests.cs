/*
 * Checks push registration and delivery, the debug page and the store review prompt, by driving a
 * PhoneSession. The first login leaves exactly one endpoint in the server's Store. The endpoint's
 * key is saved as the user's Arn, and the debug page shows it with the device token. A push shows
 * up as a notification in the phone's output. The review request appears only after a relaunch,
 * and the relaunch does not register a second endpoint.
 */
using System.Linq;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// Push registration and messages, the debug page and the store review, from the Phone.
    /// </summary>
    public class PushTests
    {
        [Fact]
        public void TheFirstLaunchRegistersForPushAndTheDebugPageShowsIt()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            session.LogIn("alice");

            // Single fails unless this login created exactly one endpoint.
            var endpoint = session.Server.Store.Endpoints.Single();
            Assert.StartsWith("stand-in-token-", endpoint.Value.Token);
            Assert.Equal(endpoint.Key, session.Server.Store.User("alice").Arn);

            session.Tap("tab \"profile.png\"");
            session.Tap("(profilepic.png)");
            session.Phone.Answer("Edit Profile");
            var screen = session.Tap("(no label)");
            Assert.Contains("== DebugPage", screen);
            Assert.Contains($"Push ARN Endpoint: '{endpoint.Key}'", screen);
            Assert.Contains($"Device Token: '{endpoint.Value.Token}'", screen);
            Assert.Contains("Username: 'alice'", screen);
        }

        [Fact]
        public void APushShowsANotificationAndTheSecondStartAsksForAReview()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            session.LogIn("alice");
            session.Phone.Push("bob liked your post");
            Assert.Contains("[notification] Tordevo: bob liked your post", session.Phone.Output);
            // No review is requested on the first launch; the relaunch below brings the request.
            Assert.DoesNotContain("[store review]", session.Phone.Output);

            session.Phone.Relaunch();
            Assert.Contains("[store review] review requested", session.Phone.Output);
            Assert.Single(session.Server.Store.Endpoints);
        }
    }
}
