/*
 * Keeps two user lists, the users with the most followers and the users found by name, and
 * rebuilds either one whenever the API service raises a change for TopFollowers or
 * UserSearchResults. The search command only asks the service to search. The results return
 * through that change handler, and this class clears the list itself only when the call returns
 * null. Two visibility flags switch between the lists, and a search switches to the results before
 * it is sent. A flag keeps searches from overlapping, and searching is enabled only for non-blank
 * text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.Data;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    /// <summary>
    /// The users with the most followers, and the users found by name. Tapping a user opens
    /// their profile.
    /// </summary>
    public class SearchPageViewModel : BindableBase
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// True only while SearchNewUser is waiting on the service; a search started during that
        /// time does nothing.
        /// </summary>
        bool _searchActive;

        Thickness _runtimePagePadding;
        public Thickness RuntimePagePadding
        {
            get => _runtimePagePadding;
            set => SetProperty(ref _runtimePagePadding, value);
        }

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

        bool _topFollowersIsVisible;
        public bool TopFollowersIsVisible
        {
            get => _topFollowersIsVisible;
            set => SetProperty(ref _topFollowersIsVisible, value);
        }

        /// <summary>
        /// TopFollowersIsVisible and this flag are always set opposite to each other by the two
        /// Show methods.
        /// </summary>
        bool _searchResultsIsVisible;
        public bool SearchResultsIsVisible
        {
            get => _searchResultsIsVisible;
            set => SetProperty(ref _searchResultsIsVisible, value);
        }

        ObservableCollection<FollowingItemViewModel> _topFollowersViewModelList;
        public ObservableCollection<FollowingItemViewModel> TopFollowersViewModelList
        {
            get => _topFollowersViewModelList;
            set => SetProperty(ref _topFollowersViewModelList, value);
        }

        ObservableCollection<FollowingItemViewModel> _userSearchResultViewModelList;
        public ObservableCollection<FollowingItemViewModel> UserSearchResultViewModelList
        {
            get => _userSearchResultViewModelList;
            set => SetProperty(ref _userSearchResultViewModelList, value);
        }

        string _searchUser;
        /// <summary>
        /// This is read by CanSearchNewUser, so every real change re-checks whether the search
        /// button is enabled.
        /// </summary>
        public string SearchUser
        {
            get => _searchUser;
            set
            {
                // CanExecuteChanged is raised only when SetProperty reports an actual change.
                if (SetProperty(ref _searchUser, value))
                {
                    // SearchNewUserCommand must exist before this setter first runs; the
                    // constructor creates it before any code sets SearchUser.
                    SearchNewUserCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public SearchPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            // The subscription comes before the first build, so a change raised from here on is
            // not missed.
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            ShowTopFollowersCommand = new DelegateCommand(ShowTopFollowers);
            ShowSearchResultsCommand = new DelegateCommand(ShowSearchResults);
            SearchNewUserCommand = new DelegateCommand(SearchNewUser, CanSearchNewUser);

            // The featured users are shown first.
            ShowTopFollowers();
            // The lists start from whatever the service already holds, and a null list gives an
            // empty collection.
            TopFollowersViewModelList = BuildUserList(_apiService.TopFollowers);
            UserSearchResultViewModelList = BuildUserList(_apiService.UserSearchResults);
        }

        /// <summary>
        /// Only TopFollowers and UserSearchResults are acted on; other service changes are ignored.
        /// </summary>
        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITordevoAPIService.TopFollowers))
            {
                TopFollowersViewModelList = BuildUserList(_apiService.TopFollowers);
            }
            else if (e.PropertyName == nameof(ITordevoAPIService.UserSearchResults))
            {
                UserSearchResultViewModelList = BuildUserList(_apiService.UserSearchResults);
            }
        }

        /// <summary>
        /// Each user is wrapped in its own item view model with the same three services. A null
        /// list gives an empty collection rather than an exception.
        /// </summary>
        ObservableCollection<FollowingItemViewModel> BuildUserList(List<PublicProfile> users)
        {
            ObservableCollection<FollowingItemViewModel> items = new ObservableCollection<FollowingItemViewModel>();
            foreach (PublicProfile user in users ?? new List<PublicProfile>())
            {
                items.Add(new FollowingItemViewModel(user)
                {
                    PageDialogService = _pageDialogService,
                    NavigationService = _navigationService,
                    APIService = _apiService,
                });
            }
            // A new collection is returned each time, so assigning it raises one change for the
            // whole list.
            return items;
        }

        void SetupForRuntimePlatform()
        {
            // iOS gets 20 units of top padding and a faint black button; Android gets none and a
            // transparent button; any other platform gets a red one-unit border at 0.1 opacity.
            switch (Device.RuntimePlatform)
            {
                case "iOS":
                    RuntimePagePadding = new Thickness(0, 20, 0, 0);
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    break;
                case "Android":
                    RuntimePagePadding = new Thickness(0);
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    break;
                default:
                    RuntimePagePadding = new Thickness(0);
                    RuntimeButtonBorderColor = Color.Red;
                    RuntimeButtonBorderWidth = 1.0;
                    RuntimeButtonOpacity = 0.1;
                    break;
            }
        }

        public DelegateCommand ShowTopFollowersCommand { get; set; }
        /// <summary>
        /// The search-results list is hidden first, so only one list is visible at a time.
        /// </summary>
        void ShowTopFollowers()
        {
            SearchResultsIsVisible = false;
            TopFollowersIsVisible = true;
        }

        public DelegateCommand ShowSearchResultsCommand { get; set; }
        void ShowSearchResults()
        {
            TopFollowersIsVisible = false;
            SearchResultsIsVisible = true;
        }

        public DelegateCommand SearchNewUserCommand { get; set; }
        /// <summary>
        /// The users found arrive through the service's UserSearchResults, which it empties when
        /// none are found; a failed call empties the results here.
        /// </summary>
        async void SearchNewUser()
        {
            if (!_searchActive)
            {
                _searchActive = true;
                // The results list is shown before the request, so the user sees it while the
                // search runs.
                ShowSearchResults();
                // The text is trimmed, so "  ann " is sent as "ann".
                APISearchResults result = await _apiService.SearchUserNameAsync(SearchUser.Trim());
                // A null result empties the list here. Any other result leaves the list to be
                // rebuilt by the UserSearchResults change.
                if (result == null)
                {
                    UserSearchResultViewModelList = new ObservableCollection<FollowingItemViewModel>();
                }
                // The flag is cleared after the call returns, whatever it returned, so the next
                // search can start.
                _searchActive = false;
            }
        }

        bool CanSearchNewUser()
        {
            // Null, empty and whitespace-only text disable the command, so the Trim above never
            // runs on null through the command.
            return !string.IsNullOrWhiteSpace(SearchUser);
        }
    }
}
