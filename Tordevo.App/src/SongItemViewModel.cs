/*
 * View model for one song row in a list, driving the row's platform-specific look, its cover-art
 * dimming and three bound commands. The constructor applies the platform values first, then sets
 * the song, so the ThisSong setter computes CoverArtOpacity before the commands are built. The
 * commands' can-execute checks read ThisSong, so they only allow actions once a song is set. The
 * preview command plays or stops a short preview through the IAudioPlayer obtained from
 * DependencyService, and a 30-second timer clears IsPlaying again. The play command stops any
 * running preview and opens the song's PlayLink in an external app. The menu command can call
 * either of them or remove the song from the named playlist through APIService.
 */
using System;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using Prism.Navigation;

using Tordevo.API;
using Tordevo.Data;
using Tordevo.App.Interfaces;
using Xamarin.Forms;

namespace Tordevo.App
{
    public class SongItemViewModel : BindableBase
    {
        #region Private Members

        /// <summary>
        /// The Runtime* fields hold per-platform layout values set once by SetupForRuntimePlatform
        /// and bound by the view; sizes and margins are kept as strings rather than numbers.
        /// </summary>
        private string _runtimePlaySize;
        private string _runtimePlayBackgroundColor;
        private string _runtimePlayColor;
        private Color _runtimeButtonBorderColor;
        private double _runtimeButtonBorderWidth;
        private double _runtimeButtonOpacity;
        private string _runtimeCommentMargin;
        Song _song;
        string _playListName;
        ITordevoAPIService _apiService;
        IPageDialogService _pageDialogService;
        INavigationService _navigationService;
        double _coverArtOpacity;
        bool _canEdit = true;
        string _backgroundColor = "#1F1F1F";
        string _songProviderLogo;
        bool _isPlaying;
        /// <summary>
        /// Set only while Preview is switching the player, so a Preview call that arrives during
        /// that switch skips the player step.
        /// </summary>
        bool _previewActive;
        /// <summary>
        /// Counts preview starts; each 30-second timer keeps the count it started with and only
        /// clears IsPlaying if no later start has happened.
        /// </summary>
        int _previewStarts;
        #endregion

        #region Constructor
        public SongItemViewModel(Song item , string playListName)
        {
            SetupForRuntimePlatform();
            ThisSong = item;
            PlayListName = playListName;
            DisplayMenuCommand = new DelegateCommand(DisplayMenu,CanDisplayMenu);
            PreviewCommand = new DelegateCommand(Preview, CanPreview);
            PlayCommand = new DelegateCommand(Play, CanPlay);

            // Provider 1 and 2 each map to a bundled logo image; any other value gets an empty
            // name.
            if(this.ThisSong.Provider == 1)
            {
                this.SongProviderLogo = "Spotify_Logo_RGB_White.png";

            }else if(this.ThisSong.Provider == 2)
            {
                this.SongProviderLogo = "AppleMusicBadge.png";
            }
            else
            {
                this.SongProviderLogo = "";
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// iOS gets a smaller play glyph, a faint black button border and a 30-unit bottom comment
        /// margin. Every other platform shares the default branch with a 50-unit glyph, no border
        /// opacity and no bottom margin. The margin strings use Xamarin's left,top,right,bottom
        /// Thickness form.
        /// </summary>
        void SetupForRuntimePlatform()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    RuntimePlaySize = "25";
                    RuntimePlayBackgroundColor = "Transparent";
                    RuntimePlayColor = "#AAAAAA";

                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0.0;
                    RuntimeButtonOpacity = 0.1;
                    RuntimeCommentMargin = "10,5,5,30";

                    break;

                default:
                    RuntimePlaySize = "50";
                    RuntimePlayBackgroundColor = "Transparent";
                    RuntimePlayColor = "#4A148C";

                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0.0;
                    RuntimeButtonOpacity = 0.0;
                    RuntimeCommentMargin = "10,5,5,0";
                    break;
            }
        }

