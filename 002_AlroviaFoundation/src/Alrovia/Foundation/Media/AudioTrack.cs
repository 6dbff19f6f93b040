using System;

namespace Alrovia.Foundation.Media
{
    /// <summary>
    /// An audio to play: a file (Uri) or its bytes (Data) in the given format
    /// </summary>
    public class AudioTrack
    {
        public Uri Uri { get; set; }
        public string Name { get; set; }
        public string Tag { get; set; }
        public byte[] Data { get; set; }
        public AudioFormat Format { get; set; }
    }
}
