/*
 * Backs one post in a feed with bindable state and Prism commands for a Xamarin.Forms view. The
 * constructor takes a Post and picks per-platform layout values. It then derives the like and
 * share images, the cover-art opacity, the provider logo and the formatted status and comment
 * spans from the post. It also subscribes to the post's PropertyChanged, so later changes to
 * likes, shares and comments update the bound values. Commands call the API, dialog and navigation
 * services, which are assigned through properties after construction and must be set before the
 * commands that use them run. Each command handler is wrapped in its own busy flag; for the async
 * handlers this drops repeat taps while an earlier call is still awaiting.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Tordevo.API;
using Tordevo.App.Interfaces;
using Tordevo.Data;
using Tordevo.App.CustomControls;
using Tordevo.App.Views;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Essential = Xamarin.Essentials;
using Plugin.StoreReview;

namespace Tordevo.App
{
    /// <summary>
    /// Every setter goes through BindableBase.SetProperty, which stores the value and raises
    /// PropertyChanged only when the new value differs from the stored one.
    /// </summary>
    public class PostItemViewModel : BindableBase
    {
        #region Setup
        /// <summary>
        /// These backing fields hold the per-platform layout values that SetupForRuntimePlatform
        /// fills in before anything else in the constructor runs.
        /// </summary>
        private string _runtimePlaySize;
        private string _runtimePlayBackgroundColor;
        private string _runtimePlayColor;
        private string _runtimeContentViewMargin;
        private double _runtimeCommentRowHeight;
        private Color _runtimeButtonBorderColor;
        private double _runtimeButtonBorderWidth;
        private double _runtimeButtonOpacity;
        private string _runtimeCommentMargin;

        /// <summary>
        /// Chooses layout values by platform and writes them through the properties, so bindings
        /// are notified. The string values are left for the XAML type converters to turn into
        /// sizes, colours and thicknesses.
        /// </summary>
        private void SetupForRuntimePlatform()
        {
            switch (Device.RuntimePlatform)
            {
                // Android shares the default branch, so every platform other than iOS gets this
                // set of values.
                case Device.Android:
                default:
                    RuntimePlaySize = "50";
                    RuntimePlayBackgroundColor = "Transparent";
                    RuntimePlayColor = "#4A148C";
                    // Four-part thickness strings are read as left, top, right, bottom; the iOS
                    // value "10" is a uniform margin on all sides.
                    RuntimeContentViewMargin = "10,10,10,5";
                    RuntimeCommentRowHeight = 30;
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    // Buttons bound to this opacity are fully transparent here, against 0.1 on
                    // iOS.
                    RuntimeButtonOpacity = 0;
                    RuntimeCommentMargin = "10,5,5,0";
                    break;
                // On iOS the play glyph is half the Android size, and the comment row is twice as
                // tall with a 30-unit bottom margin on the comment text.
                case Device.iOS:
                    RuntimePlaySize = "25";
                    RuntimePlayBackgroundColor = "Transparent";
                    RuntimePlayColor = "#AAAAAA";
                    RuntimeContentViewMargin = "10";
                    RuntimeCommentRowHeight = 60;
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0.1;
                    RuntimeCommentMargin = "10,5,5,30";
                    break;
            }
        }

        public string RuntimePlaySize
        {
            get { return _runtimePlaySize; }
            set { this.SetProperty(ref _runtimePlaySize, value); }
        }
        public string RuntimePlayBackgroundColor
        {
            get { return _runtimePlayBackgroundColor; }
            set { this.SetProperty(ref _runtimePlayBackgroundColor, value); }
        }
        public string RuntimePlayColor
        {
            get { return _runtimePlayColor; }
            set { this.SetProperty(ref _runtimePlayColor, value); }
        }
        public string RuntimeContentViewMargin
        {
            get { return _runtimeContentViewMargin; }
            set { this.SetProperty(ref _runtimeContentViewMargin, value); }
        }
        public double RuntimeCommentRowHeight
        {
            get { return _runtimeCommentRowHeight; }
            set { this.SetProperty(ref _runtimeCommentRowHeight, value); }
        }
        public Color RuntimeButtonBorderColor
        {
            get { return _runtimeButtonBorderColor; }
            set { this.SetProperty(ref _runtimeButtonBorderColor, value); }
        }
        public double RuntimeButtonBorderWidth
        {
            get { return _runtimeButtonBorderWidth; }
            set { this.SetProperty(ref _runtimeButtonBorderWidth, value); }
        }
        public double RuntimeButtonOpacity
        {
            get { return _runtimeButtonOpacity; }
            set { this.SetProperty(ref _runtimeButtonOpacity, value); }
        }
        public string RuntimeCommentMargin
        {
            get { return _runtimeCommentMargin; }
            set { this.SetProperty(ref _runtimeCommentMargin, value); }
        }

        #endregion Setup
        #region Properties
        /// <summary>
        /// DoShare, DisplayMenu, CanEditPost, CanDeletePost and the profile commands read
        /// UserProfile from this service, so it must be assigned before any of them execute.
        /// </summary>
        private ITordevoAPIService _apiService;
        public ITordevoAPIService APIService
        {
            get { return _apiService; }
            set { this.SetProperty(ref _apiService, value); }
        }
        /// <summary>
        /// Used by DoShare for its confirmation and result alerts and by DisplayMenu for the option
        /// sheet. DisplayMenu does nothing at all while this is null.
        /// </summary>
        private IPageDialogService _pageDialogService;
        public IPageDialogService PageDialogService
        {
            get { return _pageDialogService; }
            set { this.SetProperty(ref _pageDialogService, value); }
        }
        /// <summary>
        /// Drives the full-post, edit, playlist and profile pages. Each of those commands skips
        /// navigation while this is null.
        /// </summary>
        private INavigationService _navigationService;
        public INavigationService NavigationService
        {
            get { return _navigationService; }
            set { this.SetProperty(ref _navigationService, value); }
        }



        /// <summary>
        /// The constructor subscribes to PropertyChanged on the post it receives. This setter does
        /// not subscribe, so derived values such as LikeImage follow only that first post.
        /// </summary>
        private Post _post;
        public Post ThisPost
        {
            get { return _post; }
            set { this.SetProperty(ref _post, value); }
        }
        /// <summary>
        /// Computed on every read and never announced through PropertyChanged here, so a bound
        /// label shows the value from the last time it was read. The elapsed time is bucketed into
        /// seconds, minutes, hours, days and weeks; anything from 28 days on is shown as a date.
        /// </summary>
        public string TimeCreated
        {
            get
            {
                string result = "";
                // Duration makes the span non-negative, so a creation time ahead of DateTime.Now
                // is described as if it were in the past.
                TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - ThisPost.TimeCreated.Ticks).Duration();
                double delta = Math.Abs(ts.TotalSeconds);

                if (delta < 60)
                {
                    // Uses the Seconds component, so 0 seconds gives "0 seconds ago" and only
                    // exactly 1 gives "one second ago".
                    result = ts.Seconds == 1 ? "one second ago" : ts.Seconds.ToString() + " seconds ago";
                }
                else if (delta < 120)
                {
                    // Covers 60 to 119 seconds. For example, a delta of 90 seconds lands here
                    // rather than reading "1 minutes ago".
                    result = "1 minute ago";
                }
                else if (delta < 3600)
                {
                    // For example, a delta of 600 seconds has ts.Minutes equal to 10 and gives "10
                    // minutes ago". Whole minutes are used, and remaining seconds are dropped.
                    result = ts.Minutes.ToString() + " minutes ago";
                }
                else if (delta < 120 * 60)
                {
                    // Covers 3600 to 7199 seconds. For example, a post created 1.5 hours ago reads
                    // "1 hour ago".
                    result = "1 hour ago";
                }
                else if (delta < 24 * 60 * 60)
                {
                    // Reached from 2 hours up to 24 hours, so ts.Hours runs from 2 to 23.
                    result = ts.Hours.ToString() + " hours ago";
                }
                else if (delta < 48 * 60 * 60)
                {
                    result = "1 day ago";
                }
                else if (delta < 7 * 24 * 60 * 60)
                {
                    // Reached from 2 days up to 7 days, so ts.Days runs from 2 to 6.
                    result = ts.Days.ToString() + " days ago";
                }
                else if (delta < 28 * 24 * 60 * 60)
                {
                    // For example, a post created 20 days ago gives floor(20 / 7) = 2 and "2 weeks
                    // ago", while 7 to 13 days give 1 and fall to "1 week ago".
                    int weeks = Convert.ToInt32(Math.Floor((double)ts.Days / 7));
                    result = weeks > 1 ? weeks.ToString() + " weeks ago" : "1 week ago";
                }
                else
                {
                    // From 28 days on, the stored creation date is shown, formatted with the
                    // current culture's month abbreviation.
                    result = ThisPost.TimeCreated.ToString("MMM d, yyyy");
                }

                return result;
            }
        }
        /// <summary>
        /// Built only by the constructor, and only when the post has a song. For posts without a
        /// song it stays null.
        /// </summary>
        private FormattedString _formattedPostStatus;
        public FormattedString FormattedPostStatus
        {
            get { return _formattedPostStatus; }
            set { this.SetProperty(ref _formattedPostStatus, value); }
        }
        /// <summary>
        /// Set to 1 when a preview can play and 0.25 otherwise, so the cover art is dimmed for
        /// posts without a usable preview.
        /// </summary>
        private double _coverArtOpacity;
        public double CoverArtOpacity
        {
            get { return _coverArtOpacity; }
            set { this.SetProperty(ref _coverArtOpacity, value); }
        }
        private bool _commentEntryIsVisible;
        public bool CommentEntryIsVisible
        {
            get { return _commentEntryIsVisible; }
            set { this.SetProperty(ref _commentEntryIsVisible, value); }
        }
        /// <summary>
        /// Holds the comment being typed. DoComment sends it, and both DoComment and
        /// BuildCommentListForPost reset it to an empty string.
        /// </summary>
        private string _commentText;
        public string CommentText
        {
            get { return _commentText; }
            set { this.SetProperty(ref _commentText, value); }
        }
        /// <summary>
        /// Holds only the newest comment, or a placeholder prompt when there are none. CommentList
        /// holds every comment.
        /// </summary>
        private FormattedString _latestComment;
        public FormattedString LatestComment
        {
            get { return _latestComment; }
            set { this.SetProperty(ref _latestComment, value); }
        }
        private bool _commentListIsVisible;
        public bool CommentListIsVisible
        {
            get { return _commentListIsVisible; }
            set { this.SetProperty(ref _commentListIsVisible, value); }
        }
        /// <summary>
        /// Replaced only when the post has at least one comment. An emptied comment list leaves the
        /// previous value in place.
        /// </summary>
        private FormattedString _commentList;
        public FormattedString CommentList
        {
            get { return _commentList; }
            set { this.SetProperty(ref _commentList, value); }
        }
        private bool _statusEntryIsVisible;
        public bool StatusEntryIsVisible
        {
            get { return _statusEntryIsVisible; }
            set { this.SetProperty(ref _statusEntryIsVisible, value); }
        }
        /// <summary>
        /// Set by Preview when it starts or stops the shared player, and cleared by the 30-second
        /// timer Preview starts.
        /// </summary>
        private bool _isPlaying;
        public bool IsPlaying
        {
            get { return _isPlaying; }
            set { this.SetProperty(ref _isPlaying, value); }
        }
        /// <summary>
        /// Defaults to the plain image; the constructor and ThisPost_PropertyChanged switch it to
        /// the purple image whenever the post is liked by the user.
        /// </summary>
        private string _likeImage = "like.png";
        public string LikeImage
        {
            get { return _likeImage; }
            set { this.SetProperty(ref _likeImage, value); }
        }
        private string _numOfLikes;
        public string NumOfLikes
        {
            get { return _numOfLikes; }
            set { this.SetProperty(ref _numOfLikes, value); }
        }
        private string _songProviderLogo;
        public string SongProviderLogo
        {
            get { return _songProviderLogo; }
            set { this.SetProperty(ref _songProviderLogo, value); }
        }
        /// <summary>
        /// A post with an OriginalPostId is a share of another post. For such a post this is true
        /// and CommentIsVisible is false; for an original post the two are reversed.
        /// </summary>
        private bool _shareIsVisible;
        public bool ShareIsVisible
        {
            get { return _shareIsVisible; }
            set { this.SetProperty(ref _shareIsVisible, value); }
        }
        private string _shareImage = "share.png";
        public string ShareImage
        {
            get { return _shareImage; }
            set { this.SetProperty(ref _shareImage, value); }
        }
        private bool _commentIsVisible;
        public bool CommentIsVisible
        {
            get { return _commentIsVisible; }
            set { this.SetProperty(ref _commentIsVisible, value); }
        }
        private AdMobView _adUnit;
        public AdMobView AdUnit
        {
            get { return _adUnit; }
            set { this.SetProperty(ref _adUnit, value); }
        }
        private bool _adIsVisible;
        public bool AdIsVisible
        {
            get { return _adIsVisible; }
            set { this.SetProperty(ref _adIsVisible, value); }
        }
        private string _backgroundColor = "#151515";
        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set { this.SetProperty(ref _backgroundColor, value); }
        }
        #endregion Properties
        #region Constructors
        /// <summary>
        /// Expects a non-null post, because the subscription to its PropertyChanged comes before
        /// the null check further down.
        /// </summary>
        public PostItemViewModel(Post post)
        {
            // Runs first, so the platform layout values are already in place when ThisPost's
            // notifications start.
            SetupForRuntimePlatform();
            ThisPost = post;
            // From here on, changes the Post raises for LikedByUser, NumberOfLikes, SharedByUser
            // and Comments flow into the bound values through ThisPost_PropertyChanged.
            ThisPost.PropertyChanged += ThisPost_PropertyChanged;

            // Each command is paired with a CanExecute predicate except ShareCommand, which has
            // none and so is always enabled.
            PreviewCommand = new DelegateCommand(Preview, CanPreview);
            LikeCommand = new DelegateCommand(DoLike, CanLike);
            CommentCommand = new DelegateCommand(DoComment, CanComment);
            ShareCommand = new DelegateCommand(DoShare);
            DisplayMenuCommand = new DelegateCommand(DisplayMenu, CanDisplayMenu);
            PlayCommand = new DelegateCommand(Play, CanPlay);
            ShowFullPostCommand = new DelegateCommand(ShowFullPost, CanShowFullPost);
            ShowProfileCommand = new DelegateCommand(ShowProfile, CanShowProfile);
            ShowSharedProfileCommand = new DelegateCommand(ShowSharedProfile, CanShowSharedProfile);
            AddToPlaylistCommand = new DelegateCommand(AddToPlaylist, CanAddToPlaylist);
            EditPostCommand = new DelegateCommand(EditPost, CanEditPost);
            DeletePostCommand = new DelegateCommand(DeletePost, CanDeletePost);

            if (ThisPost != null)
            {
                if (ThisPost.LikedByUser)
                    LikeImage = "likepurple.png";
                else
                    LikeImage = "like.png";

                if (ThisPost.SharedByUser)
                    ShareImage = "sharepurple.png";
                else
                    ShareImage = "share.png";

                if (ThisPost.Song != null)
                {
                    // The two checks together pass only when PreviewLink has at least one
                    // non-whitespace character. Empty, null or whitespace-only links get the
                    // dimmed 0.25 opacity.
                    if (!string.IsNullOrEmpty(ThisPost.Song.PreviewLink) && !string.IsNullOrWhiteSpace(ThisPost.Song.PreviewLink))
                        CoverArtOpacity = 1;
                    else
                        CoverArtOpacity = 0.25;

                    // Matched by exact, case-sensitive provider name. Any other provider gets an
                    // empty logo string.
                    if (ThisPost.Song.ProviderName == "Spotify")
                        SongProviderLogo = "Spotify_Logo_RGB_White.png";
                    else if (ThisPost.Song.ProviderName == "Apple Music")
                        SongProviderLogo = "AppleMusicBadge.png";
                    else
                        SongProviderLogo = "";

                    // Both the comment spans and the status spans are built only inside this song
                    // branch. A post without a song gets neither here, although a later Comments
                    // change still rebuilds the comments.
                    BuildCommentListForPost();
                    var paragraphs = ParseStatusSpan(ThisPost.Status);
                    FormattedString fs = new FormattedString();
                    foreach (var p in paragraphs)
                    {
                        fs.Spans.Add(p);
                    }
                    FormattedPostStatus = fs;
                }

                // An empty OriginalPostId marks an original post, which shows the comment area. A
                // share shows the share header instead.
                if (string.IsNullOrEmpty(ThisPost.OriginalPostId))
                {
                    ShareIsVisible = false;
                    CommentIsVisible = true;
                }
                else
                {
                    ShareIsVisible = true;
                    CommentIsVisible = false;
                }

                // Both the full comment list and the status editor start hidden, whatever the
                // post's content.
                CommentListIsVisible = false;
                StatusEntryIsVisible = false;

                NumOfLikes = ThisPost.NumberOfLikesFormatted;
            }
        }
        #endregion Constructors
        #region EventHandlers
        /// <summary>
        /// Reacts only to these four property names, compared as literal strings. A renamed
        /// property on Post would stop the matching image, count or comment list from refreshing
        /// here.
        /// </summary>
        private void ThisPost_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LikedByUser")
            {
                if (ThisPost.LikedByUser)
                    LikeImage = "likepurple.png";
                else
                    LikeImage = "like.png";
            }
            else if (e.PropertyName == "NumberOfLikes")
            {
                // Reads the post's preformatted count rather than formatting NumberOfLikes here,
                // so the display follows the Post's own formatting.
                NumOfLikes = ThisPost.NumberOfLikesFormatted;
            }
            else if (e.PropertyName == "SharedByUser")
            {
                if (ThisPost.SharedByUser)
                    ShareImage = "sharepurple.png";
                else
                    ShareImage = "share.png";
            }
            else if (e.PropertyName == "Comments")
            {
                // A Comments change rebuilds both LatestComment and CommentList, and also clears
                // CommentText and hides the comment entry.
                BuildCommentListForPost();
            }
        }
        #endregion EventHandlers
        #region Methods
        /// <summary>
        /// Does nothing when Comments is null. Otherwise it sets LatestComment and resets the entry
        /// field, then rebuilds CommentList only when there is at least one comment.
        /// </summary>
        private void BuildCommentListForPost()
        {
            if (ThisPost.Comments != null)
            {
                if (ThisPost.Comments.Count > 0)
                {
                    var result = new FormattedString();
                    // The newest comment is taken to be the last element in the list. It is
                    // rendered without a trailing newline.
                    var paragraphs = ParseCommentSpan(ThisPost.Comments[ThisPost.Comments.Count - 1], false);
                    foreach (var p in paragraphs)
                    {
                        result.Spans.Add(p);
                    }
                    LatestComment = result;
                }
                else
                {
                    // With zero comments a placeholder prompt takes the place of a real comment,
                    // and CommentList keeps whatever it held before.
                    LatestComment = new FormattedString();
                    LatestComment.Spans.Add(new Span()
                    {
                        Text = "Comment on this post...",
                        FontSize = 12
                    });
                }
                // Clearing the text and hiding the entry after every rebuild closes the editor
                // once a newly posted comment arrives through the Comments change.
                CommentText = "";
                CommentEntryIsVisible = false;

                if (ThisPost.Comments.Count > 0)
                {
                    FormattedString fs = new FormattedString();
                    for (int i = 0; i < ThisPost.Comments.Count; i++)
                    {
                        // Every comment but the last gets a newline terminator. For three comments
                        // the spans end "\n", "\n", "" so lines are separated with no trailing
                        // blank line.
                        bool useTerminator = false;
                        if (i < ThisPost.Comments.Count - 1)
                            useTerminator = true;

                        var cspan = ParseCommentSpan(ThisPost.Comments[i], useTerminator);
                        foreach (var span in cspan)
                        {
                            fs.Spans.Add(span);
                        }
                    }
                    CommentList = fs;
                }
            }
        }

        private List<Xamarin.Forms.Span> ParseCommentSpan(IComment comment, bool useTerminator, bool reentered = false)
        {
            List<Span> result = new List<Span>();
            string term = "";
            if (useTerminator)
                term = "\n";

            // Content without '@' goes straight to a single plain span, which includes the user
            // prefix and the terminator.
            if (comment.Content.Contains("@"))
            {
                try
                {
                    int istop = comment.Content.IndexOf("@");
                    // The search for a space starts at the '@', and the '@' itself is never a
                    // space. So ibottom is either -1 or greater than istop, and never 0.
                    int ibottom = comment.Content.IndexOf(" ", istop);
                    int length = ibottom - istop;

                    // For example, user "amy" and content "hi @bob nice" with a terminator give
                    // "amy:   ", "hi ", bold "@bob", then " nice\n". Here istop is 3, ibottom is 7
                    // and the length is 4.
                    if (!reentered)
                    {
                        var userSpan = new Span()
                        {
                            Text = comment.User + ":   ",
                            FontSize = 12
                        };
                        result.Add(userSpan);
                    }

                    if (istop > 0)
                    {
                        var newspan = new Span()
                        {
                            Text = comment.Content.Substring(0, istop),
                            FontSize = 12
                        };
                        result.Add(newspan);
                    }
                    // With no space after the mention, the mention runs to the end of the content.
                    // For example, "hey @bob" yields "@bob" with length 4.
                    if (ibottom < 0)
                        length = comment.Content.Length - istop;
                    var atspan = new Span()
                    {
                        Text = comment.Content.Substring(istop, length),
                        TextColor = Color.FromHex("#9000ff"),
                        FontSize = 12,
                        FontAttributes = FontAttributes.Bold
                    };
                    result.Add(atspan);

                    // Because ibottom is never 0, this branch means a space followed the mention.
                    // The remaining text starts with that space, so a recursive call on it always
                    // has text before its '@'.
                    if (ibottom > 0)
                    {
                        // The terminator is added to the remaining text before the recursive call,
                        // so the nested call is given none.
                        string content = comment.Content.Substring(ibottom, comment.Content.Length - ibottom) + term;
                        if (content.Contains("@"))
                        {
                            // The recursive call gets a Comment holding only Content, so its User
                            // is never read; the reentered flag suppresses the prefix instead.
                            result.AddRange(ParseCommentSpan(new Comment() { Content = content }, false, true));
                        }
                        else
                        {
                            var newspan = new Span()
                            {
                                Text = content,
                                FontSize = 12
                            };
                            result.Add(newspan);
                        }
                    }
                    else
                        result.Add(new Span() { Text = term });
                }
                catch
                {
                    // Any exception while splitting discards the partial spans and falls back to
                    // the same single plain span as content with no mention.
                    result.Clear();
                    result.Add(new Span()
                    {
                        Text = comment.User + ":   " + comment.Content + term,
                        FontSize = 12
                    });
                }
            }
            else
            {
                result.Add(new Span()
                {
                    Text = comment.User + ":   " + comment.Content + term,
                    FontSize = 12
                });
            }
            return result;
        }

        private List<Span> ParseStatusSpan(string status)
        {
            List<Span> result = new List<Span>();

            if (status.Contains("@"))
            {
                try
                {
                    int istop = status.IndexOf("@");
                    // As in ParseCommentSpan, ibottom is either -1 or greater than istop, so the
                    // later ibottom > 0 test means a space followed the mention.
                    int ibottom = status.IndexOf(" ", istop);
                    int length = ibottom - istop;


                    if (istop > 0)
                    {
                        var newspan = new Span()
                        {
                            Text = status.Substring(0, istop),
                        };
                        result.Add(newspan);
                    }
                    if (ibottom < 0)
                        length = status.Length - istop;
                    var atspan = new Span()
                    {
                        Text = status.Substring(istop, length),
                        TextColor = Color.FromHex("#9000ff"),
                    };
                    result.Add(atspan);

                    if (ibottom > 0)
                    {
                        string content = status.Substring(ibottom, status.Length - ibottom);
                        if (content.Contains("@"))
                        {
                            // Recurses on the text after the mention, starting with its space. For
                            // the example above, the recursive call gets " and @bob", with istop 5
                            // and ibottom -1.
                            List<Span> newspans = ParseStatusSpan(status.Substring(ibottom, status.Length - ibottom));
                            result.AddRange(newspans);
                        }
                        else
                        {
                            var newspan = new Span()
                            {
                                Text = content,
                            };
                            result.Add(newspan);
                        }

                    }
                }
                catch
                {
                    // On any exception the partial spans are dropped and the whole status is shown
                    // as one plain span.
                    result.Clear();
                    result.Add(new Span()
                    {
                        Text = status
                    });
                }
            }
            else
            {
                result.Add(new Span()
                {
                    Text = status
                });
            }
            return result;
        }

        #endregion Methods
        #region Commands
        public DelegateCommand PreviewCommand { get; set; }
        private bool _previewActive = false;
        /// <summary>
        /// Toggles the 30-second song preview. It starts the preview when nothing is playing, and
        /// switches to it when another URL is playing. It stops the player when this same preview
        /// is already playing.
        /// </summary>
        private void Preview()
        {
            if (!_previewActive)
            {
                _previewActive = true;

                // DependencyService.Get returns a global instance by default, so every post's view
                // model drives the same player. That is why MediaUrl is compared with this post's
                // link.
                IAudioPlayer player = DependencyService.Get<IAudioPlayer>();

                if (player.IsPlaying)
                {
                    // A different URL is playing, so this call switches the shared player to this
                    // post's preview rather than stopping it.
                    if (ThisPost.Song.PreviewLink != player.MediaUrl)
                    {
                        player.Play(ThisPost.Song.PreviewLink);
                        IsPlaying = true;
                    }
                    else
                    {
                        player.Stop();
                        IsPlaying = false;
                    }
                }
                else
                {
                    player.Play(ThisPost.Song.PreviewLink);
                    IsPlaying = true;
                }
                _previewActive = false;

            }
            if (IsPlaying)
            {
                // The one-shot timer returns false so it does not repeat. After 30 seconds it
                // clears only IsPlaying and leaves the player itself alone.
                Device.StartTimer(TimeSpan.FromSeconds(30), () =>
                {
                    IsPlaying = false;

                    return false;
                });
            }
        }
        /// <summary>
        /// The two checks together pass for any non-null, non-empty PreviewLink, whitespace-only
        /// included. So this is broader than the non-whitespace test used for CoverArtOpacity.
        /// </summary>
        private bool CanPreview()
        {
            bool result = false;

            if ((ThisPost != null) && (ThisPost.Song != null))
            {
                if (!string.IsNullOrEmpty(ThisPost.Song.PreviewLink) || !string.IsNullOrWhiteSpace(ThisPost.Song.PreviewLink))
                {
                    result = true;
                }
            }

            return result;
        }



        public DelegateCommand LikeCommand { get; set; }
        private bool _doLikeActive = false;
        /// <summary>
        /// Toggles the user's like. The API call is awaited first, then the local flag and count
        /// are changed, and the PropertyChanged handler turns those into LikeImage and NumOfLikes.
        /// </summary>
        private async void DoLike()
        {
            if (!_doLikeActive)
            {
                // The flag is held across the awaited API call, so a second tap before it returns
                // is ignored instead of sending a duplicate like or unlike.
                _doLikeActive = true;
                if (APIService != null)
                {
                    if (!ThisPost.LikedByUser)
                    {
                        await APIService.AddLikeToPostAsync(ThisPost.Id, APIService.UserProfile.PublicProfileInfo.UserName);
                        ThisPost.LikedByUser = true;
                        ThisPost.NumberOfLikes++;

                        // Counts likes made in this app, stored in preferences and capped at 1000
                        // increments. Unliking never lowers it.
                        int appLikeCount = Essential.Preferences.Get("AppLikeCount_Key", 0);

                        if (appLikeCount < 1000)
                        {
                            appLikeCount += 1;
                            Essential.Preferences.Set("AppLikeCount_Key", appLikeCount);

                            // A store review is requested only on the 30th and 100th like, and
                            // only where the plugin reports support.
                            if ((appLikeCount == 30 || appLikeCount == 100) && CrossStoreReview.IsSupported)
                            {
                                await CrossStoreReview.Current.RequestReview(true);
                            }

                        }

                    }
                    else
                    {
                        await APIService.RemovePostLikeAsync(ThisPost.Id, APIService.UserProfile.PublicProfileInfo.UserName);
                        ThisPost.LikedByUser = false;
                        ThisPost.NumberOfLikes--;
                    }
                }
                _doLikeActive = false;
            }
        }
        /// <summary>
        /// Enabled only for original posts. A share, which has an OriginalPostId, cannot be liked
        /// here.
        /// </summary>
        private bool CanLike()
        {
            bool result = false;

            if ((ThisPost != null) && string.IsNullOrEmpty(ThisPost.OriginalPostId))
            {
                result = true;
            }

            return result;
        }



        public DelegateCommand CommentCommand { get; set; }
        private bool _doCommentActive = false;
        /// <summary>
        /// Sends CommentText as a comment from the current user. Nothing is added to
        /// ThisPost.Comments here; the comment list refreshes only when the Post raises a Comments
        /// change.
        /// </summary>
        private async void DoComment()
        {
            if (!_doCommentActive)
            {
                _doCommentActive = true;
                if (!string.IsNullOrEmpty(CommentText) && (APIService != null))
                {
                    await APIService.AddCommentToPostAsync(ThisPost.Id, APIService.UserProfile.PublicProfileInfo.UserName, CommentText, APIService.UserProfile.PublicProfileInfo.ProfileId);
                }
                // The text is cleared whether or not a comment was sent, for example when the text
                // was empty or the API service was not set.
                CommentText = "";
                _doCommentActive = false;
            }
        }
        private bool CanComment()
        {
            bool result = false;

            if (ThisPost != null)
            {
                result = true;
            }

            return result;
        }



        public DelegateCommand ShareCommand { get; set; }
        private bool _doShareActive = false;
        /// <summary>
        /// Asks for confirmation, then builds a new Post that reshares this one under the current
        /// user and sends it through SharePostAsync.
        /// </summary>
        private async void DoShare()
        {
            string fromSharedUserName = "";
            string fromSharedProfilePic = "";

            if (!_doShareActive)
            {
                _doShareActive = true;

                if (ThisPost != null)
                {
                    bool shouldShare = await PageDialogService.DisplayAlertAsync("Share", "Share this post?", "Yes", "No");

                    // The share goes ahead only if the user said yes, the post is not a group
                    // post, and the user is neither the author nor the sharer. It must also not be
                    // shared by the user already. Otherwise nothing happens and no message is
                    // shown.
                    if (shouldShare && (!ThisPost.GroupPost) &&
                                (ThisPost.SharedUserName != APIService.UserProfile.PublicProfileInfo.UserName) &&
                                (ThisPost.User.UserName != APIService.UserProfile.PublicProfileInfo.UserName) &&
                                (!ThisPost.SharedByUser))
                    {
                        Post sharePost = new Post();
                        // The new post's User is the current user, the sharer. The original author
                        // moves into SharedUserName and SharedProfileImage below.
                        sharePost.User = new PublicProfile();

                        fromSharedUserName = ThisPost.User.UserName;
                        fromSharedProfilePic = ThisPost.User.PictureLink;


                        sharePost.User.UserName = _apiService.UserProfile.PublicProfileInfo.UserName;
                        sharePost.User.PictureLink = _apiService.UserProfile.PublicProfileInfo.PictureLink;


                        sharePost.Song = ThisPost.Song;
                        sharePost.Status = ThisPost.Status;
                        sharePost.StatusIsEdited = ThisPost.StatusIsEdited;
                        sharePost.DateCreated = ThisPost.DateCreated;
                        sharePost.GroupPost = ThisPost.GroupPost;
                        sharePost.Comments = new List<IComment>();
                        // Each comment is copied into a new Comment, and a null list gives an
                        // empty one. The foreach casts every element to Comment, so each IComment
                        // here must actually be a Comment.
                        foreach (Comment c in ThisPost.Comments ?? new List<IComment>())
                        {
                            sharePost.Comments.Add(new Comment()
                            {
                                User = c.User,
                                ProfileId = c.ProfileId,
                                Content = c.Content,
                                ProfileImage = c.ProfileImage
                            });
                        }
                        sharePost.SharedUserName = fromSharedUserName;
                        sharePost.SharedProfileImage = fromSharedProfilePic;
                        // Pointing OriginalPostId at this post's Id is what makes the new post
                        // count as a share elsewhere in this class, for likes, comments, menus and
                        // the full-post page.
                        sharePost.OriginalPostId = ThisPost.Id;

                        bool result = await _apiService.SharePostAsync(sharePost, null);

                        if (result)
                        {
                            await PageDialogService.DisplayAlertAsync("Shared Post", "You have shared this post", "Ok");

                            // The shared state and the share count are updated only when
                            // SharePostAsync succeeds.
                            ThisPost.SharedByUser = true;
                            ThisPost.NumberOfShares += 1;
                        }
                    }
                }
                _doShareActive = false;
            }
        }



        public DelegateCommand DisplayMenuCommand { get; set; }
        private bool _displayMenuActive = false;
        /// <summary>
        /// Shows an option sheet that depends on who the user is relative to the post, then runs
        /// the chosen command if its CanExecute allows. Cancel or a dismissed sheet matches no
        /// option and does nothing.
        /// </summary>
        private async void DisplayMenu()
        {
            if (!_displayMenuActive)
            {
                _displayMenuActive = true;

                if (PageDialogService != null)
                {
                    string choice;
                    // The current user authored this post. That covers both their original posts
                    // and their own shares, since DoShare sets a share's User to the sharer.
                    if (ThisPost.User.UserName == _apiService.UserProfile.PublicProfileInfo.UserName)
                    {
                        // The user's own original post gets Edit and Delete. Their own share gets
                        // only View Original Post.
                        if (string.IsNullOrEmpty(ThisPost.OriginalPostId))
                        {
                            choice = await PageDialogService.DisplayActionSheetAsync("Select Post Option",
                                                                                     "Cancel",
                                                                                     null,
                                                                                     "Play Song Now",
                                                                                     "Add Song to Playlist",
                                                                                     "Edit Post",
                                                                                     "Delete Post");
                        }
                        else
                        {
                            choice = await PageDialogService.DisplayActionSheetAsync("Select Post Option",
                                                                                     "Cancel",
                                                                                     null,
                                                                                     "Play Song Now",
                                                                                     "Add Song to Playlist",
                                                                                     "View Original Post");
                        }
                    }
                    else if (ThisPost.SharedUserName == _apiService.UserProfile.PublicProfileInfo.UserName)
                    {
                        // SharedUserName holds the author of the shared post, as DoShare sets it.
                        // So this sheet is for someone else's share of the current user's post,
                        // and it offers to delete that share.
                        choice = await PageDialogService.DisplayActionSheetAsync("Select Post Option",
                                                                                 "Cancel",
                                                                                 null,
                                                                                 "Play Song Now",
                                                                                 "Add Song to Playlist",
                                                                                 "View Original Post",
                                                                                 "Delete Shared Post");
                    }
                    else if (string.IsNullOrEmpty(ThisPost.OriginalPostId))
                    {
                        // Another user's original post offers only the song actions.
                        choice = await PageDialogService.DisplayActionSheetAsync("Select Post Option",
                                                                                 "Cancel",
                                                                                 null,
                                                                                 "Play Song Now",
                                                                                 "Add Song to Playlist");
                    }
                    else
                    {
                        // Another user's share of someone else's post offers the song actions plus
                        // a link to the original.
                        choice = await PageDialogService.DisplayActionSheetAsync("Select Post Option",
                                                                                 "Cancel",
                                                                                 null,
                                                                                 "Play Song Now",
                                                                                 "Add Song to Playlist",
                                                                                 "View Original Post");
                    }
                    // Each choice is matched by its displayed text, so renaming an option in a
                    // sheet above means changing the match here too.
                    if (choice == "Play Song Now")
                    {
                        if (PlayCommand.CanExecute())
                            PlayCommand.Execute();
                    }
                    else if (choice == "Add Song to Playlist")
                    {
                        if (AddToPlaylistCommand.CanExecute())
                            AddToPlaylistCommand.Execute();
                    }
                    else if (choice == "Edit Post")
                    {
                        if (EditPostCommand.CanExecute())
                            EditPostCommand.Execute();
                    }
                    else if (choice == "Delete Post" || choice == "Delete Shared Post")
                    {
                        // Both delete options run the same command, which deletes the post with
                        // this view model's Id, whether that is an original or a share.
                        if (DeletePostCommand.CanExecute())
                            DeletePostCommand.Execute();
                    }
                    else if (choice == "View Original Post")
                    {
                        if (ShowFullPostCommand.CanExecute())
                            ShowFullPostCommand.Execute();
                    }
                }
                _displayMenuActive = false;
            }
        }

        /// <summary>
        /// Enables the menu only for posts whose song has a non-empty PlayLink, so posts without a
        /// playable song show no menu.
        /// </summary>
        private bool CanDisplayMenu()
        {
            bool result = false;

            if ((ThisPost != null) && (ThisPost.Song != null))
            {
                if (!string.IsNullOrEmpty(ThisPost.Song.PlayLink) || !string.IsNullOrWhiteSpace(ThisPost.Song.PlayLink))
                {
                    result = true;
                }
            }

            return result;
        }



        public DelegateCommand PlayCommand { get; set; }
        private bool _playActive = false;
        /// <summary>
        /// Stops the shared preview player if it is playing, then hands the song's PlayLink to the
        /// platform's IOpenApp service to open an external app.
        /// </summary>
        private void Play()
        {
            if (!_playActive)
            {
                _playActive = true;

                IAudioPlayer player = DependencyService.Get<IAudioPlayer>();
                if (player.IsPlaying)
                {
                    player.Stop();
                }

                var OpenApp = DependencyService.Get<IOpenApp>();

                OpenApp.OpenExternalApp(ThisPost.Song.PlayLink);
                _playActive = false;
            }
        }

        private bool CanPlay()
        {
            bool result = false;

            if ((ThisPost != null) && (ThisPost.Song != null))
            {
                if (!string.IsNullOrEmpty(ThisPost.Song.PlayLink) || !string.IsNullOrWhiteSpace(ThisPost.Song.PlayLink))
                {
                    result = true;
                }
            }

            return result;
        }



        public DelegateCommand ShowFullPostCommand { get; set; }
        private bool _showFullPostActive = false;
        /// <summary>
        /// For an original post, passes this view model to FullPostPage in read-only mode. For a
        /// share, passes only the original post's Id under "postById", so the page works from that
        /// Id instead.
        /// </summary>
        private async void ShowFullPost()
        {
            if (!_showFullPostActive)
            {
                _showFullPostActive = true;
                if (NavigationService != null)
                {
                    var navparams = new NavigationParameters();

                    if (string.IsNullOrEmpty(ThisPost.OriginalPostId))
                    {
                        navparams.Add("post", this);
                        // EditPost passes the same "post" key with "forEdit" set to true, so
                        // FullPostPage tells the two uses apart by this flag.
                        navparams.Add("forEdit", false);
                    }
                    else
                    {
                        navparams.Add("postById", ThisPost.OriginalPostId);
                    }
                    await NavigationService.NavigateAsync(nameof(FullPostPage), navparams);
                }
                _showFullPostActive = false;
            }
        }
        private bool CanShowFullPost()
        {
            bool result = false;

            if (ThisPost != null)
            {
                result = true;
            }

            return result;
        }



        public DelegateCommand ShowProfileCommand { get; set; }
        private bool _showProfileActive = false;
        /// <summary>
        /// Opens the post author's profile, but not when the author is the current user.
        /// </summary>
        private async void ShowProfile()
        {
            if (!_showProfileActive)
            {
                _showProfileActive = true;
                if ((NavigationService != null) && (ThisPost.User.UserName != APIService.UserProfile.PublicProfileInfo.UserName))
                {
                    // The name is stored on the API service before navigating, so the profile to
                    // show is taken from this shared service rather than passed as a navigation
                    // parameter.
                    APIService.OtherUserName = ThisPost.User.UserName;
                    // When OtherUsersProfilePage is already on the navigation path, the profile is
                    // reloaded through the API instead of pushing a second copy of the page.
                    if (!NavigationService.GetNavigationUriPath().Contains(nameof(OtherUsersProfilePage)))
                    {
                        await NavigationService.NavigateAsync(nameof(OtherUsersProfilePage));
                    }
                    else
                    {
                        await APIService.GetOtherUserProfileAsync(APIService.OtherUserName);
                    }
                }
                _showProfileActive = false;
            }
        }
        private bool CanShowProfile()
        {
            bool result = false;

            if (ThisPost != null)
            {
                result = true;
            }

            return result;
        }



        public DelegateCommand ShowSharedProfileCommand { get; set; }
        private bool _showSharedProfileActive = false;
        /// <summary>
        /// Works like ShowProfile but opens the profile named in SharedUserName, which for a share
        /// is the author of the shared post.
        /// </summary>
        private async void ShowSharedProfile()
        {
            if (!_showSharedProfileActive)
            {
                _showSharedProfileActive = true;
                if ((NavigationService != null) && (ThisPost.SharedUserName != APIService.UserProfile.PublicProfileInfo.UserName))
                {
                    APIService.OtherUserName = ThisPost.SharedUserName;
                    if (!NavigationService.GetNavigationUriPath().Contains(nameof(OtherUsersProfilePage)))
                    {
                        await NavigationService.NavigateAsync(nameof(OtherUsersProfilePage));
                    }
                    else
                    {
                        await APIService.GetOtherUserProfileAsync(APIService.OtherUserName);
                    }
                }
                _showSharedProfileActive = false;
            }
        }
        /// <summary>
        /// Enabled only for shares, the posts with a non-empty OriginalPostId, since only they
        /// carry a shared user name.
        /// </summary>
        private bool CanShowSharedProfile()
        {
            bool result = false;

            if ((ThisPost != null) && !string.IsNullOrEmpty(ThisPost.OriginalPostId))
            {
                result = true;
            }

            return result;
        }



        public DelegateCommand AddToPlaylistCommand { get; set; }
        private bool _addToPlaylistActive = false;
        /// <summary>
        /// Passes the post's song to SelectPlayListPage under the "song" key.
        /// </summary>
        private async void AddToPlaylist()
        {
            if (!_addToPlaylistActive)
            {
                _addToPlaylistActive = true;
                if (NavigationService != null)
                {
                    var navparams = new NavigationParameters();
                    navparams.Add("song", ThisPost.Song);
                    await NavigationService.NavigateAsync(nameof(SelectPlayListPage), navparams);
                }
                _addToPlaylistActive = false;
            }
        }

        private bool CanAddToPlaylist()
        {
            bool result = false;

            if (ThisPost.Song != null)
            {
                result = true;
            }

            return result;
        }



        public DelegateCommand EditPostCommand { get; set; }
        private bool _editPostActive = false;
        /// <summary>
        /// Opens FullPostPage in edit mode with this view model, so edits are made to the same
        /// ThisPost the feed item shows.
        /// </summary>
        private async void EditPost()
        {
            if (!_editPostActive)
            {
                _editPostActive = true;
                if (NavigationService != null)
                {
                    var navparams = new NavigationParameters();

                    navparams.Add("post", this);
                    navparams.Add("forEdit", true);

                    await NavigationService.NavigateAsync(nameof(FullPostPage), navparams);
                }
                _editPostActive = false;
            }
        }

        /// <summary>
        /// Only the post's author may edit. The menu also offers editing only on the author's
        /// original posts, not on their shares.
        /// </summary>
        private bool CanEditPost()
        {
            bool result = false;

            if (ThisPost.User.UserName == _apiService.UserProfile.PublicProfileInfo.UserName)
            {
                result = true;
            }

            return result;
        }



        public DelegateCommand DeletePostCommand { get; set; }
        private bool _deletePostActive = false;
        /// <summary>
        /// Deletes by ThisPost.Id. It does not read the result, and no state in this view model
        /// changes.
        /// </summary>
        private async void DeletePost()
        {
            if (!_deletePostActive)
            {
                _deletePostActive = true;
                await _apiService.DeletePostAsync(ThisPost.Id);
                _deletePostActive = false;
            }
        }

        /// <summary>
        /// Allowed for the post's author and for the user named in SharedUserName. On a share, that
        /// name is the author of the shared post.
        /// </summary>
        private bool CanDeletePost()
        {
            bool result = false;

            if (ThisPost.User.UserName == _apiService.UserProfile.PublicProfileInfo.UserName ||
                ThisPost.SharedUserName == _apiService.UserProfile.PublicProfileInfo.UserName)
                result = true;

            return result;
        }

        #endregion Commands
    }
}
