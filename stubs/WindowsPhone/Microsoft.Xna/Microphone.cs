// Stand-in for Microsoft.Xna.Framework.Audio.Microphone, the phone's microphone. There is no sound
// here: what the phone shell's `say TEXT` command gives (Microphone.Speak) is the recorded sound,
// the text's UTF-8 bytes followed by silence (zero bytes), handed out in buffers of BufferDuration.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Xna.Framework.Audio
{
    public enum MicrophoneState { Started, Stopped }

    public sealed class Microphone
    {
        private static readonly Microphone _default = new Microphone();

        private readonly Queue<byte[]> _buffers = new Queue<byte[]>();

        private Microphone()
        {
            BufferDuration = TimeSpan.FromMilliseconds(1000);
            State = MicrophoneState.Stopped;
        }

        public static Microphone Default { get { return _default; } }

        public event EventHandler<EventArgs> BufferReady;

        public TimeSpan BufferDuration { get; set; }
        /// <summary>16-bit mono samples per second.</summary>
        public int SampleRate { get { return 16000; } }
        public MicrophoneState State { get; private set; }

        public int GetSampleSizeInBytes(TimeSpan duration)
        {
            return (int)(duration.TotalSeconds * SampleRate) * 2;
        }

        public void Start()
        {
            State = MicrophoneState.Started;
        }

        public void Stop()
        {
            State = MicrophoneState.Stopped;
            lock (_buffers) _buffers.Clear();
        }

        /// <summary>Copies the oldest recorded buffer into the caller's; the rest of it is silence.</summary>
        public int GetData(byte[] buffer)
        {
            byte[] recorded;
            lock (_buffers)
            {
                if (_buffers.Count == 0) return 0;
                recorded = _buffers.Dequeue();
            }
            int count = Math.Min(recorded.Length, buffer.Length);
            Array.Copy(recorded, buffer, count);
            Array.Clear(buffer, count, buffer.Length - count);
            return buffer.Length;
        }

        /// <summary>
        /// For the phone shell's `say TEXT`: the text is what the started microphone records. Raises
        /// BufferReady once per buffer it fills. False when the microphone is not listening.
        /// </summary>
        public static bool Speak(string text)
        {
            Microphone microphone = _default;
            if (microphone.State != MicrophoneState.Started) return false;

            byte[] sound = Encoding.UTF8.GetBytes(text ?? string.Empty);
            int size = Math.Max(1, microphone.GetSampleSizeInBytes(microphone.BufferDuration));
            int count = 0;
            lock (microphone._buffers)
            {
                for (int offset = 0; offset == 0 || offset < sound.Length; offset += size, count++)
                {
                    var buffer = new byte[size];
                    Array.Copy(sound, offset, buffer, 0, Math.Min(size, sound.Length - offset));
                    microphone._buffers.Enqueue(buffer);
                }
            }
            for (int i = 0; i < count && microphone.State == MicrophoneState.Started; i++)
            {
                var handler = microphone.BufferReady;
                if (handler != null) handler(microphone, EventArgs.Empty);
            }
            return true;
        }
    }
}
