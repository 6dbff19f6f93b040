namespace Alrovia.Foundation.Media
{
    /// <summary>
    /// AudioLevel: Audio quality levels.
    /// </summary>
    public enum AudioLevel
    {
        /// <summary>
        /// Values 0 to 4 rise in loudness; PhoneAudioPlayer maps them to player volumes from 0.7 to
        /// 0.99.
        /// </summary>
        VeryLow = 0,
        Low = 1,
        Medium = 2,
        Loud = 3,
        VeryLoud = 4,
    };

    /// <summary>
    /// AudioFormat: Audio format.
    /// </summary>
    public enum AudioFormat
    {
        /// <summary>
        /// The format picks the extension of a cached audio file: .mp3, .spx or .wav.
        /// </summary>
        MP3 = 0,
        Speex = 1,
        PCM = 2,
    };

    /// <summary>
    ///  AudioPlayerStatus: Status codes for audio player
    /// </summary>
    public enum AudioPlayerStatus
    {
        Standby = 0,       // Ready to play or play has been completed.
        Playing = 1,      // in-progress playing.
        PlayFinished = 2  // the last audio has been played.
    };

    /// <summary>
    ///  AudioPlayStatus: Play audio playing status codes
    /// </summary>
    public enum AudioPlayOption
    {
        /// <summary>
        /// PhoneAudioPlayer queues AddToPlaylist, File, Overlap and Asynchronous behind current
        /// audio; every other option, UvPrompt included, stops playback and replaces the playlist.
        /// </summary>
        ClearPlaylist = 0,     // Clear playing list before adding audio to playing list.
        AddToPlaylist = 1,     // Add the audio to playing list.
        File = 2,              // Audio the navigation engine asks to play.
        UvPrompt = 3,          // Speech recognition prompt.
        NowAndReset = 4,       // Play now, the playlist reset.
        Single = 5,            // A single audio, alone.
        Overlap = 6,           // Play over what is playing.
        UserPlay = 7,          // Audio the user asked for.
        FlushAndPlayActiveAudio = 8, // Flush the playlist and play this audio.
        Asynchronous = 9       // Play without waiting.
    };
}
