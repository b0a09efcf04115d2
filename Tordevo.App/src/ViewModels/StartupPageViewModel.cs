/*
 * Decides where the app goes at startup. OnNavigatedTo loads ads, then runs AutoLogin if the saved
 * logged-in flag is set; otherwise it clears the image cache and opens the login page. AutoLogin
 * logs in with the saved username and password, loads the profile and starts the feed refreshes.
 * It then loads the lists, playlist, notifications and follower data and routes to the tutorial,
 * EULA acceptance or the main tabs. A failed login clears the saved credentials and opens the
 * login page. GetStoredPasswordAsync and StorePasswordAsync turn secure-storage failures into an
 * empty string or false.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Cache;
using Prism.Mvvm;
using Prism.Navigation;
using Tordevo.API;
using Tordevo.App.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    public class StartupPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;

        public StartupPageViewModel(ITordevoAPIService apiService, INavigationService navigationService)
        {
            _apiService = apiService;
            _navigationService = navigationService;
        }

        async void AutoLogin()
        {
            // A missing key gives an empty string.
            var userName = Preferences.Get("LoggedInUserName_Key", "");
            var password = Preferences.Get("LoggedInPassword_Key", "");
            // A password still in preferences is used first. Secure storage is read only when
            // preferences hold none.
            if (String.IsNullOrEmpty(password))
                password = await GetStoredPasswordAsync();

            if (await _apiService.LoginAsync(userName, password))
            {
                //Log user ID in analytics
                var analytics = DependencyService.Get<IFirebaseAnalyticsService>();
                // The null-conditional calls skip analytics when DependencyService finds no
                // implementation and returns null.
                analytics?.SetUserId(userName);
                analytics?.LogEvent("login");

                await _apiService.UpdateFollowersCountAsync(userName);

                // A successful login is not enough to continue. The profile must report logged in
                // and must load, or the method ends without navigating.
                if (_apiService.UserProfile.IsLoggedIn)
                {
                    if (await _apiService.GetUserProfileAsync(userName))
                    {
                        Preferences.Set("IsLoggedIn_Key", true);
                        Preferences.Set("LoggedInUserName_Key", userName);
                        // The preference copy of the password is removed only after the
                        // secure-storage write succeeds. A failed write leaves it in place as the
                        // fallback for the next start.
                        if (await StorePasswordAsync(password))
                            Preferences.Remove("LoggedInPassword_Key");

                        // Both refreshes are async void and are not awaited. They start here and
                        // run alongside the awaited loads below.
                        RefreshGeneralFeed();
                        RefreshUserPosts();
                        await _apiService.GetPlaylistAsync(userName);
                        await _apiService.GetUserGroupListAsync(userName);
                        await _apiService.GetNotificationsAsync(userName);
                        await _apiService.GetUsersIFollowAsync(userName, false);
                        await _apiService.GetUsersFollowMeAsync(userName, false);
                        await _apiService.GetTopFollowersAsync();
                        // The ARN is set from preferences before UpdateArnEndPointAsync is called.
                        _apiService.PushNotificationARN = Preferences.Get("PushNotificationsARN_Key", "");
                        await _apiService.UpdateArnEndPointAsync(userName);

                        // The default of true means the tutorial shows only when the key exists
                        // and is false. The flag is set after navigating, so the tutorial shows
                        // once.
                        if (Preferences.Get("TutorialHasBeenShown_Key", true) == false)
                        {
                            await _navigationService.NavigateAsync("TutorialCarouselPage");
                            Preferences.Set("TutorialHasBeenShown_Key", true);
                        }
                        else if (!(_apiService.UserProfile.AcceptedEULA && _apiService.UserProfile.AcceptedPrivacy))
                        {
                            // The leading slash makes this an absolute Prism navigation that
                            // resets the page stack. This page is reached when either the EULA or
                            // the privacy terms are not accepted.
                            await _navigationService.NavigateAsync("/AcceptEulaPage");
                        }
                        else
                        {
                            await _navigationService.NavigateAsync("/MainTabbedPage");
                        }

                        // A review is requested only when the flag is set and the plugin reports
                        // support. The request comes after navigation.
                        if (Preferences.Get("AskForRating_Key", false) == true && Plugin.StoreReview.CrossStoreReview.IsSupported == true)
                            await Plugin.StoreReview.CrossStoreReview.Current.RequestReview(true);
                    }
                }
            }
            else
            {
                // If login fails while the profile still reports logged in, nothing is cleared and
                // no navigation happens.
                if (_apiService.UserProfile.IsLoggedIn == false)
                {
                    Preferences.Set("IsLoggedIn_Key", false);
                    Preferences.Set("LoggedInUserName_Key", "");
                    Preferences.Remove("LoggedInPassword_Key");
                    // Clears the secure-storage copy as well as the preference copy, so neither
                    // source gives a password on the next start.
                    ClearStoredPassword();

                    await _navigationService.NavigateAsync("/LoginPage");
                }
            }
        }

        internal static async Task<string> GetStoredPasswordAsync()
        {
            try
            {
                // GetAsync returning null and any exception both become "". AutoLogin then tries
                // to log in with an empty password.
                return await SecureStorage.GetAsync("LoggedInPassword_Key") ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        internal static async Task<bool> StorePasswordAsync(string password)
        {
            try
            {
                // A null password is stored as "". Returning false on an exception tells the
                // caller to keep the preference copy.
                await SecureStorage.SetAsync("LoggedInPassword_Key", password ?? "");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static void ClearStoredPassword()
        {
            try
            {
                // Any failure is ignored, so logout carries on to the login page.
                SecureStorage.Remove("LoggedInPassword_Key");
            }
            catch (Exception)
            {
            }
        }

        async void RefreshGeneralFeed()
        {
            // Resets paging to the first page and to not-at-end before reloading. Blocked users
            // and hidden posts load before the feed request, and likes are then checked under
            // "Home".
            _apiService.GeneralfeedIndex = 0;
            _apiService.ReachedGeneralfeedEnd = false;

            await _apiService.GetBlockedUserAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
            await _apiService.GetHiddenPostAsync(_apiService.UserProfile.PublicProfileInfo.UserName);

            await _apiService.GetGeneralFeedAsync(_apiService.UserProfile.PublicProfileInfo.UserName,
                                                  _apiService.UserProfile.AllowExplicitContent);
            await _apiService.CheckLikesAsync(_apiService.UserProfile.PublicProfileInfo.UserName, "Home");
        }

        async void RefreshUserPosts()
        {
            // Resets profile-post paging the same way, then checks likes under "Global" once the
            // posts are loaded.
            _apiService.ProfilePostsIndex = 0;
            _apiService.ReachedProfilePostsEnd = false;

            await _apiService.GetPostAsync(_apiService.UserProfile.PublicProfileInfo.UserName,
                                           _apiService.UserProfile.AllowExplicitContent);
            await _apiService.CheckLikesAsync(_apiService.UserProfile.PublicProfileInfo.UserName, "Global");
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            await _apiService.GetAdsAsync();

            // AutoLogin is async void and not awaited, so OnNavigatedTo returns while login is
            // still in progress.
            if (Preferences.Get("IsLoggedIn_Key", false) == true)
                AutoLogin();
            else
            {
                // Clears every FFImageLoading cache type before the login page opens.
                await ImageService.Instance.InvalidateCacheAsync(CacheType.All);
                await _navigationService.NavigateAsync("/LoginPage");
            }

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }
    }
}
