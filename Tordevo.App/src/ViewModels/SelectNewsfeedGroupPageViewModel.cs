/*
 * Offers Home, Global and the groups the API service holds as newsfeed sources, and hands the
 * chosen one to the service. The list is built at once from the cached groups and rebuilt whenever
 * the service raises UserGroups. The constructor also starts a reload, and IsRefreshing is set
 * while it runs. Each rebuild makes new item objects and new Home and Global groups, so the
 * current source is found by comparing Name and Id, not references. Choosing a row resets the
 * general feed paging, sets NewsfeedGroup and goes back.
 */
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
    /// Lists Home, Global and the user's groups; choosing one makes it the newsfeed group and
    /// goes back to the feed.
    /// </summary>
    public class SelectNewsfeedGroupPageViewModel : BindableBase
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

        ObservableCollection<GroupItemViewModel> _userGroupsItemViewModel;
        public ObservableCollection<GroupItemViewModel> UserGroupsItemViewModel
        {
            get => _userGroupsItemViewModel;
            set => SetProperty(ref _userGroupsItemViewModel, value);
        }

        GroupItemViewModel _selectedGroupItemViewModel;
        public GroupItemViewModel SelectedGroupItemViewModel
        {
            get => _selectedGroupItemViewModel;
            set
            {
                // Choosing the row already selected does not call SelectGroup again, since
                // SetProperty then returns false.
                if (SetProperty(ref _selectedGroupItemViewModel, value) && value != null)
                {
                    SelectGroup(value.ThisGroup);
                }
            }
        }

        /// <summary>
        /// True only while LoadGroups waits for the service.
        /// </summary>
        bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public SelectNewsfeedGroupPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);

            BuildGroupList();
            LoadGroups();
        }

        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITordevoAPIService.UserGroups))
            {
                BuildGroupList();
            }
        }

        /// <summary>
        /// Home and Global are local groups with an empty Id; the current newsfeed group is
        /// highlighted.
        /// </summary>
        void BuildGroupList()
        {
            ObservableCollection<GroupItemViewModel> items = new ObservableCollection<GroupItemViewModel>();
            // Home and Global share the empty Id, so only Name tells them apart, here and in
            // NewItem.
            items.Add(NewItem(new Group { Name = "Home", Id = "", Picture = "newsfeedselectgroup.png" }));
            items.Add(NewItem(new Group { Name = "Global", Id = "", Picture = "newsfeedselectgroup.png" }));
            // With no groups loaded yet, only Home and Global are listed.
            foreach (Group group in _apiService.UserGroups ?? new System.Collections.Generic.List<Group>())
            {
                items.Add(NewItem(group));
            }
            UserGroupsItemViewModel = items;
        }

        GroupItemViewModel NewItem(Group group)
        {
            Group current = _apiService.NewsfeedGroup;
            // && binds tighter than ||, so either test marks the row. With NewsfeedGroup null,
            // current?.Name is null and only Home is marked. With NewsfeedGroup set to Global with
            // an empty Id, only Global is marked. A user group named Home with a non-empty Id is
            // never marked by the second test.
            bool isCurrent = current != null && current.Name == group.Name && current.Id == group.Id
                || (current?.Name == null && group.Name == "Home" && group.Id == "");
            return new GroupItemViewModel(group)
            {
                APIService = _apiService,
                NavigationService = _navigationService,
                PageDialogService = _pageDialogService,
                BackgroundColor = isCurrent ? "#4A148C" : "#151515",
            };
        }

        async void LoadGroups()
        {
            IsRefreshing = true;
            // The loaded groups reach the list through the UserGroups event, not through this
            // call.
            await _apiService.GetUserGroupListAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
            IsRefreshing = false;
        }

        /// <summary>
        /// The service loads the chosen group's feed when its NewsfeedGroup is set; Home from its
        /// first page.
        /// </summary>
        async void SelectGroup(Group group)
        {
            // The paging is reset before NewsfeedGroup is set, because setting it starts the load
            // of the new feed.
            _apiService.GeneralfeedIndex = 0;
            _apiService.ReachedGeneralfeedEnd = false;
            _apiService.NewsfeedGroup = group;
            // Navigation back happens only after NewsfeedGroup has been set, so the feed page
            // returns to a source already switched.
            await _navigationService.GoBackAsync();
        }

        void SetupForRuntimePlatform()
        {
            // Only "iOS" and "Android" have their own cases; every other platform gets the
            // default's red border.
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
    }
}
