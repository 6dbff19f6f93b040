/*
 * Builds bitmap pins for points of interest and caches them as raw bytes. Each pin is a focused or
 * unfocused background image loaded from the app package, with an indicator string drawn on it.
 * GetPin is the entry point: it builds a cache key, and on a cache miss CreatePin renders the text
 * with a TextBlock. CreatePin then round-trips the image through PNG encoding and scales it to the
 * device's ScaleFactor. The background images are loaded once, in the constructor, and all later
 * renders reuse them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using ToolStackPNGWriterLib;
using System.IO;
using System.Windows.Media;
using System.Windows.Resources;


namespace Alrovia.UI
{
    public class POIPins
    {
        /// <summary>
        /// Logical pin size before scaling; CreatePin sizes the text box to it, and ActualWidth and
        /// ActualHeight scale it.
        /// </summary>
        public const int POI_PIN_HEIGHT = 52;
        public const int POI_PIN_WIDTH = 46;
        private const string CDN_RESOURCE_PATH = "/IsolatedStore/Caches/tnresource/";
        private const string CLIENT_RESOURCE_PATH = "Assets/cdnResource/";
        private BitmapImage _focusedbackgroundImage;
        private BitmapImage _unfocusedbackgroundImage;

        public static POIPins Default { get; set; }

        public int ActualWidth
        {
            get
            {
                // Treats ScaleFactor as a percentage and rounds to the nearest pixel by adding 0.5
                // before flooring; at 150 the width is 46*150/100 = 69, so 69.5 floors to 69, and
                // at 160 it is 73.6 + 0.5, which floors to 74.
                return (int)Math.Floor((double)(POI_PIN_WIDTH * System.Windows.Application.Current.Host.Content.ScaleFactor / 100f + 0.5f));
            }
        }

        public int ActualHeight
        {
            get
            {
                // Same rounding as ActualWidth; at 150 the height is 52*150/100 = 78, so 78.5
                // floors to 78.
                return (int)Math.Floor((double)(POI_PIN_HEIGHT * System.Windows.Application.Current.Host.Content.ScaleFactor / 100f + 0.5f));
            }
        }

        /// <summary>
        /// Pin bytes keyed by CreateKey; nothing removes entries, so each indicator and focus pair
        /// is rendered at most once per instance.
        /// </summary>
        private Dictionary<string, byte[]> _caches = new Dictionary<string, byte[]>();
        public POIPins()
        {
            // Loading the backgrounds here is what lets CreatePin use the two fields without
            // checking them.
            this.LoadBackgroundImages();
        }

        public byte[] GetPin(string indicator, bool isFocused)
        {
            string key = CreateKey(indicator,isFocused);
            // CreatePin runs inside the lock, so concurrent callers asking for the same key wait
            // for one render and then share its bytes.
            lock (_caches)
            {
                if (!_caches.ContainsKey(key))
                {
                    _caches.Add(key, CreatePin(indicator,isFocused));
                }
                return _caches[key];
            }
        }

        private string CreateKey(string indicator, bool isFocused)
        {
            string key = indicator;
            if (isFocused)
            {
                // Focus is folded into the key by a suffix, e.g. "3" unfocused becomes "3" and
                // focused becomes "3f".
                key += "f";
            }
            return key;
        }

        public BitmapImage GetImage(string fileName)
        {
            BitmapImage bitmapImage = new BitmapImage();
            // The relative path resolves to a resource packaged with the app, under
            // Assets/cdnResource.
            string resPath = CLIENT_RESOURCE_PATH + fileName;
            Uri uri = new Uri(resPath, UriKind.Relative);
            StreamResourceInfo sri = System.Windows.Application.GetResourceStream(uri);
            (bitmapImage as BitmapSource).SetSource(sri.Stream);
            bitmapImage.CreateOptions = BitmapCreateOptions.None;
            return bitmapImage;
        }

        private void LoadBackgroundImages()
        {
            // Both backgrounds are needed, because CreatePin picks one by focus state on every
            // call.
            _focusedbackgroundImage = this.GetImage("poi_pin_focused.png");
            _unfocusedbackgroundImage = this.GetImage("poi_pin_unfocused.png");
        }

        /// <summary>
        /// Renders the index text onto the pin background and returns the resized pin as bytes.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="isfocused"></param>
        /// <returns></returns>
        private byte[] CreatePin(string index,bool isfocused= false)
        {
            // The text box has the unscaled pin size, so the text is laid out in logical pixels;
            // scaling happens only at the end.
            TextBlock indexView = new TextBlock
            {
                VerticalAlignment= VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Height = POI_PIN_HEIGHT,
                Width = POI_PIN_WIDTH,
                Text = index,
                FontSize = 25,
                TextAlignment= TextAlignment.Left
            };
            if (isfocused)
            {
                // Both foregrounds come from application resources looked up by key, so the keys
                // must exist in the app's resources.
                indexView.Foreground = (System.Windows.Application.Current.Resources["locPinIndexColorBrush"] as Brush);
            }
            else
            {
                indexView.Foreground = (System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as Brush);
            }
            BitmapImage targetImage;
            if (isfocused)
            {
                targetImage = _focusedbackgroundImage;
            }
            else
            {
                targetImage = _unfocusedbackgroundImage;
            }

            // Copies the shared background into a new bitmap, so drawing the text leaves the
            // cached background untouched.
            WriteableBitmap result = new WriteableBitmap(targetImage);
            // Draws the text 3 pixels down from the top-left of the background.
            result.Render(indexView, new TranslateTransform()
            {
                Y = 3,
                X = 0
            });
            result.Invalidate();
            PNGWriter.DetectWBByteOrder();
            MemoryStream ms = new MemoryStream();
            // Encodes the composed image as PNG into memory and decodes it back into a fresh
            // bitmap; the later transforms work on that decoded copy.
            PNGWriter.WritePNG(result, ms);
            WriteableBitmap bitmap = new WriteableBitmap(POI_PIN_WIDTH, POI_PIN_HEIGHT);
            bitmap.SetSource(ms);
            int actualPinwidth = this.ActualWidth;
            int actualPinheight = this.ActualHeight;
            // Rotating 180 degrees and then flipping vertically together mirror the image left to
            // right; it is then resized bilinearly to the scaled size from ActualWidth and
            // ActualHeight.
            bitmap = bitmap.Rotate(180).Flip(WriteableBitmapExtensions.FlipMode.Vertical).Resize(actualPinwidth, actualPinheight, WriteableBitmapExtensions.Interpolation.Bilinear);
            return bitmap.ToByteArray();
        }
    }
}
