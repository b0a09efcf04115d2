/*
 * Picks a photo from the device as soon as the view model is built and loads it into a single crop
 * control that the page hosts through ImageCropViewControl. Every command then works on that same
 * control. Rotate turns the image inside it. View renders the current crop to JPEG and publishes
 * it as SavedImage. Save renders the same JPEG, uploads it, reloads the profile and leaves the
 * page. Padding and button styling are fixed once per platform in the constructor, and a flag
 * keeps two saves from running at once.
 */
using System.IO;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Tordevo.App.ViewModels
{
    /// <summary>
    /// A photo picked from the phone is shown in the crop control, turned, previewed small and
    /// large, and uploaded as the user's profile picture.
    /// </summary>
    public class ProfileImageEditPageViewModel : BindableBase
    {
        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// The one crop control shared by picking, rotating, previewing and saving; it is created
        /// once and never replaced.
        /// </summary>
        ImageCropView.ImageCropView _cropView;
        /// <summary>
        /// True only while Save is running, so a second tap during an upload returns at once
        /// instead of uploading twice.
        /// </summary>
        bool _saveActive;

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

        View _imageCropViewControl;
        public View ImageCropViewControl
        {
            get => _imageCropViewControl;
            set => SetProperty(ref _imageCropViewControl, value);
        }

        string _viewImageSmallLabel;
        public string ViewImageSmallLabel
        {
            get => _viewImageSmallLabel;
            set => SetProperty(ref _viewImageSmallLabel, value);
        }

        string _viewImageLargeLabel;
        public string ViewImageLargeLabel
        {
            get => _viewImageLargeLabel;
            set => SetProperty(ref _viewImageLargeLabel, value);
        }

        /// <summary>
        /// Null until View has produced a JPEG; after that it holds the latest preview.
        /// </summary>
        ImageSource _savedImage;
        public ImageSource SavedImage
        {
            get => _savedImage;
            set => SetProperty(ref _savedImage, value);
        }

        public ProfileImageEditPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            SetupForRuntimePlatform();

            _apiService = apiService;
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            NavigateBackCommand = new DelegateCommand(NavigateBack);
            RotateCommand = new DelegateCommand(Rotate);
            ViewCommand = new DelegateCommand(ViewImage);
            SaveCommand = new DelegateCommand(Save);

            // The crop view must exist before PickPhoto starts, because the picked stream is
            // loaded straight into it.
            _cropView = new ImageCropView.ImageCropView();
            ImageCropViewControl = _cropView;
            // PickPhoto is async void, so the constructor returns while the picker is still open
            // and the image reaches the crop view later.
            PickPhoto();
        }

        /// <summary>
        /// Without a photo there is nothing to edit, so the page closes.
        /// </summary>
        async void PickPhoto()
        {
            FileResult photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "Choose a profile picture" });
            // MediaPicker gives null when the user cancels the picker.
            if (photo == null)
            {
                await _navigationService.GoBackAsync();
                return;
            }
            // The stream is disposed only after LoadAsync has finished reading it.
            using (Stream stream = await photo.OpenReadAsync())
            {
                await _cropView.LoadAsync(stream);
            }
        }

        void SetupForRuntimePlatform()
        {
            // iOS gets 20 units of top padding and a faint black button; Android gets no padding
            // and fully transparent buttons; any other platform gets red one-unit borders at 0.1
            // opacity.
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

        public DelegateCommand NavigateBackCommand { get; set; }
        async void NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand RotateCommand { get; set; }
        void Rotate()
        {
            _cropView.Rotate();
        }

        public DelegateCommand ViewCommand { get; set; }
        /// <summary>
        /// Shows the picture as it would be saved, at the small and large sizes of the app's lists.
        /// </summary>
        async void ViewImage()
        {
            using (Stream jpeg = await _cropView.GetImageAsJpegAsync())
            {
                // No JPEG leaves SavedImage and both labels unchanged.
                if (jpeg == null)
                    return;
                // The bytes are copied out because the using block disposes the JPEG stream. The
                // factory then builds a new MemoryStream over that copy each time the image source
                // asks for one.
                byte[] bytes = ((MemoryStream)jpeg).ToArray();
                SavedImage = ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            // The labels are set only after a picture exists, so they never caption an empty
            // preview.
            ViewImageSmallLabel = "Small";
            ViewImageLargeLabel = "Large";
        }

        public DelegateCommand SaveCommand { get; set; }
        /// <summary>
        /// Uploads the picture, then loads the profile again for its new picture link.
        /// </summary>
        async void Save()
        {
            if (_saveActive)
                return;
            _saveActive = true;
            using (Stream jpeg = await _cropView.GetImageAsJpegAsync())
            {
                // The && stops a null JPEG from being uploaded. A null JPEG and a refused upload
                // both end in the same alert.
                if (jpeg != null && await _apiService.UpdateProfilePicAsync(_apiService.UserProfile.PublicProfileInfo, jpeg))
                {
                    await _apiService.GetUserProfileAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
                    // The page is left only after the reload has completed, and only when the
                    // upload succeeded.
                    await _navigationService.GoBackAsync();
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync("Edit Profile Picture", "The picture could not be saved.", "OK");
                }
            }
            // The flag is cleared after either outcome, so a failed save can be tried again.
            _saveActive = false;
        }
    }
}
