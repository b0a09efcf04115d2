/*
 * Backs a page that shows one post in one of three modes: reading and adding comments, editing the
 * caption, or viewing a post fetched by id. OnNavigatedTo picks the mode from its navigation
 * parameters and sets the visibility flags and the title. In the fetched-by-id mode the post is
 * filled in later by the handler for the shared API service's NotificationPost change. Commands
 * either forward to the selected PostItemViewModel's own commands or call the API service and then
 * go back. Play-button sizes, colors and opacities are fixed per platform once, in the
 * constructor.
 */
using System;
using Prism.Navigation;
using Prism.Mvvm;
using Prism.Commands;
using Tordevo.Data;
using Xamarin.Forms;
using Tordevo.App.Interfaces;
using Tordevo.API;
using Prism.Services;

namespace Tordevo.App.ViewModels
{
    public class FullPostPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {

        ITordevoAPIService _apiService;
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;

        /// <summary>
        /// The post this page shows, set either from the "post" navigation parameter or by the
        /// service change handler; most commands dereference it without a null check.
        /// </summary>
        PostItemViewModel _selectedPostViewModel;

        string _runtimePlaySize;
        string _runtimePlayBackgroundColor;
        string _runtimePlayColor;
        Color _runtimeButtonBorderColor;
        double _runtimeButtonBorderWidth;
        double _runtimeButtonOpacity;

        double _coverArtOpacity;

        string _newStatus;
        bool _showCommentEntry;
        bool _showNewStatusEntry;
        bool _showComments;
        bool _showSharedPost;
        string _title;

        public FullPostPageViewModel(ITordevoAPIService apiService, INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // Only assigns bindable look values and touches no service, so it can run before the
            // services are stored.
            SetupForRuntimePlatform();

            _apiService = apiService;
            // Subscribed so that a post requested by id in OnNavigatedTo can be shown once the
            // service reports it.
            _apiService.PropertyChanged += _apiService_PropertyChanged;

            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            CommentCommand = new DelegateCommand(DoComment);
            NavigateBackCommand = new DelegateCommand(NavigateBack);
            PreviewCommand = new DelegateCommand(Preview);
            // EditPost is enabled only while NewStatus is non-empty; the NewStatus and
            // ShowNewStatusEntry setters re-query it.
            EditPostCommand = new DelegateCommand(EditPost, CanEditPost);
            ShowMenuCommand = new DelegateCommand(ShowMenu);
            ShowSongMenuCommand = new DelegateCommand(ShowSongMenu);
            // PlayCommand and AddToPlaylistCommand carry CanExecute checks that ShowSongMenu
            // consults before running them.
            PlayCommand = new DelegateCommand(Play, CanPlay);
            AddToPlaylistCommand = new DelegateCommand(AddToPlaylist, CanAddToPlaylist);
        }


