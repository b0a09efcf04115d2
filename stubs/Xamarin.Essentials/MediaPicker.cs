// Stand-in for Xamarin.Essentials.MediaPicker: the phone's gallery is not here, so the phone asks
// its user for the path of a picture file (the Phone's `answer PATH`; `back` cancels).
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class MediaPicker
    {
        private static TaskCompletionSource<FileResult> _pending;
        private static string _title;

        /// <summary>
        /// Answers null when the user cancels.
        /// </summary>
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            _title = options?.Title ?? "Pick a photo";
            _pending = new TaskCompletionSource<FileResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            return _pending.Task;
        }

        /// <summary>
        /// What the phone asks its user while a photo is being picked; null otherwise.
        /// </summary>
        public static string PendingRequest => _pending != null ? _title : null;

        /// <summary>
        /// The phone's user names a picture file, or null to cancel.
        /// </summary>
        public static void Answer(string path)
        {
            if (path != null && !File.Exists(path))
                throw new FileNotFoundException($"There is no picture at {path}.");
            var pending = _pending;
            _pending = null;
            pending?.SetResult(path == null ? null : new FileResult(Path.GetFullPath(path)));
        }
    }
}
