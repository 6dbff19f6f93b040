/*
 * Defines what a player must do: play tracks (added to _playlist by default), stop, report its
 * status, and step through a speech session from request to stop. Current creates a
 * PhoneAudioPlayer on first use and returns that same object afterwards, and Volume starts at
 * Medium.
 */
using System;
using System.Collections.Generic;

namespace Alrovia.Foundation.Media
{
    /// <summary>
    /// Audio player abstract class
    /// </summary>
    public abstract class AudioPlayer
    {
        private static AudioPlayer _current = null;

        protected Queue<AudioTrack> _playlist = new Queue<AudioTrack>();

        /// <summary>
        /// The device's audio player
        /// </summary>
        public static AudioPlayer Current
        {
            get { return _current ?? (_current = new PhoneAudioPlayer()); }
        }

        public AudioLevel Volume { get; set; }
        /// <summary>
        /// These two are delegate properties, not events: assigning one replaces any handler set
        /// before.
        /// </summary>
        public EventHandler RequestSpeechSessionCompleted { get; set; }
        public EventHandler DsrBeepCompleted { get; set; }

        public AudioPlayer()
        {
            Volume = AudioLevel.Medium;
        }

        public abstract void Play(AudioTrack track, AudioPlayOption option = AudioPlayOption.AddToPlaylist);
        public abstract void Stop();
        public abstract void RequestSpeechSession();
        public abstract void CancelRequestSpeechSession();
        public abstract void StartSpeechSession();
        public abstract void StopSpeechSession();
        public abstract AudioPlayerStatus GetAudioStatus();
    }
}
