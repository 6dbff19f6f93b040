using System;
using System.Text;

namespace Alrovia.Foundation.IO
{
    /// <summary>
    /// Text conversions for strings coming from the native engine and going into URIs
    /// </summary>
    public static class EncoderHelper
    {
        private static readonly Encoding _strictUtf8 = new UTF8Encoding(false, true);

        /// <summary>
        /// The engine hands UTF-8 text one byte a char: decode it. A string that is not such
        /// a byte string (a char above 0xFF, or bytes that are not UTF-8) is already Unicode.
        /// </summary>
        public static string ConvertUTF8ToUnicode(string utf8)
        {
            if (string.IsNullOrEmpty(utf8))
            {
                return utf8;
            }

            byte[] bytes = new byte[utf8.Length];
            for (int i = 0; i < utf8.Length; i++)
            {
                if (utf8[i] > 0xFF)
                {
                    return utf8;
                }
                bytes[i] = (byte)utf8[i];
            }

            try
            {
                return _strictUtf8.GetString(bytes, 0, bytes.Length);
            }
            catch (DecoderFallbackException)
            {
                return utf8;
            }
        }

        public static string UrlEncode(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return Uri.EscapeDataString(value);
        }
    }
}
