/*
 * Backs a page listing a group's members, with each row's option chosen by whether the signed-in
 * user administers the group and whether the row is that user. OnNavigatedTo takes the group from
 * the "group" parameter and builds the rows. Later "UserGroups" changes on the shared API service
 * swap in the refreshed group with the same name and rebuild the rows. Destroy removes that
 * subscription.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Mvvm;
using Tordevo.Data;
using Prism.Services;
using Tordevo.API;
using Prism.AppModel;
using Tordevo.App.Interfaces;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    public class GroupContentPageViewModel : BindableBase, INavigationAware, INavigatedAware, IDestructible
    {

        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;

        Color _runtimeButtonBorderColor;
        double _runtimeButtonBorderWidth;
        double _runtimeButtonOpacity;

        Group _group;
        ObservableCollection<UserItemViewModel> _usersItemViewModel;
        UserItemViewModel _selectedUserItemViewModel;

        public GroupContentPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);
        }

        void _apiService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Groups are matched by Name, so the first group with the same name wins and a renamed
            // group is not picked up.
            if (e.PropertyName == "UserGroups")
            {
                foreach (Group group in _apiService.UserGroups)
                {
                    if (group.Name == SelectedGroup.Name)
                    {
                        // The refreshed instance replaces the old one before UpdateGroups reads
                        // its Admins and Members.
                        SelectedGroup = group;
                        UpdateGroups();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the whole member list into a new collection and assigns it at the end, so the
        /// bound list is replaced once rather than changed row by row.
        /// </summary>
        void UpdateGroups()
        {
            ObservableCollection<UserItemViewModel> userList = new ObservableCollection<UserItemViewModel>();
            bool thisProfileIsAdmin = false;
            // Compares admin user names with the signed-in user's name and stops at the first
            // match.
            foreach (IPublicProfile admin in SelectedGroup.Admins)
            {
                if(admin.UserName == _apiService.UserProfile.PublicProfileInfo.UserName)
                {
                    thisProfileIsAdmin = true;
                    break;
                }
            }

            foreach (IPublicProfile user in SelectedGroup.Members)
            {
                // Each row gets the services and the group so its own actions can act on this
                // membership; every member must be a concrete PublicProfile for the cast to
                // succeed.
                UserItemViewModel thisUser = new UserItemViewModel((PublicProfile)user) { PageDialogService = _pageDialogService, APIService = _apiService, NavigationService = _navigationService, GroupForThisUser = SelectedGroup };
                // An admin viewer sees ShowGroupAdmin on their own row and RemoveUser on every
                // other row; a non-admin sees RemoveUser only on their own row and ShowGroupUser
                // on the rest.
                if (thisProfileIsAdmin)
                {
                    if (user.UserName == _apiService.UserProfile.PublicProfileInfo.UserName)
                    {
                        thisUser.ThisGroupDisplayOption = GroupDisplayOption.ShowGroupAdmin;
                    }
                    else
                    {
                        thisUser.ThisGroupDisplayOption = GroupDisplayOption.RemoveUser;
                    }
                }
                else if (user.UserName == _apiService.UserProfile.PublicProfileInfo.UserName)
                {
                    thisUser.ThisGroupDisplayOption = GroupDisplayOption.RemoveUser;
                }
                else
                {
                    thisUser.ThisGroupDisplayOption = GroupDisplayOption.ShowGroupUser;
                }

                userList.Add(thisUser);
            }
            UsersItemViewModel = userList;
        }

        void SetupForRuntimePlatform()
        {
            // Platforms other than iOS and Android get their own branch here, with a red border of
            // width 1.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    break;
                case Device.Android:
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    break;
                default:
                    RuntimeButtonBorderColor = Color.Red;
                    RuntimeButtonBorderWidth = 1;
                    RuntimeButtonOpacity = 0.1;
                    break;
            }
        }

        public Color RuntimeButtonBorderColor
        {
            get => _runtimeButtonBorderColor;
            set => SetProperty(ref _runtimeButtonBorderColor, value);
        }

        public double RuntimeButtonBorderWidth
        {
            get => _runtimeButtonBorderWidth;
            set => SetProperty(ref _runtimeButtonBorderWidth, value);
        }

        public double RuntimeButtonOpacity
        {
            get => _runtimeButtonOpacity;
            set => SetProperty(ref _runtimeButtonOpacity, value);
        }

        public Group SelectedGroup
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }

        public ObservableCollection<UserItemViewModel> UsersItemViewModel
        {
            get => _usersItemViewModel;
            set => SetProperty(ref _usersItemViewModel, value);
        }

        public UserItemViewModel SelectedUserItemViewModel
        {
            get => _selectedUserItemViewModel;
            set
            {
                // Null assignments are ignored, so the selection is never cleared through this
                // setter; a chosen row gets the service and the current group attached before it
                // is stored.
                if(value!=null)
                {
                    UserItemViewModel viewModel = value;
                    viewModel.APIService = _apiService;
                    viewModel.GroupForThisUser = SelectedGroup;
                    SetProperty(ref _selectedUserItemViewModel, viewModel);
                }
            }
        }


        public DelegateCommand NavigateBackCommand { get; set; }
        async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }


        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Requires a "group" parameter; the cast and the rebuild run on every navigation to
            // this page.
            SelectedGroup = (Group)parameters["group"];
            UpdateGroups();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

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
