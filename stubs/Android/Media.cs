// Stand-in for Android.Media.MediaPlayer: the phone's speaker is not here, so a preview that
// starts or stops is printed as one line.
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    public class MediaPlayer
    {
        private readonly string _url;

        private MediaPlayer(string url)
        {
            _url = url;
        }

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Null when the source cannot be prepared: only http and https streams play here.
        /// </summary>
        public static MediaPlayer Create(Context context, Android.Net.Uri uri)
        {
            var scheme = uri?.Scheme;
            return scheme == "http" || scheme == "https" ? new MediaPlayer(uri.ToString()) : null;
        }

        public void Start()
        {
            IsPlaying = true;
            DeviceLog.Print($"[audio] playing {_url}");
        }

        public void Stop()
        {
            if (IsPlaying)
                DeviceLog.Print($"[audio] stopped {_url}");
            IsPlaying = false;
        }

        public void Release()
        {
            IsPlaying = false;
        }
    }
}
