/*
 * Copies the logged-in profile from the API service into bindable fields when constructed, and
 * writes nothing back until SaveProfile runs. SaveProfile builds a new Profile from the current
 * one with the edited bio, names, email and explicit setting, and sends it. When the explicit
 * setting changed, it also saves that setting on its own and reloads the general feed, its likes
 * and the profile posts. Logout clears the stored login, stops playback, resets the service and
 * the image cache, and starts over at the login page. Test mode lives only in the IsTestMode_Key
 * preference, which this page flips and displays.
 */
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Cache;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.App.Interfaces;
using Tordevo.Data;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    /// <summary>
    /// Edits the user's bio, full name, email and explicit content setting, and offers sharing the
    /// app, test mode, the debug page and logging out.
    /// </summary>
    public class SettingsPageViewModel : BindableBase
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// True while SaveProfile runs, so a second tap does nothing until it ends.
        /// </summary>
        bool _saveActive;

        Color _runtimeButtonBorderColor;
        public Color RuntimeButtonBorderColor
        {
            get => _runtimeButtonBorderColor;
            set => SetProperty(ref _runtimeButtonBorderColor, value);
        }

        double _runtimeButtonBorderWidth;
        public double RuntimeButtonBorderWidth
        {
            get => _runtimeButtonBorderWidth;
            set => SetProperty(ref _runtimeButtonBorderWidth, value);
        }

        double _runtimeButtonOpacity;
        public double RuntimeButtonOpacity
        {
            get => _runtimeButtonOpacity;
            set => SetProperty(ref _runtimeButtonOpacity, value);
        }

        string _profileImage;
        public string ProfileImage
        {
            get => _profileImage;
            set => SetProperty(ref _profileImage, value);
        }

        string _bio;
        public string Bio
        {
            get => _bio;
            set => SetProperty(ref _bio, value);
        }

        string _userName;
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        string _fullName;
        public string FullName
        {
            get => _fullName;
            set => SetProperty(ref _fullName, value);
        }

        string _email;
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        bool _allowExplicitContent;
        public bool AllowExplicitContent
        {
            get => _allowExplicitContent;
            set => SetProperty(ref _allowExplicitContent, value);
        }

        string _tordevoVersion;
        public string TordevoVersion
        {
            get => _tordevoVersion;
            set => SetProperty(ref _tordevoVersion, value);
        }

        string _testMode;
        public string TestMode
        {
            get => _testMode;
            set => SetProperty(ref _testMode, value);
        }

        public SettingsPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // It needs none of the services, so it runs before they are stored.
            SetupForRuntimePlatform();

            _apiService = apiService;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);
            ShowDebugCommand = new DelegateCommand(ShowDebug);
            SaveProfileCommand = new DelegateCommand(SaveProfile);
            LogoutCommand = new DelegateCommand(Logout);
            ShareTordevoCommand = new DelegateCommand(ShareTordevo);
            TestModeCommand = new DelegateCommand(ToggleTestMode);

            IProfile profile = _apiService.UserProfile;
            ProfileImage = profile.PublicProfileInfo.PictureLink;
            Bio = profile.Bio;
            UserName = profile.PublicProfileInfo.UserName;
            // An empty last name would leave a trailing space, which Trim removes: first "Jo" and
            // last "" give "Jo".
            FullName = $"{profile.FirstName} {profile.LastName}".Trim();
            Email = profile.Email;
            AllowExplicitContent = profile.AllowExplicitContent;
            TordevoVersion = TordevoAPIStrings.TordevoVersion;
            ShowTestMode();
        }

        void ShowTestMode()
        {
            // A missing key reads as false, so Test Mode shows Off until it is first toggled.
            TestMode = Preferences.Get("IsTestMode_Key", false) ? "Test Mode: On" : "Test Mode: Off";
        }

        void SetupForRuntimePlatform()
        {
            switch (Device.RuntimePlatform)
            {
                case "iOS":
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    break;
                case "Android":
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    break;
                default:
                    RuntimeButtonBorderColor = Color.Red;
                    RuntimeButtonBorderWidth = 1.0;
                    RuntimeButtonOpacity = 0.1;
                    break;
            }
        }

        public DelegateCommand NavigateBackCommand { get; set; }
        async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand ShowDebugCommand { get; set; }
        async void ShowDebug()
        {
            // Prism resolves "DebugPage" by the name it was registered under.
            await _navigationService.NavigateAsync("DebugPage");
        }

        public DelegateCommand SaveProfileCommand { get; set; }
        /// <summary>
        /// The service keeps the profile it is given, so it gets a full copy of the current one with
        /// the edits. The explicit content setting is saved apart and reloads the feeds it filters.
        /// </summary>
        async void SaveProfile()
        {
            if (_saveActive)
                return;
            _saveActive = true;

            IProfile current = _apiService.UserProfile;
            // Split with a count of 2 cuts only at the first space. "A B C" gives FirstName "A"
            // and LastName "B C". An empty or null FullName gives FirstName "" and LastName "". "A
            // B" gives LastName " B", because the rest is not trimmed.
            var names = (FullName ?? "").Trim().Split(new[] { ' ' }, 2);
            Profile profile = new Profile
            {
                IsLoggedIn = current.IsLoggedIn,
                AllowExplicitContent = AllowExplicitContent,
                AcceptedEULA = current.AcceptedEULA,
                AcceptedPrivacy = current.AcceptedPrivacy,
                Over13 = current.Over13,
                FirstName = names[0],
                LastName = names.Length > 1 ? names[1] : "",
                Email = Email,
                Password = current.Password,
                Phone = current.Phone,
                Bio = Bio,
            };
            // The public info is copied from the current profile, not from the page, so an edit of
            // the UserName field is not saved.
            profile.PublicProfileInfo.UserName = current.PublicProfileInfo.UserName;
            profile.PublicProfileInfo.ProfileId = current.PublicProfileInfo.ProfileId;
            profile.PublicProfileInfo.PictureLink = current.PublicProfileInfo.PictureLink;
            profile.PublicProfileInfo.Followers = current.PublicProfileInfo.Followers;
            profile.PublicProfileInfo.Following = current.PublicProfileInfo.Following;
            // This compares against the profile as it was before the save, and decides whether the
            // setting is also sent on its own and the feeds are reloaded.
            bool explicitChanged = AllowExplicitContent != current.AllowExplicitContent;

            // On a false answer, nothing else is sent and the page stays open for another try.
            if (await _apiService.UpdateUserProfileAsync(profile))
            {
                if (explicitChanged)
                {
                    await _apiService.UpdateExplicitSettingAsync(UserName, AllowExplicitContent);
                    await RefreshFeeds();
                }
                // The alert is awaited before GoBackAsync, so the page closes only after the alert
                // is dismissed.
                await _pageDialogService.DisplayAlertAsync("Edit Profile", "Your profile has been saved.", "OK");
                await _navigationService.GoBackAsync();
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Edit Profile", "Your profile could not be saved.", "OK");
            }
            _saveActive = false;
        }

        async Task RefreshFeeds()
        {
            // Both paged feeds go back to index 0 with their end flags cleared, so the reloads
            // below begin at index 0.
            _apiService.GeneralfeedIndex = 0;
            _apiService.ReachedGeneralfeedEnd = false;
            _apiService.ProfilePostsIndex = 0;
            _apiService.ReachedProfilePostsEnd = false;
            // The general feed is loaded before its likes are checked, then the profile posts, all
            // with the new setting.
            await _apiService.GetGeneralFeedAsync(UserName, AllowExplicitContent);
            await _apiService.CheckLikesAsync(UserName, "Home");
            await _apiService.GetPostAsync(UserName, AllowExplicitContent);
        }

        public DelegateCommand LogoutCommand { get; set; }
        /// <summary>
        /// Forgets the stored login, as the startup page does for a login that no longer works,
        /// and returns to the login page.
        /// </summary>
        async void Logout()
        {
            // The overload with accept and cancel texts returns true only for Yes.
            if (await _pageDialogService.DisplayAlertAsync("Logout", "Do you want to log out of Tordevo?", "Yes", "No"))
            {
                Preferences.Set("IsLoggedIn_Key", false);
                // The password is removed from both Preferences and SecureStorage, so neither
                // store keeps a copy.
                Preferences.Set("LoggedInUserName_Key", "");
                Preferences.Remove("LoggedInPassword_Key");
                SecureStorage.Remove("LoggedInPassword_Key");

                var audioPlayer = DependencyService.Get<IAudioPlayer>();
                if (audioPlayer.IsPlaying)
                {
                    audioPlayer.Stop();
                }

                // The service state and all cached images are cleared before navigating. The
                // leading slash makes Prism start a new navigation stack, so Back cannot return
                // here after logout.
                _apiService.ResetAPI();
                await ImageService.Instance.InvalidateCacheAsync(CacheType.All);
                await _navigationService.NavigateAsync("/LoginPage");
            }
        }

        public DelegateCommand ShareTordevoCommand { get; set; }
        async void ShareTordevo()
        {
            // Opens the system share sheet with this text and link.
            await Share.RequestAsync(new ShareTextRequest
            {
                Title = "Share Tordevo",
                Text = "Share music with your friends on Tordevo.",
                Uri = "https://tordevo.example",
            });
        }

        public DelegateCommand TestModeCommand { get; set; }
        /// <summary>
        /// The service picks its server when it is made, so the change holds from the next start.
        /// </summary>
        void ToggleTestMode()
        {
            // Flips the stored value; ShowTestMode then reads it back for the label.
            Preferences.Set("IsTestMode_Key", !Preferences.Get("IsTestMode_Key", false));
            ShowTestMode();
        }
    }
}
