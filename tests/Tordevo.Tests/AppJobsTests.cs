/*
 * Drives the app end to end through a PhoneSession. Each test seeds the server's Store through
 * session helpers, the API or direct edits under the store's lock. It then launches or logs in on
 * the phone and acts by screen labels, row positions or dialog answers. Tap, Type and Answer
 * return the new screen as text, which the tests search for labels, page headers and counts, and
 * the Store is read back to check what the server saved. BandOfThree builds a shared group setup
 * and hands its open session to the caller, who disposes it.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// The jobs of the pages that came with their view models, from the Phone.
    /// </summary>
    public class AppJobsTests
    {
        /// <summary>
        /// Walks the sign-up pages, sending a bad value before a good one for the user name and the
        /// password. After some Next taps it presses Back, to check that returning to a page keeps
        /// or replaces what was typed there.
        /// </summary>
        [Fact]
        public void SignUpMakesTheAccountThenTheTutorialAndTheTermsLeadToTheTabs()
        {
            using var session = new PhoneSession();
            // Seeding bob makes the later "Bob" user name clash, and the assertion expects that
            // clash even though the letter case differs.
            session.AddUser("bob");
            session.Phone.Launch();
            session.Tap("button \"Sign Up\"");
            session.Type("Enter email address", "alice@example.com");
            session.Tap("button \"Next\"");
            session.Type("Enter first name", "Ali");
            session.Tap("button \"Next\"");
            // Going back and retyping the first name must replace "Ali"; the stored account later
            // shows "Alice".
            session.Phone.Back();
            session.Type("Enter first name", "Alice");
            session.Tap("button \"Next\"");
            session.Type("Enter last name", "Smith");
            session.Tap("button \"Next\"");
            // Going back here and pressing Next again without retyping must keep "Smith" as the
            // last name.
            session.Phone.Back();
            session.Tap("button \"Next\"");
            session.Type("Enter username", "Bob");
            var screen = session.Tap("button \"Next\"");
            Assert.Contains("User Name is not available", screen);
            session.Type("Enter username", "alice");
            session.Tap("button \"Next\"");
            session.Phone.Back();
            session.Tap("button \"Next\"");
            // The entry prefix tells the first password field apart from the "Re-enter password"
            // one.
            session.Type("entry \"Enter password\"", "1234");
            session.Type("Re-enter password", "1234");
            screen = session.Tap("button \"Finish\"");
            Assert.Contains("Password is not acceptable", screen);
            session.Type("entry \"Enter password\"", "sixteen_letters!");
            session.Type("Re-enter password", "sixteen_letters!");
            screen = session.Tap("button \"Finish\"");
            Assert.Contains("Password is not acceptable", screen);
            // A four-character password and a sixteen-character one are both refused, so no
            // account for alice may exist yet.
            Assert.Null(session.Server.Store.User("alice"));
            session.Type("entry \"Enter password\"", "secret1");
            session.Type("Re-enter password", "secret1");
            screen = session.Tap("button \"Finish\"");

            // The account is fetched once and read again after the terms are accepted, so the
            // three flags are expected on this same object.
            var account = session.Server.Store.User("alice");
            Assert.Equal(("secret1", "alice@example.com", "Alice", "Smith"), (account.Password, account.Email, account.FirstName, account.LastName));
            Assert.Contains("== TutorialCarouselPage ==", screen);
            // Swipes until the swipe label is gone, so the test does not fix the number of
            // tutorial pages.
            while (screen.Contains("swipe to the next page"))
                screen = session.Tap("swipe to the next page");
            screen = session.Tap("(closewhite.png)");
            Assert.Contains("== AcceptEulaPage ==", screen);
            screen = session.Tap("I Agree with the Terms and Conditions");
            Assert.Contains("== MainTabbedPage ==", screen);
            Assert.True(account.AcceptedEULA && account.AcceptedPrivacy && account.Over13);

            // Relaunching straight onto the tabs shows that sign-up left the phone logged in.
            screen = session.Phone.Relaunch();
            Assert.Contains("== MainTabbedPage ==", screen);
        }

        /// <summary>
        /// Covers the reset form's success and error messages and a password change that first
        /// fails on a wrong old password. It then checks that only the new password logs in.
        /// </summary>
        [Fact]
        public void ForgotAndChangedPasswords()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            session.Phone.Launch();
            session.Tap("Forgot Password?");
            session.Type("Email Address", "alice@example.com");
            var screen = session.Tap("button \"Submit\"");
            Assert.Contains("Reset Password Email has been sent", screen);
            session.Type("Email Address", "nobody");
            screen = session.Tap("button \"Submit\"");
            Assert.Contains("There was an error processing the request", screen);
            session.Tap("button \"Cancel\"");

            session.Type("entry \"Username\"", "alice");
            session.Type("entry \"Password\"", "secret1");
            session.Tap("button \"Login\"");
            session.Tap("tab \"profile.png\"");
            session.Tap("(profilepic.png)");
            // Tapping the profile picture opens a choice that Answer settles by its label.
            session.Phone.Answer("Change Password");
            session.Type("Old Password", "secret2");
            session.Type("entry \"New Password\"", "better2");
            session.Type("New Password Repeat", "better2");
            screen = session.Tap("button \"Submit\"");
            Assert.Contains("Old Password is not correct.", screen);
            session.Phone.Answer("Ok");
            // Only the old password is retyped; the new password fields keep what was typed before
            // the error.
            session.Type("Old Password", "secret1");
            screen = session.Tap("button \"Submit\"");
            Assert.Contains("Password Changed Successfully.", screen);
            session.Phone.Answer("Ok");
            Assert.Equal("better2", session.Server.Store.User("alice").Password);
            // The device's preferences.json must not hold the key named LoggedInPassword_Key after
            // the change.
            Assert.DoesNotContain("LoggedInPassword_Key", File.ReadAllText(Path.Combine(session.Server.DeviceData, "preferences.json")));

            session.Tap("(profilepic.png)");
            session.Phone.Answer("Edit Profile");
            session.Tap("button \"Logout\"");
            session.Phone.Answer("Yes");
            // After logging out, the old password is refused and the new one reaches the tabs.
            Assert.Contains("Login Failure", session.LogIn("alice", "secret1"));
            Assert.Contains("== MainTabbedPage ==", session.LogIn("alice", "better2"));
        }

        /// <summary>
        /// On a followed user's post, this likes then unlikes, comments with a tag and shares. It
        /// checks the counts on screen and the comments, likes and notifications in the store.
        /// </summary>
        [Fact]
        public void AFullPostIsCommentedLikedAndShared()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            // carl exists so the "@carl" tag in the comment can reach him as a "Tagged User"
            // notification.
            session.AddUser("carl");
            session.AddUser("alice");
            session.NewPost("bob", "Bob's song");
            session.Follow("alice", "bob");
            session.LogIn("alice");

            var screen = session.Tap("(comment.png)");
            Assert.Contains("== FullPostPage ==", screen);
            // A like turns the icon purple with count 1, and a second tap turns it back to count
            // 0, leaving the post's Likes empty.
            screen = session.Tap("(like.png)");
            Assert.Contains("(likepurple.png) \"1\"", screen);
            screen = session.Tap("(likepurple.png)");
            Assert.Contains("(like.png) \"0\"", screen);
            session.Type("Enter Comment", "Great one @carl");
            // The comment is sent with the button drawn as search.png, which returns to the
            // Newsfeed page.
            screen = session.Tap("button (search.png)");
            Assert.Contains("== NewsfeedPage ==", screen);
            Assert.Contains("Great one @carl", screen);
            var post = session.Server.Store.Posts.Single();
            Assert.Equal("Great one @carl", post.Comments.Single().Text);
            Assert.Empty(post.Likes);
            Assert.Contains(session.Server.Store.Notifications["carl"], n => n.NotifyType == "Tagged User");

            session.Tap("(share.png)");
            // Answering Yes confirms the share, and the Ok answer leads to a screen showing the
            // share count at 1.
            screen = session.Phone.Answer("Yes");
            Assert.Contains("You have shared this post", screen);
            screen = session.Phone.Answer("Ok");
            Assert.Contains("(sharepurple.png) \"1\"", screen);
            Assert.Contains(session.Server.Store.Notifications["bob"], n => n.NotifyType == "Share Post" && n.OtherUser == "alice");
            session.Tap("tab \"profile.png\"");
            // After a refresh, alice's profile lists the shared post under her name, with bob's
            // name beside a profile picture.
            screen = session.Tap("list (pull to refresh)");
            Assert.Contains("Bob's song", screen);
            Assert.Contains("\"alice\"", screen);
            Assert.Contains("(profilepic.png) \"bob\"", screen);
        }

        /// <summary>
        /// Edits the caption of one's own post through its menu and checks that an empty caption
        /// disables saving. It then deletes the post.
        /// </summary>
        [Fact]
        public void OnesOwnPostIsEditedAndDeleted()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            session.NewPost("alice", "First words");
            session.LogIn("alice");

            session.Tap("(dropdown.png)");
            var screen = session.Phone.Answer("Edit Post");
            Assert.Contains("Edit Caption", screen);
            // Screen elements carry bracketed numbers. The last entry on the screen is taken as
            // the caption field, and its number is used to type into it directly.
            var entry = Regex.Matches(screen, @"\[(\d+)\] entry").Last().Groups[1].Value;
            session.Phone.Type(int.Parse(entry), "Best words");
            // Clearing the caption leaves the entry empty and disables the save button.
            screen = session.Phone.Type(int.Parse(entry), "");
            Assert.Contains("entry \"Enter New Caption...\": \n", screen);
            Assert.Contains("button (search.png) (disabled)", screen);
            session.Phone.Type(int.Parse(entry), "Better words");
            // The current screen is searched for the last search.png button, which saves the edit.
            var save = Regex.Matches(session.Screen, @"\[(\d+)\] button \(search.png\)").Last().Groups[1].Value;
            session.Phone.Tap(int.Parse(save));
            // The store holds the new caption before the feed is refreshed, and the refresh then
            // shows it.
            Assert.Equal("Better words", session.Server.Store.Posts.Single().Status);
            screen = session.Tap("list (pull to refresh)");
            Assert.Contains("Better words", screen);

            session.Tap("(dropdown.png)");
            screen = session.Phone.Answer("Delete Post");
            // Deleting removes the post from both the screen and the store.
            Assert.DoesNotContain("Better words", screen);
            Assert.Empty(session.Server.Store.Posts);
        }

        /// <summary>
        /// From alice's feed this hides bob's post, flags carl's as Spam and then blocks carl. It
        /// checks the feed after each step and the store's flag and block records.
        /// </summary>
        [Fact]
        public void AnotherUsersPostIsHiddenFlaggedAndItsAuthorBlocked()
        {
            using var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("carl");
            session.AddUser("alice");
            session.NewPost("bob", "Hide me");
            session.NewPost("carl", "Flag me");
            session.Follow("alice", "bob");
            session.Follow("alice", "carl");
            session.LogIn("alice");

            // Taps the element five places after the row holding the caption, which leads to a
            // screen with the safety menu.
            session.Phone.Tap(session.FindRow("Hide me") + 5);
            session.Tap("(safetymenuprofile.png)");
            session.Phone.Answer("Hide this Post");
            session.Phone.Answer("Yes");
            var screen = session.Tap("list (pull to refresh)");
            Assert.DoesNotContain("Hide me", screen);

            session.Phone.Tap(session.FindRow("Flag me") + 5);
            session.Tap("(safetymenuprofile.png)");
            session.Phone.Answer("Flag as Inappropriate");
            screen = session.Phone.Answer("Spam");
            Assert.Contains("You have flagged this post for: Spam", screen);
            session.Phone.Answer("Ok");
            // Exactly one flag is stored, naming who flagged, the reason and the post's author.
            Assert.Equal(("alice", "Spam", "carl"), session.Server.Store.Flags.Select(f => (f.User, f.Reason, f.PostUser)).Single());

            session.Phone.Tap(session.FindRow("Flag me") + 5);
            session.Tap("(safetymenuprofile.png)");
            session.Phone.Answer("Block this User");
            session.Phone.Answer("Yes");
            screen = session.Tap("list (pull to refresh)");
            Assert.DoesNotContain("Flag me", screen);
            Assert.Contains("carl", session.Server.Store.Blocked["alice"]);
        }

        /// <summary>
        /// Plays a song's preview by tapping its artwork and checks that putting the phone to sleep
        /// stops it. It then opens the song's play link from the post menu.
        /// </summary>
        [Fact]
        public void ASongsPreviewPlaysAndStopsAndItsLinkOpens()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            session.NewPost("alice", "Spotify song");
            session.LogIn("alice");

            session.Tap("(https://art.musicshare.example/x.jpg)");
            Assert.Contains("[audio] playing https://previews.musicshare.example/1/x.m4a", session.Phone.Output);
            // Sleep must stop the preview; Resume brings the app back before the next taps.
            session.Phone.Sleep();
            Assert.Contains("[audio] stopped https://previews.musicshare.example/1/x.m4a", session.Phone.Output);
            session.Phone.Resume();

            session.Tap("(dropdown.png)");
            session.Phone.Answer("Play Song Now");
            Assert.Contains("[activity] started VIEW http://www.spotify.com in the browser", session.Phone.Output);

            // Changing the play link in the store and refreshing makes the menu open the new
            // address, so the link comes from the server's data.
            session.Server.Store.Posts.Single().Song.PlayLink = "https://music.apple.example/album/x";
            session.Tap("list (pull to refresh)");
            session.Tap("(dropdown.png)");
            session.Phone.Answer("Play Song Now");
            Assert.Contains("[activity] started VIEW https://music.apple.example/album/x in the browser", session.Phone.Output);
        }

        /// <summary>
        /// Gives alice 25 followers and checks that the follower list shows them all and that a
        /// follower's menu leads to group selection.
        /// </summary>
        [Fact]
        public void FollowerListsLoadMoreAndTheirMenuOffersGroups()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            // Accounts and follows go straight into the store while its Lock is held, skipping
            // sign-up for each follower.
            lock (session.Server.Store.Lock)
            {
                for (var i = 0; i < 25; i++)
                {
                    session.Server.Store.Accounts.Add(new TordevoServer.Account { Id = "u" + i, UserName = "fan" + i });
                    session.Server.Store.Follows.Add(("fan" + i, "alice"));
                }
            }
            session.LogIn("alice");
            session.Tap("tab \"profile.png\"");
            var screen = session.Tap("25 Followers");
            // Counting the quoted fan names checks that all 25 followers are listed.
            Assert.Equal(25, Regex.Matches(screen, "\"fan\\d+\"").Count);
            session.Tap("(dropdown.png)");
            screen = session.Phone.Answer("Add to Group");
            Assert.Contains("== SelectGroupPage ==", screen);
        }

        /// <summary>
        /// Has alice create the group Band and add bob and carl, then logs in the given user and
        /// opens the Groups screen. The caller owns the returned session and must dispose it.
        /// </summary>
        private static PhoneSession BandOfThree(string loggedIn)
        {
            var session = new PhoneSession();
            session.AddUser("bob");
            session.AddUser("carl");
            session.AddUser("alice");
            session.Api(async api =>
            {
                await api.GetUserGroupListAsync("alice");
                await api.NewGroupAsync("Band", "alice");
                await api.AddUserToGroupAsync("Band", new Data.PublicProfile { UserName = "bob" });
                await api.AddUserToGroupAsync("Band", new Data.PublicProfile { UserName = "carl" });
            });
            session.LogIn(loggedIn);
            session.Tap("tab \"profile.png\"");
            session.Tap("button \"Groups\"");
            return session;
        }

        [Fact]
        public void TheGroupAdminRemovesAMember()
        {
            using var session = BandOfThree("alice");
            var screen = session.Tap("\"Band\"");
            Assert.Contains("== GroupContentPage ==", screen);
            // Three rows: alice and the two added members.
            Assert.Equal(3, Regex.Matches(screen, @"\] row").Count);

            // The element two places after a member's row opens that member's options. The admin's
            // own row is answered with Ok, while bob's offers Remove from Group.
            session.Phone.Tap(session.FindRow("alice") + 2);
            screen = session.Phone.Answer("Ok");
            session.Phone.Tap(session.FindRow("bob") + 2);
            screen = session.Phone.Answer("Remove from Group");
            Assert.Equal(2, Regex.Matches(screen, @"\] row").Count);
            // The store keeps the remaining members in order, with alice first.
            Assert.Equal(new[] { "alice", "carl" }, session.Server.Store.Groups.Single().Users);
        }

        /// <summary>
        /// carl, a plain member, answers Ok on bob's row and stays on the group page, but can
        /// remove himself.
        /// </summary>
        [Fact]
        public void AMemberLeavesButCannotChangeOthers()
        {
            using var session = BandOfThree("carl");
            session.Tap("\"Band\"");
            session.Phone.Tap(session.FindRow("bob") + 2);
            var screen = session.Phone.Answer("Ok");
            Assert.Contains("== GroupContentPage ==", screen);
            session.Phone.Tap(session.FindRow("carl") + 2);
            session.Phone.Answer("Remove from Group");
            // carl's removal leaves alice and bob in the store.
            Assert.Equal(new[] { "alice", "bob" }, session.Server.Store.Groups.Single().Users);
        }
    }
}
