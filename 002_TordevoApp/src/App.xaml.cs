using System.Runtime.CompilerServices;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Tordevo.App.Interfaces;

namespace Tordevo.App {
	public partial class App : PrismApplication {
		public App(IPlatformInitializer initializer) : base(initializer) {

		}

		protected async override void OnInitialized() {
            InitializeComponent();
            await NavigationService.NavigateAsync($"/{nameof(Views.StartupPage)}");
        }

        protected override void OnStart()
        {
			base.OnStart();

			int appStartCount = Preferences.Get("AppStartCount_Key", 0);

			// Pre-increment, so the first launch stores and tests 1.
			Preferences.Set("AppStartCount_Key", ++appStartCount);

			switch (appStartCount)
			{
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

			if (DependencyService.Get<IAudioPlayer>().IsPlaying)
			{
				DependencyService.Get<IAudioPlayer>().Stop();
			}
		}
    }
}
