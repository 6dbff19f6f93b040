// Stand-in for ToolStack's PNGWriter (ToolStackPNGWriterLib), which the map pins use to save a
// WriteableBitmap as PNG: writes the bitmap's pixels as a plain 32-bit RGBA PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Media.Imaging;

namespace ToolStackPNGWriterLib
{
    public static class PNGWriter
    {
        private static uint[] _crcTable;

        /// <summary>The pixel ints hold ARGB (alpha in the high byte) here: nothing to detect.</summary>
        public static void DetectWBByteOrder()
        {
        }

        public static void WritePNG(WriteableBitmap bitmap, Stream stream)
        {
            int w = bitmap.PixelWidth, h = bitmap.PixelHeight;
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, w);
            WriteInt(header, h);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            WriteChunk(stream, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                for (int y = 0; y < h; y++)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < w; x++)
                    {
                        int p = bitmap.Pixels[y * w + x];
                        z.Write(new byte[] { (byte)(p >> 16), (byte)(p >> 8), (byte)p, (byte)(p >> 24) }, 0, 4);
                    }
                }
            }
            WriteChunk(stream, "IDAT", data.ToArray());
            WriteChunk(stream, "IEND", new byte[0]);
            stream.Position = 0;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var body = new MemoryStream();
            body.Write(Encoding.ASCII.GetBytes(type), 0, 4);
            body.Write(data, 0, data.Length);
            byte[] bytes = body.ToArray();
            var length = new MemoryStream();
            WriteInt(length, data.Length);
            stream.Write(length.ToArray(), 0, 4);
            stream.Write(bytes, 0, bytes.Length);
            var crc = new MemoryStream();
            WriteInt(crc, (int)Crc(bytes));
            stream.Write(crc.ToArray(), 0, 4);
        }

        private static void WriteInt(Stream stream, int value)
        {
            stream.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        private static uint Crc(byte[] bytes)
        {
            if (_crcTable == null)
            {
                _crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    _crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }
    }
}
