/*
 * Shows the groups the logged-in user administers and adds the profile received on navigation to
 * the chosen one. The constructor builds the list from the groups the API service already holds,
 * then asks the service to reload them. The list is rebuilt and replaced whenever the service
 * raises UserGroups, so the reload reaches the page only through that event. Prism calls
 * OnNavigatedTo after the constructor, so the list can appear before the profile to add is known,
 * and adding waits until it is. Selecting a row and pressing a row's own button both lead to
 * AddUser, which a flag keeps to one add at a time.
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
    /// Lists the groups the user administers for the user passed as "user"; choosing one adds that
    /// user to it and goes back.
    /// </summary>
    public class SelectGroupPageViewModel : BindableBase, INavigationAware
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// The profile to add, taken from the "user" navigation parameter; while it is null,
        /// AddUser does nothing.
        /// </summary>
        PublicProfile _user;
        /// <summary>
        /// True from the start of an add until its last dialog or navigation finishes, so taps made
        /// in between are ignored.
        /// </summary>
        bool _addActive;

        /// <summary>
        /// The Runtime* values are bound by the page and set once, in SetupForRuntimePlatform.
        /// </summary>
        GridLength _runtimePagePadding;
        public GridLength RuntimePagePadding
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

        ObservableCollection<GroupItemViewModel> _adminGroupsItemViewModel;
        public ObservableCollection<GroupItemViewModel> AdminGroupsItemViewModel
        {
            get => _adminGroupsItemViewModel;
            set => SetProperty(ref _adminGroupsItemViewModel, value);
        }

        GroupItemViewModel _selectedGroupItemViewModel;
        public GroupItemViewModel SelectedGroupItemViewModel
        {
            get => _selectedGroupItemViewModel;
            set
            {
                // SetProperty returns false for the row already selected, so choosing it again
                // adds nothing; a null selection adds nothing either.
                if (SetProperty(ref _selectedGroupItemViewModel, value) && value != null)
                {
                    AddUser(value);
                }
            }
        }

        public SelectGroupPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);

            // Shows at once what the service already holds; the reloaded list arrives later
            // through _apiService_PropertyChanged.
            BuildGroupList();
            LoadGroups();
        }

        /// <summary>
        /// This is the logged-in user, not the one being added; the admin check and both group
        /// reloads use it.
        /// </summary>
        string UserName => _apiService.UserProfile.PublicProfileInfo.UserName;

        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITordevoAPIService.UserGroups))
            {
                BuildGroupList();
            }
        }

        /// <summary>
        /// Only the groups the user is an admin of; the row's own button adds the user too, in
        /// place of opening the group.
        /// </summary>
        void BuildGroupList()
        {
            ObservableCollection<GroupItemViewModel> items = new ObservableCollection<GroupItemViewModel>();
            // With no groups loaded yet, the list is empty.
            foreach (Group group in _apiService.UserGroups ?? new List<Group>())
            {
                // Names are compared with ==, which is exact and case-sensitive. With Admins
                // "user1" and "user2" and the logged-in user "user2", the group is listed; if
                // Admins is null or lacks "user2", the group is skipped.
                if (group.Admins == null || !group.Admins.Exists(admin => admin.UserName == UserName))
                    continue;
                GroupItemViewModel item = new GroupItemViewModel(group)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                };
                // item is declared inside the loop, so each lambda adds the user to its own row's
                // group.
                item.ShowItemCommand = new DelegateCommand(() => AddUser(item));
                items.Add(item);
            }
            AdminGroupsItemViewModel = items;
        }

        async void LoadGroups()
        {
            await _apiService.GetUserGroupListAsync(UserName);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without the key, _user keeps its value; a value that is not a PublicProfile makes
            // the cast throw.
            if (parameters.ContainsKey("user"))
            {
                _user = (PublicProfile)parameters["user"];
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// The groups are loaded again afterwards, so the group's page lists the new member.
        /// </summary>
        async void AddUser(GroupItemViewModel item)
        {
            if (_addActive || _user == null)
                return;
            _addActive = true;
            Group group = item.ThisGroup;
            // On success the groups are reloaded before the alert, and GoBackAsync waits until the
            // alert is closed; on failure the page stays open so another group can be chosen.
            if (await _apiService.AddUserToGroupAsync(group.Name, _user))
            {
                await _apiService.GetUserGroupListAsync(UserName);
                await _pageDialogService.DisplayAlertAsync("Add to Group", $"{_user.UserName} was added to {group.Name}.", "OK");
                await _navigationService.GoBackAsync();
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Add to Group", $"{_user.UserName} could not be added to {group.Name}.", "OK");
            }
            _addActive = false;
        }

        void SetupForRuntimePlatform()
        {
            // Only "iOS" and "Android" have their own cases; any other platform takes the
            // default's red border, one unit wide.
            switch (Device.RuntimePlatform)
            {
                case "iOS":
                    RuntimePagePadding = new GridLength(20);
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    break;
                case "Android":
                    RuntimePagePadding = new GridLength(0);
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    break;
                default:
                    RuntimePagePadding = new GridLength(0);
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
    }
}