        public string RuntimePlaySize
        {
            set { SetProperty(ref _runtimePlaySize, value); }
            get { return _runtimePlaySize; }
        }

        public string RuntimePlayBackgroundColor
        {
            set { SetProperty(ref _runtimePlayBackgroundColor, value); }
            get { return _runtimePlayBackgroundColor; }
        }

        public string RuntimePlayColor
        {
            set { SetProperty(ref _runtimePlayColor, value); }
            get { return _runtimePlayColor; }
        }

        public Color RuntimeButtonBorderColor
        {
            set { SetProperty(ref _runtimeButtonBorderColor, value); }
            get { return _runtimeButtonBorderColor; }
        }

        public double RuntimeButtonBorderWidth
        {
            set { SetProperty(ref _runtimeButtonBorderWidth, value); }
            get { return _runtimeButtonBorderWidth; }
        }

        public double RuntimeButtonOpacity
        {
            set { SetProperty(ref _runtimeButtonOpacity, value); }
            get { return _runtimeButtonOpacity; }
        }

        public string RuntimeCommentMargin
        {
            set { SetProperty(ref _runtimeCommentMargin, value); }
            get { return _runtimeCommentMargin; }
        }

        public Song ThisSong
        {
            set 
            { 
                // Opacity is only recomputed when SetProperty reports a real change and the new
                // song is not null; assigning null keeps the last opacity.
                if (SetProperty(ref _song, value)) 
                {
                    if(ThisSong != null)
                    {
                        // A song with a non-blank PreviewLink shows its cover at full opacity,
                        // while a song without one is dimmed to 0.25, showing that no preview
                        // exists.
                        if (!String.IsNullOrEmpty(ThisSong.PreviewLink) && !String.IsNullOrWhiteSpace(ThisSong.PreviewLink))
                        {
                            this.CoverArtOpacity = 1.0;
                        }
                        else
                        {
                            this.CoverArtOpacity = 0.25;
                        }
                    }
                    
                } 
            }
            get { return _song; }
        }

        public string PlayListName
        {
            set 
            {
                SetProperty(ref _playListName, value);
            }
            get { return _playListName; }
        }

        public ITordevoAPIService APIService
        {
            set { SetProperty(ref _apiService, value); }
            get { return _apiService; }
        }

        public IPageDialogService PageDialogService
        {
            set { SetProperty(ref _pageDialogService, value); }
            get { return _pageDialogService; }
        }

        public INavigationService NavigationService
        {
            set { SetProperty(ref _navigationService, value); }
            get { return _navigationService; }
        }

        public double CoverArtOpacity
        {
            set { SetProperty(ref _coverArtOpacity, value); }
            get { return _coverArtOpacity; }
        }

        public bool CanEdit
        {
            set { SetProperty(ref _canEdit, value); }
            get { return _canEdit; }
        }

        public string BackgroundColor
        {
            set { SetProperty(ref _backgroundColor, value); }
            get { return _backgroundColor; }
        }

        public string SongProviderLogo
        {
            set { SetProperty(ref _songProviderLogo, value); }
            get { return _songProviderLogo; }
        }

