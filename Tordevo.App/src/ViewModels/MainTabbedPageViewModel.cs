/*
 * Tracks the shared API service's connection state for the tabbed shell and dims the view to 0.75
 * opacity while disconnected.
 */
using Prism.Mvvm;
using Tordevo.API;

namespace Tordevo.App.ViewModels
{
    public class MainTabbedPageViewModel : BindableBase
    {
        ITordevoAPIService _apiService;
        bool _isConnected;
        double _viewOpacity;

        public MainTabbedPageViewModel(ITordevoAPIService apiService)
        {
            _apiService = apiService;
            _apiService.PropertyChanged += _apiService_PropertyChanged;
            // Opacity starts at 1 even when the service is already disconnected; it only drops on
            // the next "IsConnected" change.
            ViewOpacity = 1;
            IsConnected = _apiService.IsConnected;
        }

        void _apiService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsConnected")
            {
                IsConnected = _apiService.IsConnected;
                if (IsConnected)
                {
                    ViewOpacity = 1;
                }
                else
                {
                    ViewOpacity = 0.75;
                }
            }
        }

        public bool IsConnected
        {
            get => _isConnected;
            set => SetProperty(ref _isConnected, value);
        }

        public double ViewOpacity
        {
            get => _viewOpacity;
            set => SetProperty(ref _viewOpacity, value);
        }
    }
}
