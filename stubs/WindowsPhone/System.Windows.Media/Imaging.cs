// Stand-in for System.Windows.Media.Imaging: bitmaps named by URI or read from a stream. The
// image is not decoded; a bitmap made in code holds its pixel array.
using System.IO;

namespace System.Windows.Media.Imaging
{
    [Flags]
    public enum BitmapCreateOptions { None = 0, DelayCreation = 2, IgnoreImageCache = 8, BackgroundCreation = 16 }

    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        /// <summary>Keeps the stream's bytes: nothing is decoded.</summary>
        public void SetSource(Stream streamSource)
        {
            var copy = new MemoryStream();
            streamSource.CopyTo(copy);
            Data = copy.ToArray();
        }

        internal byte[] Data { get; private set; }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage() { }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
        public BitmapCreateOptions CreateOptions { get; set; } = BitmapCreateOptions.DelayCreation;
        public int DecodePixelWidth { get; set; }
        public int DecodePixelHeight { get; set; }

        public event EventHandler<RoutedEventArgs> ImageOpened;
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;
        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;

        public override string ToString()
        {
            return UriSource != null ? UriSource.OriginalString : base.ToString();
        }
    }

    public sealed class DownloadProgressEventArgs : RoutedEventArgs
    {
        public int Progress { get; set; }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Pixels = new int[pixelWidth * pixelHeight];
        }

        public WriteableBitmap(BitmapSource source) : this(source.PixelWidth, source.PixelHeight) { }

        public WriteableBitmap(UIElement element, Transform transform)
            : this((int)element.RenderSize.Width, (int)element.RenderSize.Height) { }

        public int[] Pixels { get; private set; }

        /// <summary>
        /// Draws nothing, so Pixels keep their values; on the phone the element is rendered into
        /// the bitmap.
        /// </summary>
        public void Render(UIElement element, Transform transform) { }

        public void Invalidate() { }
    }
}
