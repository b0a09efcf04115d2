/*
 * Shows two switchable lists: the users who follow the current user and the users the current user
 * follows. Each list wraps PublicProfile entries from the shared API service in item view models
 * that carry this page's dialog, navigation and API services. The constructor resets the service's
 * paging indices and end flags, builds both lists from whatever the service already holds and
 * subscribes to its PropertyChanged. When the service later reports a change to UsersFollowMe or
 * UsersIFollow, the matching list is rebuilt in full and replaced. The load-more commands advance
 * the service's index and ask it for the next page, and selecting an item copies that user's name
 * into the service's OtherUserName.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.Data;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    /// <summary>
    /// IDestructible lets Prism call Destroy when the page is torn down, which is where the event
    /// subscription made in the constructor is undone.
    /// </summary>
    public class FollowersPageViewModel : BindableBase, IDestructible
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;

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

        /// <summary>
        /// Both collections are replaced whole rather than mutated. Each replacement goes through
        /// SetProperty, which notifies the bound list so it rebinds to the new instance.
        /// </summary>
        ObservableCollection<FollowerItemViewModel> _followersItemViewModel;
        public ObservableCollection<FollowerItemViewModel> FollowersItemViewModel
        {
            get => _followersItemViewModel;
            set => SetProperty(ref _followersItemViewModel, value);
        }

        ObservableCollection<FollowingItemViewModel> _followingItemViewModel;
        public ObservableCollection<FollowingItemViewModel> FollowingItemViewModel
        {
            get => _followingItemViewModel;
            set => SetProperty(ref _followingItemViewModel, value);
        }

        /// <summary>
        /// The two visibility flags are kept opposite by SelectFollowers and SelectFollowing; the
        /// page starts with the followers list shown.
        /// </summary>
        bool _followersListIsVisible;
        public bool FollowersListIsVisible
        {
            get => _followersListIsVisible;
            set => SetProperty(ref _followersListIsVisible, value);
        }

        bool _followingListIsVisible;
        public bool FollowingListIsVisible
        {
            get => _followingListIsVisible;
            set => SetProperty(ref _followingListIsVisible, value);
        }

        FollowerItemViewModel _selectedFollowerItemViewModel;
        public FollowerItemViewModel SelectedFollowerItemViewModel
        {
            get => _selectedFollowerItemViewModel;
            set
            {
                // SetProperty returns true only when the value actually changed. The null check
                // means that clearing the selection leaves OtherUserName holding the last name
                // that was chosen.
                if (SetProperty(ref _selectedFollowerItemViewModel, value) && value != null)
                {
                    // The property getter returns the value that was just stored, so this is the
                    // selected item's user.
                    _apiService.OtherUserName = SelectedFollowerItemViewModel.ThisUser.UserName;
                }
            }
        }

        FollowingItemViewModel _selectedFollowingItemViewModel;
        public FollowingItemViewModel SelectedFollowingItemViewModel
        {
            get => _selectedFollowingItemViewModel;
            set
            {
                if (SetProperty(ref _selectedFollowingItemViewModel, value) && value != null)
                {
                    _apiService.OtherUserName = SelectedFollowingItemViewModel.ThisUser.UserName;
                }
            }
        }

        public FollowersPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            // Subscribing here ties this view model to the service's event until Destroy runs.
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            // Both paging positions restart at zero each time this page is created. Because the
            // service is shared, values from an earlier visit would otherwise carry into this one.
            _apiService.FollowersIndex = 0;
            _apiService.FollowingIndex = 0;

            _apiService.ReachedFollowersEnd = false;
            _apiService.ReachedFollowingEnd = false;

            NavigateBackCommand = new DelegateCommand(NavigateBack);
            SelectFollowersCommand = new DelegateCommand(SelectFollowers);
            SelectFollowingCommand = new DelegateCommand(SelectFollowing);
            LoadMoreFollowersCommand = new DelegateCommand(LoadMoreFollowers);
            LoadMoreFollowingCommand = new DelegateCommand(LoadMoreFollowing);

            FollowersListIsVisible = true;
            FollowingListIsVisible = false;

            // Builds only from lists the service already holds; nothing is fetched here. An empty
            // service list gives an empty collection.
            ObservableCollection<FollowerItemViewModel> items = new ObservableCollection<FollowerItemViewModel>();
            foreach (PublicProfile user in _apiService.UsersFollowMe)
            {
                FollowerItemViewModel viewModel = new FollowerItemViewModel(user)
                {
                    PageDialogService = _pageDialogService,
                    NavigationService = _navigationService,
                    APIService = _apiService,
                };
                items.Add(viewModel);
            }
            FollowersItemViewModel = items;

            ObservableCollection<FollowingItemViewModel> followingItems = new ObservableCollection<FollowingItemViewModel>();
            foreach (PublicProfile user in _apiService.UsersIFollow)
            {
                FollowingItemViewModel viewModel = new FollowingItemViewModel(user)
                {
                    PageDialogService = _pageDialogService,
                    NavigationService = _navigationService,
                    APIService = _apiService,
                };
                followingItems.Add(viewModel);
            }
            FollowingItemViewModel = followingItems;
        }

        /// <summary>
        /// Property names other than the two lists are ignored. Each rebuild creates fresh item
        /// view models for every user, and the selected-item properties still refer to objects from
        /// the previous collection.
        /// </summary>
        void _apiService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITordevoAPIService.UsersFollowMe))
            {
                ObservableCollection<FollowerItemViewModel> items = new ObservableCollection<FollowerItemViewModel>();
                foreach (PublicProfile user in _apiService.UsersFollowMe)
                {
                    FollowerItemViewModel viewModel = new FollowerItemViewModel(user)
                    {
                        PageDialogService = _pageDialogService,
                        NavigationService = _navigationService,
                        APIService = _apiService,
                    };
                    items.Add(viewModel);
                }
                FollowersItemViewModel = items;
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.UsersIFollow))
            {
                ObservableCollection<FollowingItemViewModel> items = new ObservableCollection<FollowingItemViewModel>();
                foreach (PublicProfile user in _apiService.UsersIFollow)
                {
                    FollowingItemViewModel viewModel = new FollowingItemViewModel(user)
                    {
                        PageDialogService = _pageDialogService,
                        NavigationService = _navigationService,
                        APIService = _apiService,
                    };
                    items.Add(viewModel);
                }
                FollowingItemViewModel = items;
            }

        }

        /// <summary>
        /// Uses the same per-platform values as the debug page: black, transparent or red borders
        /// for iOS, Android and any other platform respectively.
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
        async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand SelectFollowersCommand { get; set; }
        void SelectFollowers()
        {
            FollowingListIsVisible = false;
            FollowersListIsVisible = true; 
        }

        public DelegateCommand SelectFollowingCommand { get; set; }
        void SelectFollowing()
        {
            FollowersListIsVisible = false;
            FollowingListIsVisible = true;
        }

        public DelegateCommand LoadMoreFollowersCommand { get; set; }
        /// <summary>
        /// Once the service reports that the end has been reached, calls do nothing. Otherwise the
        /// index moves forward before the request is made: with index 0 and an increment of 20, the
        /// request goes out at 20. The list itself changes only if the service then raises a change
        /// for UsersFollowMe.
        /// </summary>
        async void LoadMoreFollowers()
        {
            if (!_apiService.ReachedFollowersEnd)
            {
                _apiService.FollowersIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetUsersFollowMeAsync(_apiService.UserProfile.PublicProfileInfo.UserName, false);
            }
        }

        public DelegateCommand LoadMoreFollowingCommand { get; set; }
        /// <summary>
        /// This mirrors LoadMoreFollowers, but uses the following index and end flag, and its
        /// results arrive through a change to UsersIFollow.
        /// </summary>
        async void LoadMoreFollowing()
        {
            if (!_apiService.ReachedFollowingEnd)
            {
                _apiService.FollowingIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetUsersIFollowAsync(_apiService.UserProfile.PublicProfileInfo.UserName, false);
            }
        }

        /// <summary>
        /// The shared service outlives this page, so its handler goes with the page.
        /// </summary>
        public void Destroy()
        {
            _apiService.PropertyChanged -= _apiService_PropertyChanged;
        }
    }
}
