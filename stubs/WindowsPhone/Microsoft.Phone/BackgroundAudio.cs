// Stand-in for Microsoft.Phone.BackgroundAudio, the phone's background audio player. This machine
// has no speaker: a track "plays" by a line on standard output, then stops, as a short sound would.
using System;
using System.Threading;

namespace Microsoft.Phone.BackgroundAudio
{
    public enum PlayState { Unknown, Stopped, Paused, Playing, BufferingStarted, BufferingStopped, TrackReady, TrackEnded, Rewinding, FastForwarding, Shutdown, Error }

    public class AudioTrack
    {
        public AudioTrack() { }

        public AudioTrack(Uri source, string title, string artist, string album, Uri albumArt)
        {
            Source = source;
            Title = title;
            Artist = artist;
            Album = album;
            AlbumArt = albumArt;
        }

        public Uri Source { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public Uri AlbumArt { get; set; }
        public string Tag { get; set; }
    }

    public sealed class BackgroundAudioPlayer
    {
        private static readonly BackgroundAudioPlayer _instance = new BackgroundAudioPlayer();
        private PlayState _state = PlayState.Stopped;

        public static BackgroundAudioPlayer Instance { get { return _instance; } }

        public event EventHandler PlayStateChanged;

        public PlayState PlayerState { get { return _state; } }
        public AudioTrack Track { get; set; }
        public double Volume { get; set; }

        public void Play()
        {
            if (Track == null) return;
            Console.WriteLine("audio: playing " + (Track.Title ?? Track.Source?.ToString()));
            SetState(PlayState.Playing);
            // Here Play only writes a line and raises PlayStateChanged with Playing, then goes
            // back to Stopped soon after on a thread-pool thread, where the handler also runs. The
            // phone's player instead plays the track until it ends.
            ThreadPool.QueueUserWorkItem(_ => { if (_state == PlayState.Playing) SetState(PlayState.Stopped); });
        }

        public void Pause() { if (_state == PlayState.Playing) SetState(PlayState.Paused); }
        public void Stop() { SetState(PlayState.Stopped); }
        public void Close() { Track = null; _state = PlayState.Stopped; }

        private void SetState(PlayState state)
        {
            _state = state;
            var handler = PlayStateChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
