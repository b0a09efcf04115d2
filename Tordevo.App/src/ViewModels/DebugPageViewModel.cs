/*
 * Builds a fixed set of labelled diagnostic strings for a debug page and offers a command to go
 * back. The constructor sets the platform-specific button styling, stores the injected services,
 * creates the back command and then fills every label once. The labels draw on the API service's
 * current user profile and push endpoint, on build constants, and on values kept in
 * Xamarin.Essentials Preferences. Nothing refreshes them afterwards, so the page shows the state
 * as it was when the view model was created.
 */
using System;
using Tordevo.API;
using Tordevo.Data;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Tordevo.App.ViewModels
{
    public class DebugPageViewModel : BindableBase
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced; only the API and navigation
        /// services are read by this class.
        /// </summary>
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;

        /// <summary>
        /// The three runtime button properties are filled by SetupForRuntimePlatform before any
        /// service is stored, and are raised through SetProperty so bound buttons update.
        /// </summary>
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

        string _appVersion;
        public string AppVersion
        {
            get => _appVersion;
            set => SetProperty(ref _appVersion, value);
        }

        string _userName;
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        string _acceptedEULA;
        public string AcceptedEULA
        {
            get => _acceptedEULA;
            set => SetProperty(ref _acceptedEULA, value);
        }

        string _acceptedPrivacy;
        public string AcceptedPrivacy
        {
            get => _acceptedPrivacy;
            set => SetProperty(ref _acceptedPrivacy, value);
        }

        string _acceptedOver13;
        public string AcceptedOver13
        {
            get => _acceptedOver13;
            set => SetProperty(ref _acceptedOver13, value);
        }

        string _serverAddress;
        public string ServerAddress
        {
            get => _serverAddress;
            set => SetProperty(ref _serverAddress, value);
        }

        string _pushPlatformID;
        public string PushPlatformID
        {
            get => _pushPlatformID;
            set => SetProperty(ref _pushPlatformID, value);
        }

        string _pushARN;
        public string PushARN
        {
            get => _pushARN;
            set => SetProperty(ref _pushARN, value);
        }

        string _pushToken;
        public string PushToken
        {
            get => _pushToken;
            set => SetProperty(ref _pushToken, value);
        }

        string _arnUpdate;
        public string ARNUpdate
        {
            get => _arnUpdate;
            set => SetProperty(ref _arnUpdate, value);
        }

        string _appStartCount;
        public string AppStartCount
        {
            get => _appStartCount;
            set => SetProperty(ref _appStartCount, value);
        }

        string _likePostCount;
        public string LikePostCount
        {
            get => _likePostCount;
            set => SetProperty(ref _likePostCount, value);
        }

        string _askForRating;
        public string AskForRating
        {
            get => _askForRating;
            set => SetProperty(ref _askForRating, value);
        }

        public DebugPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // SetupForRuntimePlatform reads only Device.RuntimePlatform, so running it before the
            // services are stored is harmless.
            SetupForRuntimePlatform();

            _apiService = apiService;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);

            // This must come after _apiService is assigned, because building the list dereferences
            // the service; calling it earlier would throw a NullReferenceException.
            CreateDebugInformationList();
        }

        void CreateDebugInformationList()
        {
            AppVersion = TordevoAPIStrings.TordevoVersion;

            // Reads through UserProfile and PublicProfileInfo, so if either is null, construction
            // of the page's view model throws.
            UserName = $"Username: '{_apiService.UserProfile.PublicProfileInfo.UserName}'";
            // Boolean values interpolate as True or False inside the quotes, giving for example
            // "Accepted EULA: 'True'".
            AcceptedEULA = $"Accepted EULA: '{_apiService.UserProfile.AcceptedEULA}'";
            AcceptedPrivacy = $"Accepted Privacy: '{_apiService.UserProfile.AcceptedPrivacy}'";
            AcceptedOver13 = $"Accepted Over 13: '{_apiService.UserProfile.Over13}'";

            // When the key was never stored, the default of false picks the non-test ServerBase
            // address.
            if (Preferences.Get("IsTestMode_Key", false))
            {
                ServerAddress = $"Tordevo Server Address: '{TordevoAPIStrings.ServerTestBase}'";
            }
            else
            {
                ServerAddress = $"Tordevo Server Address: '{TordevoAPIStrings.ServerBase}'";
            }

            // Only Android and iOS set PushPlatformID; on any other platform it stays null.
            if (Device.RuntimePlatform == "Android")
            {
                // The interpolation wraps a constant literal, so the result is always the label
                // followed by that fixed identifier in quotes.
                PushPlatformID = $"Push Platform ID: '{"arn:aws:sns:us-east-1:ACCOUNT_ID:app/GCM/Tordevo"}'";
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                PushPlatformID = $"Push Platform ID: '{"arn:aws:sns:us-east-1:ACCOUNT_ID:app/APNS/Tordevo"}'";
            }

            PushARN = $"Push ARN Endpoint: '{_apiService.PushNotificationARN}'";
            // With no saved token the default is an empty string, giving "Device Token: ''".
            PushToken = $"Device Token: '{Preferences.Get("PushNotificationsToken_Key", "")}'";

            // Unlike the other preference reads, this defaults to true, so a device that never
            // stored the key reports that an update is needed. The value is also not wrapped in
            // quotes.
            ARNUpdate = $"ARN Endpoint Update Is Needed: {Preferences.Get("ARNUpdateIsNeeded_Key", true)}";

            // A stored count of 5 gives "User Started Tordevo 5 times". A missing key reads as 0,
            // and the same default applies to the like count below.
            AppStartCount = $"User Started Tordevo {Preferences.Get("AppStartCount_Key", 0)} times";
            LikePostCount = $"User liked {Preferences.Get("AppLikeCount_Key", 0)} posts";
            // A missing key reads as false, which selects the "Will not ask" text.
            if (Preferences.Get("AskForRating_Key", false))
            {
                AskForRating = $"Will ask user for rating";
            }
            else
            {
                AskForRating = $"Will not ask user for rating";
            }
        }

        /// <summary>
        /// iOS gets a black border of width 0 at opacity 0.1, and Android a transparent border of
        /// width 0 at opacity 0. Any other platform gets a red 1.0-wide border at opacity 0.1,
        /// which leaves the button outline visible.
        /// </summary>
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
        /// <summary>
        /// It is declared async void so the parameterless DelegateCommand can invoke it. The
        /// command call returns before the navigation has finished.
        /// </summary>
        async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
