/*
 * Reads the pixel width and height of an image packaged with the application, opened by relative
 * URI through one XmlXapResolver shared by all calls. The result is a two-element array holding
 * width then height. It stays at zeros when the leading signature does not match or when any step
 * throws, including a missing resource or a resolver result that is not a Stream.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.Xml;

namespace Alrovia.Service.Map
{
    internal static class PNGHelper
    {
        private static XmlXapResolver _xapResolver = new XmlXapResolver();

        public static int[] GetPNGWidthAndHeight(string pngFileName)
        {
            var pngInfo = new int[] { 0, 0 };

            try
            {
                var pngStream = _xapResolver.GetEntity(new Uri(pngFileName, UriKind.Relative), null, null) as Stream;

                var b = new byte[8];
                pngStream.Read(b, 0, 8);
                if (b[0] == 137 && b[1] == 80 && b[2] == 78 && b[3] == 71 && b[4] == 13 && b[5] == 10 && b[6] == 26 && b[7] == 10)
                {
                    // After the eight signature bytes, skip the first chunk's 4-byte length and
                    // 4-byte type so the stream sits at that chunk's width and height fields.
                    pngStream.Seek(8, SeekOrigin.Current);
                    var len = new byte[2 * 4];
                    pngStream.Read(len, 0, len.Length);
                    // Each 4-byte field is big-endian, so it is reversed in place for BitConverter
                    // on a little-endian platform. For example, bytes 00 00 01 00 become 00 01 00
                    // 00 and read as 256.
                    Array.Reverse(len, 0, 4); Array.Reverse(len, 4, 4);
                    pngInfo[0] = BitConverter.ToInt32(len, 0); pngInfo[1] = BitConverter.ToInt32(len, 4);
                }

                pngStream.Close();
            }
            catch
            {
                //do nothing
            }

            return pngInfo;
        }
    }
}
