// Stand-in for the crop control of the profile picture editor: it shows a picture, turns it a
// quarter turn at a time, and gives it back as JPEG. The turn is done on the picture's pixels
// with SkiaSharp.
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace ImageCropView
{
    public class ImageCropView : Image
    {
        private SKBitmap _picture;

        /// <summary>
        /// Shows the picture read from the stream (JPEG, PNG and the other formats Skia decodes).
        /// </summary>
        public async Task LoadAsync(Stream picture)
        {
            var bytes = new MemoryStream();
            await picture.CopyToAsync(bytes);
            _picture = SKBitmap.Decode(bytes.ToArray()) ?? throw new InvalidDataException("The file is not a picture.");
            Show();
        }

        /// <summary>
        /// Turns the picture a quarter turn clockwise.
        /// </summary>
        public void Rotate()
        {
            if (_picture == null)
                return;
            var turned = new SKBitmap(_picture.Height, _picture.Width);
            using (var canvas = new SKCanvas(turned))
            {
                canvas.Translate(turned.Width, 0);
                canvas.RotateDegrees(90);
                canvas.DrawBitmap(_picture, 0, 0);
            }
            _picture.Dispose();
            _picture = turned;
            Show();
        }

        /// <summary>
        /// The picture as it is shown now, as JPEG; null before a picture is loaded.
        /// </summary>
        public Task<Stream> GetImageAsJpegAsync()
        {
            if (_picture == null)
                return Task.FromResult<Stream>(null);
            var data = SKImage.FromBitmap(_picture).Encode(SKEncodedImageFormat.Jpeg, 90);
            return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
        }

        private void Show()
        {
            var png = SKImage.FromBitmap(_picture).Encode(SKEncodedImageFormat.Png, 100).ToArray();
            Source = ImageSource.FromStream(() => new MemoryStream(png));
        }
    }
}