        void _apiService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "NotificationPost")
            {
                // Only the fetched-by-id mode reacts, so a NotificationPost change while this page
                // shows a directly passed post does not replace it.
                if(ShowSharedPost)
                {
                    // A fresh item view model wraps the service's post and gets the API service so
                    // its own commands can call it; assigning it also recomputes CoverArtOpacity.
                    SelectedPostViewModel = new PostItemViewModel(_apiService.NotificationPost) { APIService = _apiService };
                }
            }
        }

        void SetupForRuntimePlatform()
        {
            // iOS gets size 25, a grey glyph and 0.1 button opacity; Android and every other
            // platform share the second branch with size 50, a purple glyph and zero opacity.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    RuntimePlaySize = "25";
                    RuntimePlayBackgroundColor = "Transparent";
                    RuntimePlayColor = "#AAAAAA";
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    break;
                case Device.Android:
                default:
                    RuntimePlaySize = "50";
                    RuntimePlayBackgroundColor = "Transparent";
                    RuntimePlayColor = "#4A148C";
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    break;
            }
        }

        public string RuntimePlaySize
        {
            get => _runtimePlaySize;
            set => SetProperty(ref _runtimePlaySize, value);
        }

        public string RuntimePlayBackgroundColor
        {
            get => _runtimePlayBackgroundColor;
            set => SetProperty(ref _runtimePlayBackgroundColor, value);
        }

        public string RuntimePlayColor
        {
            get => _runtimePlayColor;
            set => SetProperty(ref _runtimePlayColor, value);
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

        public PostItemViewModel SelectedPostViewModel
        {
            get => _selectedPostViewModel;
            set
            {
                // SetProperty returns false when the same instance is assigned again, so the
                // opacity is recomputed only on a real change.
                if (SetProperty(ref _selectedPostViewModel, value))
                {
                    // Cover art is fully opaque only with a usable preview link; for example a
                    // PreviewLink of "   " passes the first test but fails the whitespace test, so
                    // the opacity becomes 0.25.
                    if (!String.IsNullOrEmpty(SelectedPostViewModel.ThisPost.Song.PreviewLink) && !String.IsNullOrWhiteSpace(SelectedPostViewModel.ThisPost.Song.PreviewLink))
                    {
                        CoverArtOpacity = 1;
                    }
                    else
                    {
                        CoverArtOpacity = 0.25;
                    }
                }
            }
        }


        public double CoverArtOpacity
        {
            get => _coverArtOpacity;
            set => SetProperty(ref _coverArtOpacity, value);
        }

        public string NewStatus
        {
            get => _newStatus;
            set
            {
                // Re-querying the command here enables or disables the edit button as the user
                // types a caption.
                if (SetProperty(ref _newStatus, value))
                {
                    EditPostCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShowCommentEntry
        {
            get => _showCommentEntry;
            set => SetProperty(ref _showCommentEntry, value);
        }
        public bool ShowNewStatusEntry
        {
            get => _showNewStatusEntry;
            set
            {
                SetProperty(ref _showNewStatusEntry, value);
                // Raised on every assignment, even when the value did not change, because
                // SetProperty's result is not checked here.
                EditPostCommand.RaiseCanExecuteChanged();
            }
        }
        public bool ShowComments
        {
            get => _showComments;
            set => SetProperty(ref _showComments, value);
        }
        public bool ShowSharedPost
        {
            get => _showSharedPost;
            set => SetProperty(ref _showSharedPost, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public DelegateCommand CommentCommand { get; set; }
        void DoComment()
        {
            // An empty comment skips the item's comment command, but the page still goes back;
            // GoBackAsync is started without being awaited.
            if (!String.IsNullOrEmpty(SelectedPostViewModel.CommentText))
            {
                SelectedPostViewModel.CommentCommand.Execute();
            }
            _navigationService.GoBackAsync();
        }

        public DelegateCommand NavigateBackCommand { get; set; }
        void NavigateBack()
        {
            _navigationService.GoBackAsync();
        }

        public DelegateCommand PreviewCommand { get; set; }
        void Preview()
        {
            // Preview handling lives in the item view model; this only forwards to it.
            SelectedPostViewModel.PreviewCommand.Execute();
        }

        public DelegateCommand EditPostCommand { get; set; }
        async void EditPost()
        {
            // The local post's Status changes and the page closes only after the service reports
            // success; on failure the page stays open with the typed caption.
            if (await _apiService.EditPostAsync(SelectedPostViewModel.ThisPost.Id, NewStatus))
            {
                SelectedPostViewModel.ThisPost.Status = NewStatus;
                await _navigationService.GoBackAsync();
            }
        }
        bool CanEditPost()
        {
            bool retVal = false;

            // Only emptiness is checked, so a caption made only of spaces still enables the
            // command.
            if (!String.IsNullOrEmpty(NewStatus))
            {
                retVal = true;
            }

            return retVal;
        }


        public DelegateCommand ShowMenuCommand { get; set; }
        /// <summary>
        /// Keeps a second action sheet from opening while the first is still awaited; it is cleared
        /// once the chosen action finishes.
        /// </summary>
        bool _showMenuActive = false;
        async void ShowMenu()
        {
            bool navigateBack = false;

            if (!_showMenuActive)
            {
                _showMenuActive = true;
                if (_pageDialogService != null)
                {
                    string action = "";
                    // The option sheet appears only for other users' posts; for the user's own
                    // post the action stays empty, no branch below matches, and nothing happens.
                    if (SelectedPostViewModel.ThisPost.User.UserName != _apiService.UserProfile.PublicProfileInfo.UserName)
                    {
                        // The returned text is compared against these exact button labels below,
                        // so a label changed here must be changed in its comparison too.
                        action = await _pageDialogService.DisplayActionSheetAsync("Select Post Option", "Cancel", null, "Hide this Post", "Flag as Inappropriate", "Block this User");
                    }
                    if (action == "Hide this Post")
                    {
                        bool hideThisPost = await _pageDialogService.DisplayAlertAsync("Hide Post", "Hide this post?", "Yes", "No");
                        if (hideThisPost)
                        {
                            // After a successful hide the hidden-post list is fetched again, and
                            // then the page goes back.
                            if (await _apiService.HidePostAsync(_apiService.UserProfile.PublicProfileInfo.UserName, SelectedPostViewModel.ThisPost.Id))
                            {
                                await _apiService.GetHiddenPostAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
                                navigateBack = true;
                            }
                        }
                    }
                    else if (action == "Flag as Inappropriate")
                    {
                        // The seven reasons come from TordevoAPIStrings, and whichever one is
                        // tapped is sent unchanged as the flag reason.
                        string flagAction = await _pageDialogService.DisplayActionSheetAsync("Flag Post as inappropriate", "Cancel", null,
                            TordevoAPIStrings.FlagReasonNudity, TordevoAPIStrings.FlagReasonViolence, TordevoAPIStrings.FlagReasonHarassment, TordevoAPIStrings.FlagReasonSuicide,
                            TordevoAPIStrings.FlagReasonSpam, TordevoAPIStrings.FlagReasonHate, TordevoAPIStrings.FlagReasonTerrorism);
                        // Tapping Cancel returns the cancel text, which is filtered out here; any
                        // other result goes to FlagPostAsync.
                        if (flagAction != "Cancel")
                        {
                            if (await _apiService.FlagPostAsync(SelectedPostViewModel.ThisPost, _apiService.UserProfile.PublicProfileInfo.UserName, flagAction))
                            {
                                await _pageDialogService.DisplayAlertAsync("Post flagged", "You have flagged this post for: " + flagAction, "Ok");
                                navigateBack = true;
                            }
                        }
                    }
                    else if (action == "Block this User")
                    {
                        bool blockUser = await _pageDialogService.DisplayAlertAsync("Block User", "Block this user?", "Yes", "No");
                        if (blockUser)
                        {
                            // After a successful block the blocked-user list is fetched again, and
                            // then the page goes back.
                            if (await _apiService.BlockUserAsync(_apiService.UserProfile.PublicProfileInfo.UserName, SelectedPostViewModel.ThisPost.User.UserName))
                            {
                                await _apiService.GetBlockedUserAsync(_apiService.UserProfile.PublicProfileInfo.UserName);
                                navigateBack = true;
                            }
                        }
                    }
                }
                // Cleared before any navigation, so the menu can open again if the page stays.
                _showMenuActive = false;
            }
            // Navigation happens only after a hide, flag or block that the service confirmed;
            // cancelled or failed actions leave the page open.
            if (navigateBack)
            {
                NavigateBackCommand.Execute();
            }
        }


        public DelegateCommand ShowSongMenuCommand { get; set; }
        bool _showSongMenuActive = false;
        async void ShowSongMenu()
        {
            if (!_showSongMenuActive)
            {
                _showSongMenuActive = true;
                if (_pageDialogService != null)
                {
                    // Both choices go through the commands' CanExecute checks, so a post without a
                    // song or without a PlayLink does nothing here.
                    string action = await _pageDialogService.DisplayActionSheetAsync("Select Post Option", "Cancel", null, "Play Song Now", "Add Song to Playlist");
                    if (action == "Play Song Now")
                    {
                        if (PlayCommand.CanExecute())
                        {
                            PlayCommand.Execute();
                        }
                    }
                    else if (action == "Add Song to Playlist")
                    {
                        if(AddToPlaylistCommand.CanExecute())
                        {
                            AddToPlaylistCommand.Execute();
                        }
                    }
                }
                _showSongMenuActive = false;
            }
        }

        public DelegateCommand PlayCommand { get; set; }

        bool _playActive = false;
        void Play ()
        {
            if (!_playActive)
            {
                _playActive = true;

                // Audio already playing through the platform audio player is stopped before the
                // song's PlayLink is handed to an external app through IOpenApp.
                var audioPlayer = DependencyService.Get<IAudioPlayer>();
                if (audioPlayer.IsPlaying)
                {
                    audioPlayer.Stop();
                }

                IOpenApp service = DependencyService.Get<IOpenApp>();
                service.OpenExternalApp(SelectedPostViewModel.ThisPost.Song.PlayLink);

                // Play contains no await, so the flag is cleared before the method returns.
                _playActive = false;
            }
        }
        bool CanPlay()
        {
            bool retVal = false;

            // Requires a post, a song and a PlayLink; a null or empty PlayLink disables the
            // command.
            if (SelectedPostViewModel.ThisPost != null)
            {
                if (SelectedPostViewModel.ThisPost.Song != null)
                {
                    if (!String.IsNullOrEmpty(SelectedPostViewModel.ThisPost.Song.PlayLink) || !String.IsNullOrWhiteSpace(SelectedPostViewModel.ThisPost.Song.PlayLink))
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }


        public DelegateCommand AddToPlaylistCommand { get; set; }

        bool _addToPlaylistActive = false;
        async void AddToPlaylist()
        {
            if(!_addToPlaylistActive)
            {
                _addToPlaylistActive = true;
                // Passes the song to the playlist picker as the "song" parameter; the flag blocks
                // a second navigation while this one is awaited.
                if(_navigationService != null)
                {
                    NavigationParameters navParams = new NavigationParameters();
                    navParams.Add("song", SelectedPostViewModel.ThisPost.Song);
                    await _navigationService.NavigateAsync("SelectPlayListPage", navParams);
                }
                _addToPlaylistActive = false;
            }
        }
        bool CanAddToPlaylist()
        {
            bool retVal = false;

            // Only the presence of a song is checked, not whether it has any link.
            if (SelectedPostViewModel.ThisPost.Song != null)
            {
                retVal = true;
            }

            return retVal;
        }


        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // A "post" navigation must also carry a bool under "forEdit", which is cast directly.
            if (parameters.ContainsKey("post"))
            {
                SelectedPostViewModel = (PostItemViewModel)parameters["post"];
                // forEdit false gives the comment view; true gives the caption editor with the
                // comments hidden.
                if ((bool)parameters["forEdit"] != true)
                {
                    ShowCommentEntry = true;
                    ShowNewStatusEntry = false;
                    ShowComments = true;
                    Title = "Post Comments";
                }
                else
                {
                    ShowCommentEntry = false;
                    ShowNewStatusEntry = true;
                    ShowComments = false;
                    Title = "Edit Caption";
                }
                // Keeping this false stops the service change handler from replacing the passed
                // post.
                ShowSharedPost = false;
            }
            else if(parameters.ContainsKey("postById"))
            {
                ShowCommentEntry = true;
                ShowNewStatusEntry = false;
                ShowComments = true;
                // SelectedPostViewModel is not set in this branch; the service change handler
                // fills it, because ShowSharedPost is already true when GetSinglePostAsync is
                // called.
                ShowSharedPost = true;
                Title = "Post Comments";
                await _apiService.GetSinglePostAsync((string)parameters["postById"]);
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }
    }
}
