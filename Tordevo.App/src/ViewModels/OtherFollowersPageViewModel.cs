/*
 * Backs a page that shows another user's followers and the users that user follows, as two lists
 * of item view models with visibility flags picking which one shows. The constructor reads both
 * lists from the shared API service, and then rebuilds the matching collection in full whenever
 * the service raises PropertyChanged for that list. The load-more commands move the service's
 * paging indexes and ask it to fetch more for the user name captured at construction; the new
 * items come back through that change handler, not through the commands. Selecting an item writes
 * that user's name back to the service. Destroy must be called to unhook the handler from the
 * service.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.Data;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    /// <summary>
    /// Implements Prism's IDestructible so that Destroy runs when the page is torn down.
    /// </summary>
    public class OtherFollowersPageViewModel : BindableBase, IDestructible
    {
        private ITordevoAPIService     _apiService;
        private INavigationService     _navigationService;
        private IPageDialogService     _pageDialogService;

        private Color   _runtimeButtonBorderColor;
        private double  _runtimeButtonBorderWidth;
        private double  _runtimeButtonOpacity;
        private string  _title;
        /// <summary>
        /// Captured once in the constructor, so paging stays on this user even after a selection
        /// changes the service's OtherUserName.
        /// </summary>
        private readonly string _otherUserName;

        /// <summary>
        /// Replaced as a whole on each refresh, never added to in place.
        /// </summary>
        private ObservableCollection<FollowingItemViewModel>    _followersItemViewModel;
        private ObservableCollection<FollowingItemViewModel>    _followingItemViewModel;

        private bool    _followersListIsVisible;
        private bool    _followingListIsVisible;

        private FollowingItemViewModel   _selectedFollowerItemViewModel;
        private FollowingItemViewModel  _selectedFollowingItemViewModel;


        public OtherFollowersPageViewModel(ITordevoAPIService apiService,
                                           INavigationService navigationService,
                                           IPageDialogService pageDialogService)
        {

            // Only sets the button style properties, so it does not need the services assigned
            // below.
            SetupForRuntimePlatform();

            _apiService = apiService;
            // Removed again in Destroy.
            _apiService.PropertyChanged += _apiService_PropertyChanged;

            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            // Paging state lives on the shared service, so each new page resets both indexes to
            // zero and clears both end flags before any load-more runs.
            _apiService.FollowersIndex = 0;
            _apiService.FollowingIndex = 0;
            _apiService.ReachedFollowersEnd = false;
            _apiService.ReachedFollowingEnd = false;

            NavigateBackCommand = new DelegateCommand(NavigateBack);

            SelectFollowersCommand = new DelegateCommand(SelectFollowers);
            SelectFollowingCommand = new DelegateCommand(SelectFollowing);

            LoadMoreFollowersCommand = new DelegateCommand(LoadMoreFollowers);
            LoadMoreFollowingCommand = new DelegateCommand(LoadMoreFollowing);

            // The followers list shows first; SelectFollowers and SelectFollowing keep these two
            // flags opposite.
            FollowersListIsVisible = true;
            FollowingListIsVisible = false;

            // Read once here; later changes to OtherUserName do not update the title, nor the user
            // whose lists load more.
            Title = _otherUserName = _apiService.OtherUserName;

            // Each item gets the page's dialog, navigation and API services, the same way the
            // change handler builds them.
            var followersItemVMasObservable = new ObservableCollection<FollowingItemViewModel>();
            foreach (PublicProfile follower in _apiService.OtherUsersFollowMe)
            {
                var followerItemVM = new FollowingItemViewModel(follower)
                {
                    PageDialogService = _pageDialogService,
                    NavigationService = _navigationService,
                    APIService = _apiService
                };
                followersItemVMasObservable.Add(followerItemVM);
            }
            FollowersItemViewModel = followersItemVMasObservable;

            var followingItemVMasObservable = new ObservableCollection<FollowingItemViewModel>();
            foreach (PublicProfile following in _apiService.OtherUsersIFollow)
            {
                var followingItemVM = new FollowingItemViewModel(following)
                {
                    PageDialogService = _pageDialogService,
                    NavigationService = _navigationService,
                    APIService = _apiService
                };
                followingItemVMasObservable.Add(followingItemVM);
            }
            FollowingItemViewModel = followingItemVMasObservable;
        }

        /// <summary>
        /// Matches on the property name only, so any change to either service list updates this
        /// page, whatever caused it. The two checks are independent and other property names are
        /// ignored. The list is rebuilt rather than appended to: if a load-more grows the service
        /// list from 20 to 40 profiles, the 20 old item view models are dropped and 40 new ones are
        /// made.
        /// </summary>
        private void _apiService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITordevoAPIService.OtherUsersFollowMe))
            {
                var followersItemVMasObservable = new ObservableCollection<FollowingItemViewModel>();

                foreach (PublicProfile follower in _apiService.OtherUsersFollowMe)
                {
                    var followerItemVM = new FollowingItemViewModel(follower)
                    {
                        PageDialogService = _pageDialogService,
                        NavigationService = _navigationService,
                        APIService = _apiService
                    };
                    followersItemVMasObservable.Add(followerItemVM);
                }

                // A new collection instance always differs from the old one, so SetProperty raises
                // PropertyChanged and the bound list picks up the replacement.
                FollowersItemViewModel = followersItemVMasObservable;
            }

            if (e.PropertyName == nameof(ITordevoAPIService.OtherUsersIFollow))
            {
                var followingItemVMasObservable = new ObservableCollection<FollowingItemViewModel>();

                foreach (PublicProfile following in _apiService.OtherUsersIFollow)
                {
                    var followingItemVM = new FollowingItemViewModel(following)
                    {
                        PageDialogService = _pageDialogService,
                        NavigationService = _navigationService,
                        APIService = _apiService
                    };
                    followingItemVMasObservable.Add(followingItemVM);
                }

                FollowingItemViewModel = followingItemVMasObservable;
            }
        }

        /// <summary>
        /// iOS gets a black border with zero width at opacity 0.1. Android gets a transparent
        /// border with zero width at opacity 0. Any other platform falls to the default: a red
        /// border one unit wide at opacity 0.1.
        /// </summary>
        private void SetupForRuntimePlatform()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    {
                        RuntimeButtonBorderColor = Color.Black;
                        RuntimeButtonBorderWidth = 0;
                        RuntimeButtonOpacity = 0.1;
                    }
                    break;
                case Device.Android:
                    {
                        RuntimeButtonBorderColor = Color.Transparent;
                        RuntimeButtonBorderWidth = 0;
                        RuntimeButtonOpacity = 0;
                    }
                    break;
                default:
                    {
                        RuntimeButtonBorderColor = Color.Red;
                        RuntimeButtonBorderWidth = 1;
                        RuntimeButtonOpacity = 0.1;
                    }
                    break;
            }
        }

        public Color RuntimeButtonBorderColor
        {
            get { return _runtimeButtonBorderColor; }
            set { SetProperty(ref _runtimeButtonBorderColor, value); }
        }

        public double RuntimeButtonBorderWidth
        {
            get { return _runtimeButtonBorderWidth; }
            set { SetProperty(ref _runtimeButtonBorderWidth, value); }
        }

        public double RuntimeButtonOpacity
        {
            get { return _runtimeButtonOpacity; }
            set { SetProperty(ref _runtimeButtonOpacity, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public ObservableCollection<FollowingItemViewModel> FollowersItemViewModel
        {
            get { return _followersItemViewModel; }
            set { SetProperty(ref _followersItemViewModel, value); }
        }

        public ObservableCollection<FollowingItemViewModel> FollowingItemViewModel
        {
            get { return _followingItemViewModel; }
            set { SetProperty(ref _followingItemViewModel, value); }
        }

        public bool FollowersListIsVisible
        {
            get { return _followersListIsVisible; }
            set { SetProperty(ref _followersListIsVisible, value); }
        }

        public bool FollowingListIsVisible
        {
            get { return _followingListIsVisible; }
            set { SetProperty(ref _followingListIsVisible, value); }
        }

        /// <summary>
        /// A null value, such as a cleared selection, leaves the service alone. Picking the item
        /// that is already selected writes nothing, because SetProperty then returns false.
        /// </summary>
        public FollowingItemViewModel SelectedFollowerItemViewModel
        {
            get { return _selectedFollowerItemViewModel; }
            set
            {
                if (SetProperty(ref _selectedFollowerItemViewModel, value) && value != null)
                {
                    _apiService.OtherUserName = SelectedFollowerItemViewModel.ThisUser.UserName;
                }
            }
        }

        /// <summary>
        /// Same rule as the followers selection: only a new, non-null item writes its user name to
        /// the service.
        /// </summary>
        public FollowingItemViewModel SelectedFollowingItemViewModel
        {
            get { return _selectedFollowingItemViewModel; }
            set
            {
                if (SetProperty(ref _selectedFollowingItemViewModel, value) && value != null)
                {
                    _apiService.OtherUserName = SelectedFollowingItemViewModel.ThisUser.UserName;
                }
            }
        }

        public DelegateCommand NavigateBackCommand { get; set; }
        private async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand SelectFollowersCommand { get; set; }
        /// <summary>
        /// Clears one flag and sets the other so that only one list is visible.
        /// </summary>
        private void SelectFollowers()
        {
            FollowingListIsVisible = false;
            FollowersListIsVisible = true;
        }

        public DelegateCommand SelectFollowingCommand { get; set; }
        /// <summary>
        /// The mirror of SelectFollowers.
        /// </summary>
        private void SelectFollowing()
        {
            FollowersListIsVisible = false;
            FollowingListIsVisible = true;
        }

        public DelegateCommand LoadMoreFollowersCommand { get; set; }
        /// <summary>
        /// Does nothing once ReachedFollowersEnd is true. The index moves before the request, so
        /// with FollowersIndex at 0 and LoadMoreIncrement at 20, the call is made with
        /// FollowersIndex at 20. The list refreshes only when the service raises the change for
        /// OtherUsersFollowMe.
        /// </summary>
        private async void LoadMoreFollowers()
        {
            if (!_apiService.ReachedFollowersEnd)
            {
                _apiService.FollowersIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetUsersFollowMeAsync(_otherUserName, true);
            }
        }

        public DelegateCommand LoadMoreFollowingCommand { get; set; }
        /// <summary>
        /// Same steps as LoadMoreFollowers, using the following index, end flag and request.
        /// </summary>
        private async void LoadMoreFollowing()
        {
            if (!_apiService.ReachedFollowingEnd)
            {
                _apiService.FollowingIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetUsersIFollowAsync(_otherUserName, true);
            }
        }

        /// <summary>
        /// The shared service outlives this page, so its handler goes with the page.
        /// </summary>
        public void Destroy()
        {
            // Otherwise the service's event keeps holding this view model, which would go on
            // rebuilding its lists after the page is gone.
            _apiService.PropertyChanged -= _apiService_PropertyChanged;
        }
    }
}
