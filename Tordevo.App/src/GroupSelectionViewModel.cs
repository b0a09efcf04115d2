/*
 * Wraps one Group for a list row and exposes layout values chosen once, at construction, from the
 * platform the app runs on. The constructor fills every Runtime* property from
 * Device.RuntimePlatform and then stores the group, and nothing in this class changes them
 * afterwards. Each property goes through BindableBase.SetProperty, which stores the value and
 * raises PropertyChanged only when the new value differs from the current one, so bound views pick
 * up any later assignment.
 */
using Prism.Mvvm;
using Tordevo.Data;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Tordevo.App
{
    public class GroupSelectionViewModel : BindableBase
    {
        private double _runtimeSongFirstRowHeight;
        private double _runtimeSongLastRowHeight;
        private double _runtimeCommentRowHeight;
        private Color _runtimeButtonBorderColor;
        private double _runtimeButtonBorderWidth;
        private double _runtimeButtonOpacity;
        private string _runtimeCommentMargin;
        private Group _group;

        public GroupSelectionViewModel(Group item)
        {
            SetupForRuntimePlatform();
            ThisGroup = item;
        }

        private void SetupForRuntimePlatform()
        {
            // Matches the exact strings "iOS" and "Android"; any other platform name falls to the
            // default branch. Each branch assigns all seven values, so none keeps its type
            // default.
            switch (Device.RuntimePlatform)
            {
                case "iOS":
                    RuntimeSongFirstRowHeight = 20;
                    RuntimeSongLastRowHeight = 0;
                    RuntimeCommentRowHeight = 20;
                    RuntimeButtonBorderColor = Color.Black;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = .1;
                    // Four comma-separated numbers. When converted to a Thickness they read as
                    // left, top, right, bottom, so iOS gets a 30-unit bottom margin, Android 0 and
                    // other platforms 20.
                    RuntimeCommentMargin = "10,5,5,30";
                    break;
                case "Android":
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;
                    RuntimeButtonBorderColor = Color.Transparent;
                    RuntimeButtonBorderWidth = 0;
                    RuntimeButtonOpacity = 0;
                    RuntimeCommentMargin = "10,5,5,0";
                    break;
                // Other platforms get a visible red 1-unit button border, unlike both named
                // platforms.
                default:
                    RuntimeSongFirstRowHeight = 0;
                    RuntimeSongLastRowHeight = 19;
                    RuntimeCommentRowHeight = 0;
                    RuntimeButtonBorderColor = Color.Red;
                    RuntimeButtonBorderWidth = 1;
                    RuntimeButtonOpacity = .1;
                    RuntimeCommentMargin = "10,5,5,20";
                    break;
            }
        }

        public double RuntimeSongFirstRowHeight 
        {
            get { return _runtimeSongFirstRowHeight; }
            set { SetProperty(ref _runtimeSongFirstRowHeight, value); }
        }

        public double RuntimeSongLastRowHeight
        {
            get { return _runtimeSongLastRowHeight; }
            set { SetProperty(ref _runtimeSongLastRowHeight, value); }
        }

        public double RuntimeCommentRowHeight
        {
            get { return _runtimeCommentRowHeight; }
            set { SetProperty(ref _runtimeCommentRowHeight, value); }
        }

        public Color RuntimeButtonBorderColor
        {
            get { return _runtimeButtonBorderColor; }
            set { SetProperty(ref _runtimeButtonBorderColor, value); }
        }

        public double RuntimeButtonBorderWidth
        {
            get { return _runtimeButtonBorderWidth; }
            set { SetProperty(ref _runtimeButtonBorderWidth, value); }
        }

        public double RuntimeButtonOpacity
        {
            get { return _runtimeButtonOpacity; }
            set { SetProperty(ref _runtimeButtonOpacity, value); }
        }

        public string RuntimeCommentMargin
        {
            get { return _runtimeCommentMargin; }
            set { SetProperty(ref _runtimeCommentMargin, value); }
        }

        /// <summary>
        /// Holds the wrapped group. The setter raises a change only when the new value is not equal
        /// to the old one.
        /// </summary>
        public Group ThisGroup
        {
            get { return _group; }
            set { SetProperty(ref _group, value); }
        }
    }
}
