/*
 * Plays or stops audio on the shared AudioPlayer when the navigation SDK sends play and stop
 * events.
 */
using System;
using Tn.NavSdk.Services.CX;
using Tn.NavSdk.Events.CX;
using Alrovia.Foundation.Media;

namespace Alrovia.Service
{
    class AudioPlayerProxy : AudioPlayerListener
    {

        public void onPlayAudio(PlayAudio cxEvent)
        {
            AudioTrack track = new AudioTrack();
            // A file name wins over a byte stream when the event carries both.
            if (cxEvent.hasFileName())
            {
                String filename = cxEvent.getFileName();
                track.Uri = new Uri(filename);
            }
            else if (cxEvent.hasByteStream())
            {
                byte[] data = cxEvent.getByteStream();
                track.Data = data;
            }

            // An event with neither a file name nor data plays nothing.
            if (track.Uri != null || track.Data != null)
            {
                AudioPlayer.Current.Play(track, AudioPlayOption.File);
            }
        }

        public void onStopPlaying(StopPlaying cxEvent)
        {
            AudioPlayer.Current.Stop();
        }
    }
}
