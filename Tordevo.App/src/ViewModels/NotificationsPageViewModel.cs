/*
 * Shows the user's notifications as a bindable list of item view models and lets the page refresh
 * it or page further through it. The list is never built from a fetch's return value: Refresh and
 * LoadMore only move the service's paging index and start a fetch. When the service raises a
 * change for UserNotifications, BuildNotificationList rebuilds the whole list from what the
 * service now holds. Each item gets the same API, navigation and dialog services as this view
 * model.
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

namespace Tordevo.App.ViewModels
{
    /// <summary>
    /// The user's notifications, in the order the server sends them, rebuilt whenever the service
    /// raises a change for them.
    /// </summary>
    public class NotificationsPageViewModel : BindableBase
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;

        /// <summary>
        /// Replaced whole by BuildNotificationList rather than edited in place, so bindings see one
        /// property change per rebuild.
        /// </summary>
        ObservableCollection<NotificationItemViewModel> _notificationViewModelList;
        public ObservableCollection<NotificationItemViewModel> NotificationViewModelList
        {
            get => _notificationViewModelList;
            set => SetProperty(ref _notificationViewModelList, value);
        }

        NotificationItemViewModel _selectedNotificationViewModel;
        public NotificationItemViewModel SelectedNotificationViewModel
        {
            get => _selectedNotificationViewModel;
            set => SetProperty(ref _selectedNotificationViewModel, value);
        }

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public NotificationsPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            _apiService = apiService;
            // Subscribed before the first build, so any later change to the service's
            // notifications, whoever started the fetch, reaches this list.
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            RefreshCommand = new DelegateCommand(Refresh);
            LoadMoreCommand = new DelegateCommand(LoadMore);

            // Fills the list at once from whatever notifications the service already holds,
            // possibly none.
            BuildNotificationList();
        }

        void _apiService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the notification property matters here; changes to any other service property
            // are ignored.
            if (e.PropertyName == nameof(ITordevoAPIService.UserNotifications))
            {
                BuildNotificationList();
            }
        }

        void BuildNotificationList()
        {
            ObservableCollection<NotificationItemViewModel> items = new ObservableCollection<NotificationItemViewModel>();
            // A null notification list is treated as empty, so the page shows no rows rather than
            // failing.
            foreach (Notification notification in _apiService.UserNotifications ?? new List<Notification>())
            {
                items.Add(new NotificationItemViewModel(notification)
                {
                    APIService = _apiService,
                    NavigationService = _navigationService,
                    PageDialogService = _pageDialogService,
                });
            }
            NotificationViewModelList = items;
        }

        public DelegateCommand RefreshCommand { get; set; }
        async void Refresh()
        {
            IsRefreshing = true;
            // Paging restarts at index 0 and the end flag is cleared, so the fetch below begins
            // again from the first page.
            _apiService.NotificationIndex = 0;
            _apiService.ReachedNotificationEnd = false;
            await _apiService.GetNotificationsAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
            // The spinner is cleared only after the fetch is awaited; the rows themselves change
            // through the PropertyChanged handler.
            IsRefreshing = false;
        }

        public DelegateCommand LoadMoreCommand { get; set; }
        async void LoadMore()
        {
            // Once the service reports the end, further scroll-triggered calls do nothing.
            if (!_apiService.ReachedNotificationEnd)
            {
                // The index advances by one increment per call; for example, with an increment of
                // 10, two calls after a refresh move it from 0 to 10 and then to 20.
                _apiService.NotificationIndex += _apiService.LoadMoreIncrement;
                await _apiService.GetNotificationsAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
            }
        }
    }
}
