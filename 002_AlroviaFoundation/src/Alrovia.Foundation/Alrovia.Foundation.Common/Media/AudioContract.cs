namespace Alrovia.Foundation.Media
{
    /// <summary>
    /// AudioLevel: Audio quality levels.
    /// </summary>
    public enum AudioLevel
    {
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
        Playing = 1       // in-progress playing.
    };

    /// <summary>
    ///  AudioPlayStatus: Play audio playing status codes
    /// </summary>
    public enum AudioPlayOption
    {
        ClearPlaylist = 0,     // Clear playing list before adding audio to playing list.
        AddToPlaylist = 1      // Add the audio to playing list.
    };
}
