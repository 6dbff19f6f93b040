// Stand-in for Microsoft.Xna.Framework.Media.MediaPlayer, the phone's music player: this machine
// plays no music of its own, so nothing is playing until Play is called.
namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public static class MediaPlayer
    {
        public static bool GameHasControl { get { return true; } }
        public static MediaState State { get; private set; }

        public static void Pause() { if (State == MediaState.Playing) State = MediaState.Paused; }
        public static void Resume() { if (State == MediaState.Paused) State = MediaState.Playing; }
    }
}
