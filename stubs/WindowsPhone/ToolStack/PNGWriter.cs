// Stand-in for ToolStack's PNG writer library for Windows Phone: writes a WriteableBitmap's pixels
// (ARGB, one int a pixel) as a PNG file (8-bit RGBA, no filter, one zlib stream).
using System.IO;
using System.IO.Compression;
using System.Windows.Media.Imaging;

namespace ToolStackPNGWriterLib
{
    public static class PNGWriter
    {
        private static readonly uint[] CrcTable = MakeCrcTable();

        /// <summary>The pixels' byte order: here always ARGB in an int, nothing to find out.</summary>
        public static void DetectWBByteOrder()
        {
        }

        public static void WritePNG(WriteableBitmap bitmap, Stream stream)
        {
            int width = bitmap.PixelWidth, height = bitmap.PixelHeight;
            stream.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            WriteChunk(stream, "IHDR", header.ToArray());

            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < height; y++)
                {
                    zlib.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        int argb = bitmap.Pixels[y * width + x];
                        zlib.WriteByte((byte)(argb >> 16));
                        zlib.WriteByte((byte)(argb >> 8));
                        zlib.WriteByte((byte)argb);
                        zlib.WriteByte((byte)(argb >> 24));
                    }
                }
            }
            WriteChunk(stream, "IDAT", data.ToArray());
            WriteChunk(stream, "IEND", new byte[0]);
        }

        private static void WriteChunk(Stream stream, string type, byte[] content)
        {
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            WriteInt(stream, content.Length);
            stream.Write(typeBytes, 0, 4);
            stream.Write(content, 0, content.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typeBytes) crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            foreach (byte b in content) crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            WriteInt(stream, (int)(crc ^ 0xFFFFFFFF));
        }

        private static void WriteInt(Stream stream, int value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
