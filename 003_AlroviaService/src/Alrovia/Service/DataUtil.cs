using System;
using System.IO;

namespace Alrovia.Service
{
    /// <summary>
    /// Byte helpers for the C-server's data: ints are 4 bytes, most significant first (network order).
    /// </summary>
    public static class DataUtil
    {
        /// <summary>
        /// All the bytes the stream holds, from its start (also called as the stream's own method)
        /// </summary>
        public static byte[] ExtractContentFromStream(this Stream stream)
        {
            MemoryStream content = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(content);
            return content.ToArray();
        }

        public static void writeInt(byte[] buffer, int value, int offset)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        public static int readInt(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        public static void ByteCopy(byte[] source, int sourceOffset, byte[] destination, int destinationOffset, int count)
        {
            Buffer.BlockCopy(source, sourceOffset, destination, destinationOffset, count);
        }

        /// <summary>
        /// Compares two dotted versions ("1.2.10") part by part, numbers as numbers.
        /// Less than zero when version1 is older, zero when equal, more than zero when newer.
        /// </summary>
        public static int CompareVersion(string version1, string version2)
        {
            string[] parts1 = (version1 ?? string.Empty).Split('.');
            string[] parts2 = (version2 ?? string.Empty).Split('.');
            int count = Math.Max(parts1.Length, parts2.Length);
            for (int i = 0; i < count; i++)
            {
                string part1 = i < parts1.Length ? parts1[i].Trim() : "0";
                string part2 = i < parts2.Length ? parts2[i].Trim() : "0";
                long number1, number2;
                int result;
                if (long.TryParse(part1.Length == 0 ? "0" : part1, out number1) && long.TryParse(part2.Length == 0 ? "0" : part2, out number2))
                {
                    result = number1.CompareTo(number2);
                }
                else
                {
                    result = string.CompareOrdinal(part1, part2);
                }
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }
    }
}
