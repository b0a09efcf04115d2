// Stand-in for FFImageLoading's CachedImage: a Xamarin.Forms Image with the caching and
// placeholder settings the pages set. Nothing is downloaded or cached here.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public TimeSpan? CacheDuration { get; set; }

        public bool? BitmapOptimizations { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public int RetryCount { get; set; }

        public int RetryDelay { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }

        public ImageSource ErrorPlaceholder { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}

namespace FFImageLoading.Work
{
    /// <summary>
    /// A change drawn on a loaded image; the stand-in draws none.
    /// </summary>
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        /// <summary>
        /// No image is cached by the stand-in, so there is nothing to clear.
        /// </summary>
        public Task InvalidateCacheAsync(CacheType cacheType) => Task.CompletedTask;
    }
}
