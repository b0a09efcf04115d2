/*
 * Checks how the app starts on the phone: the login page when no one is logged in, a failed login,
 * a login and relaunch, and accepting the terms first. The last test loads the app's assembly
 * directly, finds every concrete page and cell in its view namespaces, and builds each one. Most
 * tests use a fresh PhoneSession and read both the screen text and the phone's output log.
 */
using System;
using System.Linq;
using Prism.Mvvm;
using Xamarin.Forms;
using Xunit;

namespace Tordevo.Tests
{
    /// <summary>
    /// The app starting on the phone stand-in, from the start command's Phone.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheAppStartsOnTheLoginPageWhenNoOneIsLoggedIn()
        {
            using var session = new PhoneSession();
            var screen = session.Phone.Launch();
            Assert.Contains("== LoginPage ==", screen);
            // With the fields empty, the login button is shown disabled.
            Assert.Contains("button \"Login\" (disabled)", screen);
        }

        [Fact]
        public void AWrongPasswordShowsTheFailureMessage()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            var screen = session.LogIn("alice", "wrong1");
            Assert.Contains("== LoginPage ==", screen);
            Assert.Contains("Login Failure. Check UserName and Password", screen);
        }

        [Fact]
        public void LoggingInLandsOnTheMainTabsAndARelaunchLogsInAgain()
        {
            using var session = new PhoneSession();
            session.AddUser("alice");
            var screen = session.LogIn("alice");
            Assert.Contains("== MainTabbedPage ==", screen);
            Assert.Contains("== NewsfeedPage ==", screen);

            screen = session.Phone.Relaunch();
            Assert.Contains("== MainTabbedPage ==", screen);
            // The relaunch skips the login page, and the output records an analytics login event.
            Assert.Contains("[analytics] event login", session.Phone.Output);
        }

        [Fact]
        public void ANewProfileMustAcceptTheTermsFirst()
        {
            using var session = new PhoneSession();
            // An account that has not accepted the terms is sent to the terms page before the
            // tabs, and agreeing there records AcceptedEULA on the server.
            session.AddUser("alice", acceptedTerms: false);
            var screen = session.LogIn("alice");
            Assert.Contains("== AcceptEulaPage ==", screen);
            session.Tap("button \"Privacy Policy\"");
            Assert.Contains("[launcher] open https://tordevo.example/index.php/privacy-policy", session.Phone.Output);
            screen = session.Tap("I Agree with the Terms and Conditions");
            Assert.Contains("== MainTabbedPage ==", screen);
            Assert.True(session.Server.Store.User("alice").AcceptedEULA);
        }

        [Fact]
        public void EveryPageAndCellOpensFromItsCompiledXaml()
        {
            // Xamarin.Forms is set up with an Android activity so views can be built. The view
            // model factory answers null for every view, so no view model is created.
            Forms.Init(new Android.App.Activity(), null);
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) => null);
            var views = typeof(Tordevo.App.App).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && (t.Namespace == "Tordevo.App.Views" || t.Namespace == "Tordevo.App.ViewCells") && (typeof(Page).IsAssignableFrom(t) || typeof(Cell).IsAssignableFrom(t)))
                .ToList();
            // The count is pinned at 46, so adding or removing a page or cell in these namespaces
            // means changing this number.
            Assert.Equal(33 + 13, views.Count);
            foreach (var view in views)
            {
                // Each type is built with its parameterless constructor. An exception thrown while
                // building it fails the test.
                var made = Activator.CreateInstance(view);
                Assert.NotNull(made);
            }
        }
    }
}
