// Stands in for the Alrovia C-server's framing: a body is a run of frames, each [int length][action id, UTF-8]
// [int length][protobuf bytes], ints 4 bytes, most significant first, as the app's ProtoBufUtility writes them.
using System;
using System.Collections.Generic;
using System.Text;

namespace AlroviaServer
{
    internal static class Frames
    {
        public static List<KeyValuePair<string, byte[]>> Read(byte[] body)
        {
            List<KeyValuePair<string, byte[]>> frames = new List<KeyValuePair<string, byte[]>>();
            int offset = 0;
            while (body.Length - offset >= 8)
            {
                int length = ReadInt(body, offset);
                if (length < 0 || length > body.Length - offset - 8)
                {
                    throw new FormatException("bad action id length at byte " + offset);
                }
                string action = Encoding.UTF8.GetString(body, offset + 4, length);
                offset += 4 + length;
                int size = ReadInt(body, offset);
                if (size < 0 || size > body.Length - offset - 4)
                {
                    throw new FormatException("bad content length for " + action);
                }
                byte[] content = new byte[size];
                Buffer.BlockCopy(body, offset + 4, content, 0, size);
                offset += 4 + size;
                frames.Add(new KeyValuePair<string, byte[]>(action, content));
            }
            if (offset != body.Length)
            {
                throw new FormatException("trailing bytes after the last frame");
            }
            return frames;
        }

        public static byte[] Write(string action, byte[] content)
        {
            byte[] id = Encoding.UTF8.GetBytes(action);
            byte[] frame = new byte[8 + id.Length + content.Length];
            WriteInt(frame, 0, id.Length);
            Buffer.BlockCopy(id, 0, frame, 4, id.Length);
            WriteInt(frame, 4 + id.Length, content.Length);
            Buffer.BlockCopy(content, 0, frame, 8 + id.Length, content.Length);
            return frame;
        }

        public static int ReadInt(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        public static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
