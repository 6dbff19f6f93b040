// Stand-in for WriteableBitmapEx's WriteableBitmapExtensions (the bitmap helpers the map pins use):
// plain pixel work on the bitmap's pixel array.
using System;

namespace System.Windows.Media.Imaging
{
    public static class WriteableBitmapExtensions
    {
        public enum FlipMode { Vertical = 0, Horizontal = 1 }
        public enum Interpolation { NearestNeighbor = 0, Bilinear = 1 }

        /// <summary>A copy turned by 90, 180 or 270 degrees clockwise.</summary>
        public static WriteableBitmap Rotate(this WriteableBitmap bmp, int angle)
        {
            int w = bmp.PixelWidth, h = bmp.PixelHeight, turns = ((angle / 90) % 4 + 4) % 4;
            var result = turns % 2 == 0 ? new WriteableBitmap(w, h) : new WriteableBitmap(h, w);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int nx = x, ny = y;
                    if (turns == 1) { nx = h - 1 - y; ny = x; }
                    else if (turns == 2) { nx = w - 1 - x; ny = h - 1 - y; }
                    else if (turns == 3) { nx = y; ny = w - 1 - x; }
                    result.Pixels[ny * result.PixelWidth + nx] = bmp.Pixels[y * w + x];
                }
            }
            return result;
        }

        public static WriteableBitmap Flip(this WriteableBitmap bmp, FlipMode flipMode)
        {
            int w = bmp.PixelWidth, h = bmp.PixelHeight;
            var result = new WriteableBitmap(w, h);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int sx = flipMode == FlipMode.Horizontal ? w - 1 - x : x;
                    int sy = flipMode == FlipMode.Vertical ? h - 1 - y : y;
                    result.Pixels[y * w + x] = bmp.Pixels[sy * w + sx];
                }
            }
            return result;
        }

        /// <summary>A copy of the given size (nearest pixel: this stand-in does not blend).</summary>
        public static WriteableBitmap Resize(this WriteableBitmap bmp, int width, int height, Interpolation interpolation)
        {
            // The interpolation argument is never read, so Bilinear gives the same pixels as
            // NearestNeighbor in this stub, unlike WriteableBitmapEx, which blends neighbouring
            // pixels for Bilinear.
            var result = new WriteableBitmap(width, height);
            if (bmp.PixelWidth == 0 || bmp.PixelHeight == 0) return result;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    result.Pixels[y * width + x] = bmp.Pixels[(y * bmp.PixelHeight / height) * bmp.PixelWidth + x * bmp.PixelWidth / width];
                }
            }
            return result;
        }

        /// <summary>The pixels as bytes, four a pixel (BGRA, as the phone keeps them).</summary>
        public static byte[] ToByteArray(this WriteableBitmap bmp)
        {
            var bytes = new byte[bmp.Pixels.Length * 4];
            Buffer.BlockCopy(bmp.Pixels, 0, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
