/*
 * Plays queued audio tracks through the phone's background audio player, pausing any music from
 * the media player while they play and resuming it afterwards. The public Play writes in-memory
 * audio to isolated storage when a track has no Uri, waits up to a second for a pending stop, and
 * then either appends the track to _playlist or makes it the only entry. The private Play arms a
 * 100 ms one-shot timer whose tick hands the head of _playlist to BackgroundAudioPlayer.
 * OnPlayStateChanged drives the rest: on Stopped it drops the finished track, queues its cached
 * file for deletion, and then either starts the next track or ends the sequence. Ending the
 * sequence raises a speech-session event or resumes the paused music. Stop and the speech-session
 * methods steer that choice through the shared flags.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

using Microsoft.Phone.BackgroundAudio;
using Microsoft.Xna.Framework.Media;

using Alrovia.Foundation.IO;

namespace Alrovia.Foundation.Media
{
    public class PhoneAudioPlayer : AudioPlayer, IDisposable
    {
        /// <summary>
        /// Folder created on demand under the user store; SaveAudioDataToIsolatedStorage spells the
        /// same folder name separately in its file paths, so the two must stay equal.
        /// </summary>
        private const string _audioCachesFolder = "audio.caches";
        /// <summary>
        /// Static, so every instance shares one lock around the media player pause/resume and
        /// _hasMediaPlayerPaused.
        /// </summary>
        private static readonly object criticalSection = new object();
        /// <summary>
        /// Signaled while no stop is pending: Stop resets it, and the Stopped branch of
        /// OnPlayStateChanged sets it. It starts signaled so the first public Play does not wait.
        /// </summary>
        private ManualResetEvent _eventAudioIsStopped;        
        /// <summary>
        /// Set only when Stop halts active playback, so the following Stopped notification does not
        /// advance to the next track; the play timer tick clears it.
        /// </summary>
        private bool _hasStoppedByRequest = false;
        /// <summary>
        /// True only while music paused by PauseBackgroundAudio is waiting, so
        /// ResumeBackgroundAudio resumes nothing that this class did not pause.
        /// </summary>
        private bool _hasMediaPlayerPaused = false;
        /// <summary>
        /// Set when a speech session is requested during playback; the Stopped notification that
        /// ends the queue then raises RequestSpeechSessionCompleted and clears it.
        /// </summary>
        private bool _requestingSpeechSession = false;
        /// <summary>
        /// While true, tracks added with the playlist options are queued but not started, and the
        /// end of the queue raises DsrBeepCompleted instead of resuming music.
        /// </summary>
        private bool _speechSessionStarted = false;
        /// <summary>
        /// Limits SaveAudioDataToIsolatedStorage to one retry after an isolated storage failure.
        /// </summary>
        private bool _isRetryingSave = false;
        /// <summary>
        /// Starts as Unknown so the first real state change is always handled; a repeated
        /// notification of the same state is ignored.
        /// </summary>
        private PlayState _previousState = PlayState.Unknown;

        private Timer _playTimer = null;
        private Timer _deleteAudioFileTimer = null;
        /// <summary>
        /// Grows by one on every save; the cache slot is this value modulo _audioFileIndexLimit.
        /// </summary>
        private int _audioFileIndex = 0;
        /// <summary>
        /// Filled as tracks with cached files finish; _deleteAudioFileTimer_Tick deletes each name
        /// listed here.
        /// </summary>
        private Queue<string> _fileToBeDeleted = new Queue<string>();
        private int _audioFileIndexLimit = 99; // 00 to 98 for total 99 files

        #region CTOR
        public PhoneAudioPlayer()
        {           
            BackgroundAudioPlayer.Instance.PlayStateChanged += OnPlayStateChanged;            
            _eventAudioIsStopped = new ManualResetEvent(true);
        }        
        #endregion

        #region Event Handler

        void OnPlayStateChanged(object sender, EventArgs e)
        {
            CheckIfPlayerValid();
            PlayState currentState = BackgroundAudioPlayer.Instance.PlayerState;
            if (_previousState == currentState)
                return;

            _previousState = currentState;

            switch (currentState)
            {
                case PlayState.Stopped:
                    try
                    {
                        // GetNextTrack only peeks, so the track that just stopped is still at the
                        // head and is removed here. Tag is non-empty only for tracks saved to
                        // isolated storage, because the public Play resets Tag.
                        if (_playlist.Count > 0)
                        {
                            AudioTrack track = _playlist.Dequeue();
                            if (track.Tag != string.Empty)
                            {
                                AddTemporaryFileToDeleteQueue(track.Tag);
                            }
                        }

                        // A stop made by Stop sets _hasStoppedByRequest, which ends the sequence
                        // even when tracks remain.
                        if (_playlist.Count > 0 && !_hasStoppedByRequest)
                        {                            
                            Play();
                        }
                        else
                        {
                            BackgroundAudioPlayer.Instance.Track = null;
                            // At the end of the queue a pending session request wins, then an
                            // active speech session, and only otherwise is the paused music
                            // resumed.
                            if (_requestingSpeechSession)
                            {
                                if (RequestSpeechSessionCompleted != null)
                                    RequestSpeechSessionCompleted(this, null);
                                
                                _requestingSpeechSession = false;
                            }
                            else if (_speechSessionStarted)
                            {
                                if (DsrBeepCompleted != null)
                                    DsrBeepCompleted(this, null);
                            }
                            else
                            {
                                ResumeBackgroundAudio();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLog.GetInstance().AddLog(ex.ToString());
                    }
                    // Set after the try block so a public Play waiting on the event is released
                    // even when handling above threw.
                    _eventAudioIsStopped.Set();
                    break;

                case PlayState.Paused:
                    // A pause from any source is undone at once by resuming playback.
                    ResumeTrack();
                    break;
            }
        }
        void ResumeTrack()
        {
            // Retries every 20 ms until Play no longer throws.
            try
            {
                BackgroundAudioPlayer.Instance.Play();
            }
            catch
            {
                Thread.Sleep(20);
                ResumeTrack();
            }
        }
        #endregion

        #region Implement Audio Player
        private void PauseBackgroundAudio()
        {
            lock (criticalSection)
            {
                // Pauses only when other music is playing; GameHasControl is false while the media
                // player holds music this app does not own.
                if (!MediaPlayer.GameHasControl && MediaPlayer.State == MediaState.Playing)
                {
                    MediaPlayer.Pause();
                    _hasMediaPlayerPaused = true;
                    return;
                }
            }
        }

        private void ResumeBackgroundAudio()
        {
            lock (criticalSection)
            {
                if (_hasMediaPlayerPaused)
                {
                    // The background player is closed before the media player resumes, so the two
                    // do not play at once.
                    BackgroundAudioPlayer.Instance.Close();                                        
                    MediaPlayer.Resume();
                    _hasMediaPlayerPaused = false;
                }
            }
        }

        private void Play()
        {
            if (_playTimer == null)
                _playTimer = new Timer(_playTimer_Tick);
            // Change rearms the one timer, so calls within 100 ms of each other give a single
            // tick. Music is paused right away, before the track starts.
            _playTimer.Change(100, Timeout.Infinite);
            PauseBackgroundAudio();
        }

        private void _playTimer_Tick(object state)
        {
            // Cleared on every attempt so that a Stop made before this tick affects only the
            // Stopped notification that follows it.
            _hasStoppedByRequest = false;
            try
            {
                Microsoft.Phone.BackgroundAudio.AudioTrack track = GetNextTrack();
                if (track != null)
                {
                    CheckIfPlayerValid();
                    // Volume is reapplied before each track, so a change to Volume takes effect on
                    // the next track.
                    SetVolume(GetVolume());

                    BackgroundAudioPlayer.Instance.Track = track;
                    BackgroundAudioPlayer.Instance.Play();
                }
            }
            catch (Exception e)
            {
                ClientLog.GetInstance().AddLog(e.ToString());
            }                
        }

        private double GetVolume()
        {
            // Any Volume value not listed keeps the Medium level of 0.85; for example, Loud gives
            // 0.95.
            double result = 0.85f;
            switch (this.Volume)
            {
                case AudioLevel.VeryLow:
                    result = 0.7f;
                    break;
                case AudioLevel.Low:
                    result = 0.75f;
                    break;
                case AudioLevel.Medium:
                    result = 0.85f;
                    break;
                case AudioLevel.Loud:
                    result = 0.95f;
                    break;
                case AudioLevel.VeryLoud:
                    result = 0.99f;
                    break;
            }

            return result;
        }

        private void SetVolume(double volume)
        {
            try
            {
                BackgroundAudioPlayer.Instance.Volume = volume;
            }
            catch (Exception e)
            {
                ClientLog.GetInstance().AddLog(e.Message);
            }        
        }    
    
        private Microsoft.Phone.BackgroundAudio.AudioTrack GetNextTrack()
        {
            if (_playlist.Count == 0)
                return null;

            // Peek leaves the track queued until its Stopped notification dequeues it. The
            // platform track gets the same Uri and name, empty artist and album, and no album art.
            AudioTrack track = _playlist.Peek();
            return new Microsoft.Phone.BackgroundAudio.AudioTrack(track.Uri, track.Name, "", "", null);
        }

        private void AddTemporaryFileToDeleteQueue(string fileName)
        {
            _fileToBeDeleted.Enqueue(fileName);
        }

        private void DeleteAudioDataFromIsolatedStorage()
        {
            if (_deleteAudioFileTimer == null)
                _deleteAudioFileTimer = new Timer(_deleteAudioFileTimer_Tick);
            // A 1 ms one-shot moves the deletions off the calling thread.
            _deleteAudioFileTimer.Change(1, Timeout.Infinite);
        }
        
        private void _deleteAudioFileTimer_Tick(object state)
        {
            try
            {
                // A new store handle is opened and disposed for each file. An exception ends the
                // loop at that file and is logged, with a message box shown only under a debugger.
                foreach (string file in _fileToBeDeleted)
                {
                    IsolatedStorageFile iSF = IsolatedStorageFile.GetUserStoreForApplication();
                    iSF.DeleteFile(file);
                    iSF.Dispose();
                }
            }
            catch (Exception e)
            {
                ClientLog.GetInstance().AddLog(e.ToString());
                if (System.Diagnostics.Debugger.IsAttached)
                    MessageBox.Show(e.ToString());
            }            
        }

        private string GetAudioFileFormatExtension(AudioFormat format)
        {
            // A format without a case gives an empty extension, so the file name has none.
            string extension = string.Empty;
            switch (format)
            {
                case AudioFormat.MP3:
                    extension = ".mp3";
                    break;
                case AudioFormat.PCM:
                    extension = ".wav";
                    break;
                case AudioFormat.Speex:
                    extension = ".spx";
                    break;
            }
            return extension;
        }

        private bool SaveAudioDataToIsolatedStorage(ref AudioTrack track)
        {
            // The slot wraps every 99 saves, for example _audioFileIndex 100 gives 100 % 99 = 1
            // and "audio.caches/cache.1.mp3" for MP3. FileMode.Create then overwrites the file the
            // slot held before.
            string fileName = "audio.caches/cache." + (_audioFileIndex++ % _audioFileIndexLimit) + GetAudioFileFormatExtension(track.Format);

            try
            {
                IsolatedStorageFile iSF = IsolatedStorageFile.GetUserStoreForApplication();
                if (!iSF.DirectoryExists(_audioCachesFolder))
                    iSF.CreateDirectory(_audioCachesFolder);

                IsolatedStorageFileStream iSFS =
                    iSF.OpenFile(fileName, FileMode.Create);
                iSFS.Write(track.Data, 0, track.Data.Length);
                iSFS.Close();
                iSFS.Dispose();

                // The caller's track now points at the relative file, and Tag records it for
                // deletion once the track finishes.
                track.Uri = new Uri(fileName, UriKind.Relative);
                track.Tag = fileName;

                iSF.Dispose();
            }
            catch (IsolatedStorageException e)
            {
                // An isolated storage failure is retried once after 20 ms; in the nested call the
                // flag is set, so a second failure logs and returns false.
                if (_isRetryingSave)
                {
                    ClientLog.GetInstance().AddLog(e.ToString());
                    return false;
                }
                Thread.Sleep(20);
                _isRetryingSave = true;
                bool saved = SaveAudioDataToIsolatedStorage(ref track);
                _isRetryingSave = false;
                return saved;
            }
            catch(Exception e)
            {
                ClientLog.GetInstance().AddLog(e.ToString());
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    ClientLog.GetInstance().AddLog(e.ToString());
                }
                return false;
            }
            return true;
        }
        #endregion

        #region Implement of Audio Player interface

        public override void Play(AudioTrack track, AudioPlayOption option = AudioPlayOption.AddToPlaylist)
        {
            if (track == null) return;
            // Tag is cleared on entry so that only files cached below are ever queued for
            // deletion.
            track.Tag = string.Empty;
            if (track.Uri == null && track.Data == null)
            {
                // a speech prompt with nothing to play is over at once: recording may start
                if (option == AudioPlayOption.UvPrompt && DsrBeepCompleted != null)
                    DsrBeepCompleted(this, null);
                return;
            }

            // A track with a Uri is played from it and its Data is ignored; Data is cached only
            // when there is no Uri, and a failed save drops the track.
            if (track.Uri == null && !SaveAudioDataToIsolatedStorage(ref track))
                return;

            //wait until previous audio has stopped
            if (!_eventAudioIsStopped.WaitOne(1000))
                _eventAudioIsStopped.Set();

            switch (option)
            {
                // These options append to the queue and start playback only when the player is not
                // already playing and no speech session is active; otherwise OnPlayStateChanged
                // reaches the track later.
                case AudioPlayOption.AddToPlaylist:
                case AudioPlayOption.File:
                case AudioPlayOption.Overlap:
                case AudioPlayOption.Asynchronous:
                    _playlist.Enqueue(track);                    
                    CheckIfPlayerValid();
                    if (BackgroundAudioPlayer.Instance.PlayerState != PlayState.Playing &&
                        !_speechSessionStarted)
                    {
                        Play();
                    }
                    break;
                // These options replace the queue: a playing track is stopped, the queue holds
                // only this track, and playback starts even during a speech session.
                case AudioPlayOption.UvPrompt:
                case AudioPlayOption.ClearPlaylist:
                default:
                    CheckIfPlayerValid();
                    if (BackgroundAudioPlayer.Instance.PlayerState == PlayState.Playing)
                        Stop();

                    _playlist.Clear();                    
                    _playlist.Enqueue(track);
                    Play();
                    break;
            }
        }

        public override void Stop()
        {
            // Reset first, so the next public Play waits for the Stopped notification that sets
            // the event again.
            _eventAudioIsStopped.Reset();

            _playlist.Clear();
            CheckIfPlayerValid();
            // The stop flag and file deletion are handled only when a track is actually playing;
            // the paused music is resumed in every case.
            if (BackgroundAudioPlayer.Instance.PlayerState == PlayState.Playing)
            {
                _hasStoppedByRequest = true;
                BackgroundAudioPlayer.Instance.Stop();
                DeleteAudioDataFromIsolatedStorage();
            }
            ResumeBackgroundAudio();
        }

        public override void RequestSpeechSession()
        {
            // When nothing is playing, music is paused and completion is reported at once.
            // Otherwise the request waits for the queue to end in OnPlayStateChanged.
            if (BackgroundAudioPlayer.Instance.PlayerState != PlayState.Playing)
            {
                PauseBackgroundAudio();
                if (RequestSpeechSessionCompleted != null)
                {
                    RequestSpeechSessionCompleted(this, null);
                }
            }
            else
            {
                _requestingSpeechSession = true;
            }
        }

        public override void CancelRequestSpeechSession()
        {
            _requestingSpeechSession = false;
        }

        public override void StartSpeechSession()
        {
            _speechSessionStarted = true;
        }

        public override void StopSpeechSession()
        {
            // The flag is cleared before Stop, so the resulting Stopped notification resumes music
            // instead of raising DsrBeepCompleted.
            _speechSessionStarted = false;
            Stop();
        }

        #region Internal members

        public override AudioPlayerStatus GetAudioStatus()
        {
            CheckIfPlayerValid();
            // Every state other than Playing, including Paused, reports Standby.
            if (BackgroundAudioPlayer.Instance.PlayerState != PlayState.Playing)
                return AudioPlayerStatus.Standby;

            return AudioPlayerStatus.Playing;
        }

        #endregion

        #endregion
        public void Dispose()
        {
            // Only the two timers are released.
            if (_playTimer != null)
                _playTimer.Dispose();

            if (_deleteAudioFileTimer != null)
                _deleteAudioFileTimer.Dispose();
        }

        // PABC timer may causes the background audio unstable, the timer should be 
        // disposed in 2.5 minutes. After disposing the timer, the audio back ground player
        // will not throw any exception, this function work around it.
        private void CheckIfPlayerValid()
        {
            try
            {
                // The read is only a probe: retrying every 20 ms until it no longer throws leaves
                // the player usable for the caller.
                PlayState state = BackgroundAudioPlayer.Instance.PlayerState;
            }
            catch
            {
                Thread.Sleep(20);
                CheckIfPlayerValid();
            }
        }
    }
}
