/*
 * Bootstraps the Prism app: it registers the API service and every view with the container, then
 * opens StartupPage as the root page once initialization finishes. The lifecycle hooks keep a
 * launch counter and a rating flag in Preferences; going to the background clears the flag and
 * stops any audio still playing through the platform audio player. Prism calls RegisterTypes
 * before OnInitialized, so the first navigation depends on the registrations made there.
 */
using System.Runtime.CompilerServices;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Tordevo.App.Interfaces;
using Tordevo.API;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Tordevo.App {
	public partial class App : PrismApplication {
		public App(IPlatformInitializer initializer) : base(initializer) {

		}

		protected override void RegisterTypes(IContainerRegistry containerRegistry)
		{
			// A singleton, so every view model that asks for ITordevoAPIService receives the same
			// instance for the app's lifetime.
			containerRegistry.RegisterSingleton<ITordevoAPIService, TordevoAPIService>();

			// Each page is registered under its class name, which is the key used by
			// NavigateAsync; a page left out of this list cannot be reached by name.
			containerRegistry.RegisterForNavigation<Views.AcceptEulaPage>();
			containerRegistry.RegisterForNavigation<Views.ChangePasswordPage>();
			containerRegistry.RegisterForNavigation<Views.DebugPage>();
			containerRegistry.RegisterForNavigation<Views.FollowersPage>();
			containerRegistry.RegisterForNavigation<Views.ForgotPasswordPage>();
			containerRegistry.RegisterForNavigation<Views.FullPostPage>();
			containerRegistry.RegisterForNavigation<Views.GroupContentPage>();
			containerRegistry.RegisterForNavigation<Views.LoginPage>();
			containerRegistry.RegisterForNavigation<Views.MainPage>();
			containerRegistry.RegisterForNavigation<Views.MainTabbedPage>();
			containerRegistry.RegisterForNavigation<Views.MessengerPage>();
			containerRegistry.RegisterForNavigation<Views.NewPostPage>();
			containerRegistry.RegisterForNavigation<Views.NewsfeedPage>();
			containerRegistry.RegisterForNavigation<Views.NoConnectionPage>();
			containerRegistry.RegisterForNavigation<Views.NotificationsPage>();
			containerRegistry.RegisterForNavigation<Views.OtherFollowersPage>();
			containerRegistry.RegisterForNavigation<Views.OtherUsersProfilePage>();
			containerRegistry.RegisterForNavigation<Views.PlayListContentPage>();
			containerRegistry.RegisterForNavigation<Views.ProfileImageEditPage>();
			containerRegistry.RegisterForNavigation<Views.ProfilePage>();
			containerRegistry.RegisterForNavigation<Views.SearchPage>();
			containerRegistry.RegisterForNavigation<Views.SelectGroupPage>();
			containerRegistry.RegisterForNavigation<Views.SelectNewsfeedGroupPage>();
			containerRegistry.RegisterForNavigation<Views.SelectPlayListPage>();
			containerRegistry.RegisterForNavigation<Views.SettingsPage>();
			containerRegistry.RegisterForNavigation<Views.SignUpEmailPage>();
			containerRegistry.RegisterForNavigation<Views.SignUpFirstNamePage>();
			containerRegistry.RegisterForNavigation<Views.SignUpLastNamePage>();
			containerRegistry.RegisterForNavigation<Views.SignUpPage>();
			containerRegistry.RegisterForNavigation<Views.SignUpPasswordPage>();
			containerRegistry.RegisterForNavigation<Views.SignUpUsernamePage>();
			containerRegistry.RegisterForNavigation<Views.StartupPage>();
			containerRegistry.RegisterForNavigation<Views.TutorialCarouselPage>();
		}

		protected async override void OnInitialized() {
            // Loads the App.xaml resources before the first page is created, since that page may
            // use them.
            InitializeComponent();
            // The leading slash resets the navigation stack, so StartupPage becomes the root page
            // instead of being pushed onto an existing stack.
            await NavigationService.NavigateAsync($"/{nameof(Views.StartupPage)}");
        }

        protected override void OnStart()
        {
			base.OnStart();

			// Returns 0 when the key has never been stored, which happens only on the first
			// launch.
			int appStartCount = Preferences.Get("AppStartCount_Key", 0);

			// Pre-increment, so the first launch stores and tests 1.
			Preferences.Set("AppStartCount_Key", ++appStartCount);

			switch (appStartCount)
			{
				// Example: the second launch reads 1, stores 2 and lands here, setting the flag;
				// the third launch reads 2, stores 3 and falls to default.
				case 2:
				case 15:
				case 50:
					Preferences.Set("AskForRating_Key", true);
					break;
				default:
					// Other launches reset it, so the flag is true only on launches 2, 15 and 50.
					Preferences.Set("AskForRating_Key", false);
					break;
			}
		}

		protected override void OnSleep()
		{
			base.OnSleep();

			// Backgrounding ends the rating flag for this launch.
			Preferences.Set("AskForRating_Key", false);

			// The audio player is resolved from the DependencyService, and Stop is called only
			// when IsPlaying reports that audio is active.
			if (DependencyService.Get<IAudioPlayer>().IsPlaying)
			{
				DependencyService.Get<IAudioPlayer>().Stop();
			}
		}
    }
}