        public bool IsPlaying
        {
            set { SetProperty(ref _isPlaying, value); }
            get { return _isPlaying; }
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Does nothing when no dialog service has been assigned. The chosen text is compared with
        /// the literal button captions, so renaming a caption in the sheet means changing the
        /// matching comparison too. Cancel or dismissing the sheet matches neither branch.
        /// </summary>
        async void DisplayMenu()
        {
            if(PageDialogService != null)
            {
                
                // Only editable rows offer Delete Song, which removes the song from PlayListName
                // by its title, artist, play link and preview link.
                if(this.CanEdit == true)
                {
                    string result = await PageDialogService.DisplayActionSheetAsync("Select Option", "Cancel", null, "Play Song", "Delete Song");
                    if (result == "Play Song")
                    {
                        PlayCommand.Execute();
                    }
                    else if (result == "Delete Song")
                    {
                        await APIService.RemoveSongPlaylistAsync(PlayListName, ThisSong.Title, ThisSong.Artist, ThisSong.PlayLink,ThisSong.PreviewLink);
                    }
                }
                else
                {
                    string result = await PageDialogService.DisplayActionSheetAsync("Select Option", "Cancel", null, "Play Song");
                    if (result == "Play Song")
                    {
                        PlayCommand.Execute();
                    }
                }

            }
        }

        bool CanDisplayMenu()
        {
            bool result = false;
            if(ThisSong != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Acts as a toggle against the shared player. If the player is already playing this song's
        /// PreviewLink (same MediaUrl), the call stops it. If it is playing anything else, or
        /// nothing, this preview starts. IsPlaying belongs to this row only.
        /// </summary>
        void Preview()
        {
            if (!_previewActive)
            {
                _previewActive = true;

                if (DependencyService.Get<IAudioPlayer>().IsPlaying == true)
                {
                    if (ThisSong.PreviewLink != DependencyService.Get<IAudioPlayer>().MediaUrl)
                    {
                        DependencyService.Get<IAudioPlayer>().Play(ThisSong.PreviewLink);
                        IsPlaying = true;
                    }
                    else
                    {
                        DependencyService.Get<IAudioPlayer>().Stop();
                        IsPlaying = false;
                    }
                }
                else
                {

                    DependencyService.Get<IAudioPlayer>().Play(ThisSong.PreviewLink);
                    IsPlaying = true;
                }

                _previewActive = false;
            }

            // IsPlaying is cleared after 30 seconds to match the preview length. If the preview is
            // stopped and restarted, only the timer of the latest start clears the flag.
            if (IsPlaying)
            {
                // Example: first start sets the count to 1 and its timer captures 1; a stop and a
                // new start raise it to 2, so when the first timer fires 1 differs from 2 and only
                // the second timer clears the flag. Returning false stops the timer after one
                // tick.
                int start = ++_previewStarts;
                Device.StartTimer(TimeSpan.FromSeconds(30),
                () =>
                {
                    if (start == _previewStarts)
                        IsPlaying = false;
                    return false;
                });

            }
        }

        /// <summary>
        /// True only when a song is set and its PreviewLink is not null or empty.
        /// </summary>
        bool CanPreview()
        {
            bool result = false;
            if (ThisSong != null)
            {
                if (!String.IsNullOrEmpty(ThisSong.PreviewLink) || !String.IsNullOrWhiteSpace(ThisSong.PreviewLink))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The preview is stopped first so the in-app player does not keep sounding while the
        /// external app opens the full song from PlayLink.
        /// </summary>
        void Play()
        {
            if (DependencyService.Get<IAudioPlayer>().IsPlaying == true)
            {
                DependencyService.Get<IAudioPlayer>().Stop();
            }
            DependencyService.Get<IOpenApp>().OpenExternalApp(ThisSong.PlayLink);
        }

        /// <summary>
        /// True only when a song is set and its PlayLink is not null or empty.
        /// </summary>
        bool CanPlay()
        {
            bool result = false;
            if (ThisSong != null)
            {
                if (!String.IsNullOrEmpty(ThisSong.PlayLink) || !String.IsNullOrWhiteSpace(ThisSong.PlayLink))
                {
                    result = true;
                }
            }
            return result;
        }
        #endregion

        #region Command Properties
        /// <summary>
        /// Created in the constructor and bound by the row's view; each pairs an action with its
        /// can-execute check above.
        /// </summary>
        public DelegateCommand DisplayMenuCommand { set; get; }

        public DelegateCommand PreviewCommand { set; get; }

        public DelegateCommand PlayCommand { set; get; }
        #endregion

    }
}
