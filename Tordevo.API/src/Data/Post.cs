/*
 * A post of a song, with counts and flags that raise PropertyChanged so that a bound list updates
 * when likes, shares or comments change after the post is shown. Each setter stores its value and
 * then raises the event with the property's name. The formatted like count and the comment count
 * are computed on each read, from NumberOfLikes and from the Comments list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Tordevo.Data
{
    /// <summary>
    /// A post of a song with its status text. A post with an OriginalPostId is a share.
    /// </summary>
    public interface IPost
    {
        string Id { get; set; }
        string Status { get; set; }
        IPublicProfile User { get; set; }
        ISong Song { get; set; }
        string SharedUserName { get; set; }
        string SharedProfileImage { get; set; }
        string OriginalPostId { get; set; }
    }

    /// <summary>
    /// Raises PropertyChanged for the likes, shares and comments, which change after the post is
    /// shown.
    /// </summary>
    public class Post : IPost, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties that raise PropertyChanged; the other properties are
        /// plain auto-properties and raise nothing.
        /// </summary>
        private int _numberOfLikes;
        private int _numberOfShares;
        private List<IComment> _comments;
        private bool _likedByUser;
        private bool _sharedByUser;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }
        public string Status { get; set; }
        public IPublicProfile User { get; set; }
        public ISong Song { get; set; }
        public string SharedUserName { get; set; }
        public string SharedProfileImage { get; set; }
        public string OriginalPostId { get; set; }
        public string DateCreated { get; set; }
        public DateTime TimeCreated { get; set; }
        public bool GroupPost { get; set; }
        public bool StatusIsEdited { get; set; }

        public int NumberOfLikes
        {
            get => _numberOfLikes;
            set
            {
                // The event is raised on every set, even when the value is unchanged.
                _numberOfLikes = value;
                NotifyPropertyChanged("NumberOfLikes");
            }
        }

        /// <summary>
        /// The like count shortened as the profile counts are, e.g. 1500 is "1.5K".
        /// </summary>
        public string NumberOfLikesFormatted
        {
            get
            {
                // 2,345,678 gives 2.345678, which F1 rounds to "2.3M"; 1500 gives "1.5K"; 999
                // gives "999". The decimal separator follows the current culture.
                if (NumberOfLikes >= 1000000)
                    return $"{NumberOfLikes / 1000000.0:F1}M";
                if (NumberOfLikes >= 1000)
                    return $"{NumberOfLikes / 1000.0:F1}K";
                return NumberOfLikes.ToString();
            }
        }

        public int NumberOfShares
        {
            get => _numberOfShares;
            set
            {
                _numberOfShares = value;
                NotifyPropertyChanged("NumberOfShares");
            }
        }

        /// <summary>
        /// Adding to or removing from the existing list raises nothing; only assigning a new list
        /// through the setter notifies. A null list counts as 0.
        /// </summary>
        public int NumberOfComments => Comments == null ? 0 : Comments.Count;

        public List<IComment> Comments
        {
            get => _comments;
            set
            {
                _comments = value;
                NotifyPropertyChanged("Comments");
                // NumberOfComments has no setter of its own, so its change is raised from here.
                NotifyPropertyChanged("NumberOfComments");
            }
        }

        public bool LikedByUser
        {
            get => _likedByUser;
            set
            {
                _likedByUser = value;
                NotifyPropertyChanged("LikedByUser");
            }
        }

        public bool SharedByUser
        {
            get => _sharedByUser;
            set
            {
                _sharedByUser = value;
                NotifyPropertyChanged("SharedByUser");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
