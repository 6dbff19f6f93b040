/*
 * Wraps the navigation SDK's digital speech recognition service: it starts, cancels and restarts
 * recording sessions and turns the service's listener callbacks into .NET events raised through
 * the UI dispatcher. Starting a session sends a begin-recording request, then asks the shared
 * AudioPlayer for a speech session; when that request completes, static track 600 is played, and
 * when the DsrBeepCompleted event follows, the SDK's audio player service is told of the state
 * change. The error, long-silence and recognizing callbacks stop the player's speech session
 * before notifying subscribers. Recognized commands become SpeechCommand subclasses carrying audio
 * byte arrays, and home, work and resume-trip commands become errors when the user has no such
 * place or trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Windows.Storage;
using Microsoft.Phone.Tasks;
using System.Windows;
using Alrovia.Service.Navigation;
using Alrovia.Foundation;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.Foundation.Media;
using Alrovia.Foundation.IO;

namespace Alrovia.Service.Speech
{
    /// <summary>
    /// Only the most recently constructed instance stays registered as the SDK listener, because
    /// each construction unregisters the previous instance held in _instance before registering
    /// itself.
    /// </summary>
    class SpeechHelper : Tn.NavSdk.Services.CX.DigitalSpeechRecognitionListener
    {
        /// <summary>
        /// Holds the instance currently registered with the recognition service proxy, so a later
        /// constructor can remove it before adding the new one.
        /// </summary>
        private static SpeechHelper _instance = null;
        /// <summary>
        /// True from RequestSpeechSession until OnRequestSpeechSessionCompleted or
        /// CancelSpeechSession clears it; CancelSpeechSession uses it to choose between cancelling
        /// the pending player request and stopping an already started player session.
        /// </summary>
        private bool _waitingForSpeechSession;

        /// <summary>
        /// Every event here is raised with Dispatcher.BeginInvoke, so handlers run later on the UI
        /// thread rather than inside the SDK callback; AudioLevelUpdate carries a level clamped to
        /// 0..99.
        /// </summary>
        public event EventHandler<int> AudioLevelUpdate;
        public event EventHandler LongSilenceUpdate;
        public event EventHandler RecognizingUpdate;
        public event EventHandler RecordingUpdate;
        public event EventHandler<SpeechError> SpeechError;
        public event EventHandler<SpeechCommand> SpeechCommand;

        /// <summary>
        /// Unregistering the old instance first keeps two helpers from both holding listener
        /// registrations at the same time.
        /// </summary>
        public SpeechHelper()
        {
            if (_instance != null)
            {
                Tn.NavSdk.Services.CX.DigitalSpeechRecognitionServiceProxy.removeListener(_instance);
            }
            _instance = this;
            Tn.NavSdk.Services.CX.DigitalSpeechRecognitionServiceProxy.addListener(_instance);
        }

        /// <summary>
        /// The SDK begin-recording request is sent before the player's speech session is requested;
        /// track 600 and the player's StartSpeechSession only happen after the player reports the
        /// request completed. Both file paths are the app's local folder path with the enum member
        /// name appended after a backslash.
        /// </summary>
        public void StartSpeechSession()
        {
            Tn.NavSdk.Events.CX.DsrBeginRecordingRequest req = new Tn.NavSdk.Events.CX.DsrBeginRecordingRequest();
            req.setRecType(Tn.NavSdk.Events.CX.RecType.FUNC_TYPE_1);
            req.setAudioFileFormat(AlroviaService.UserProfile.AudioFormat);

            string path = Windows.Storage.ApplicationData.Current.LocalFolder.Path;
            req.setAudioFilePath(path + "\\" + StorageFolders.StaticAudios.ToString());
            req.setAudioRuleFilePath(path + "\\" + StorageFolders.CurrentAudioRuleTone.ToString());

            Tn.NavSdk.Services.CX.DigitalSpeechRecognitionServiceProxy.dsrBeginRecording(req);

            RequestSpeechSession();
        }

        /// <summary>
        /// The completion handler is attached before the request is made, so a completion raised
        /// during RequestSpeechSession itself is not missed.
        /// </summary>
        private void RequestSpeechSession()
        {
            _waitingForSpeechSession = true;
            Foundation.Media.AudioPlayer.Current.RequestSpeechSessionCompleted += this.OnRequestSpeechSessionCompleted;
            Foundation.Media.AudioPlayer.Current.RequestSpeechSession();
        }

        /// <summary>
        /// Detaching here matters because RequestSpeechSession attaches the handler again on every
        /// call; leaving it attached would run this handler twice on the next session.
        /// DsrBeepCompleted is likewise attached before Play so its completion cannot slip past.
        /// </summary>
        private void OnRequestSpeechSessionCompleted(object sender, EventArgs e)
        {
            _waitingForSpeechSession = false;

            Foundation.Media.AudioPlayer.Current.RequestSpeechSessionCompleted -= this.OnRequestSpeechSessionCompleted;

            Foundation.Media.AudioPlayer.Current.DsrBeepCompleted += this.OnDsrBeepCompleted;
            Foundation.Media.AudioPlayer.Current.Play(StaticAudioID.GetStaticAudioTrack(600), Foundation.Media.AudioPlayOption.UvPrompt);
            Foundation.Media.AudioPlayer.Current.StartSpeechSession();
        }

        /// <summary>
        /// One-shot handler: it detaches itself, then sends the SDK audio player service a
        /// state-change request with AUDIO_STATE_1 and records a custom analytics event with a
        /// count of 1.
        /// </summary>
        private void OnDsrBeepCompleted(object sender, EventArgs e)
        {
            Foundation.Media.AudioPlayer.Current.DsrBeepCompleted -= this.OnDsrBeepCompleted;

            Tn.NavSdk.Events.CX.OnPlayerStateChangeRequest req = new Tn.NavSdk.Events.CX.OnPlayerStateChangeRequest();
            req.setState(Tn.NavSdk.Events.CX.AudioPlayState.AUDIO_STATE_1);
            Tn.NavSdk.Services.CX.AudioPlayerServiceProxy.onPlayerStateChange(req);

            KontagentLib.Kontagent.CustomEvent("DSR_manual_start", "DSR", 1);
        }

        /// <summary>
        /// Two paths depending on how far the start sequence got.
        /// </summary>
        public void CancelSpeechSession()
        {
            // cancel request speech session if waiting for it
            if (_waitingForSpeechSession)
            {
                // Detaching the completion handler prevents a late completion from playing track
                // 600 and starting the player's speech session after the user cancelled.
                _waitingForSpeechSession = false;
                Foundation.Media.AudioPlayer.Current.RequestSpeechSessionCompleted -= this.OnRequestSpeechSessionCompleted;
                Foundation.Media.AudioPlayer.Current.CancelRequestSpeechSession();
                // The SDK recording was already begun in StartSpeechSession, so it is cancelled
                // too; StopSpeechSession is skipped because the player session was never started.
                Tn.NavSdk.Services.CX.DigitalSpeechRecognitionServiceProxy.dsrCancel(new Tn.NavSdk.Events.CX.DsrCancelRequest());
                return;
            }

            // The player session is already running here, so both the SDK recording and the
            // player's speech session are stopped.
            Tn.NavSdk.Events.CX.DsrCancelRequest req = new Tn.NavSdk.Events.CX.DsrCancelRequest();
            Tn.NavSdk.Services.CX.DigitalSpeechRecognitionServiceProxy.dsrCancel(req);
            Foundation.Media.AudioPlayer.Current.StopSpeechSession();
        }

        /// <summary>
        /// Cancels only the SDK recording, then runs the full start sequence again, which sends a
        /// new begin-recording request and a new player speech-session request.
        /// </summary>
        public void RestartSpeechSession()
        {
            Tn.NavSdk.Events.CX.DsrCancelRequest req = new Tn.NavSdk.Events.CX.DsrCancelRequest();
            Tn.NavSdk.Services.CX.DigitalSpeechRecognitionServiceProxy.dsrCancel(req);
            this.StartSpeechSession();
        }

        #region Tn.NavSdk.Services.CX.DigitalSpeechRecognitionListener

        public void onDsrAudioLevel(Tn.NavSdk.Events.CX.DsrAudioLevel cxEvent)
        {
            // The fraction is scaled and truncated toward zero, then clamped to 0..99. For example
            // 0.456 gives 45, 1.0 gives 100 and is clamped to 99, and -0.2 gives -20 and is
            // clamped to 0.
            int totalVolumeLevel = (int)(cxEvent.getAudioLevelAsPercentage() * 100);
            if (totalVolumeLevel < 0)
            {
                totalVolumeLevel = 0;
            }
            if (totalVolumeLevel > 99)
            {
                totalVolumeLevel = 99;
            }

            ClientLog.GetInstance().AddLog("[SpeechService] recording, audio level = " + totalVolumeLevel);


            if (this.AudioLevelUpdate != null)
            {
                // Passing the delegate and its arguments to BeginInvoke queues the call on the UI
                // thread; subscribers do not run before this method returns.
                Deployment.Current.Dispatcher.BeginInvoke(this.AudioLevelUpdate, this, totalVolumeLevel);
            }
        }

        /// <summary>
        /// Nothing happens when SpeechCommand has no subscribers, including the missing-home and
        /// missing-work error paths below. Command types other than the four handled here fall
        /// through the switch and are ignored.
        /// </summary>
        public void onDsrCommandDriveTo(Tn.NavSdk.Events.CX.DsrCommandDriveTo cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechService] onDsrCommandDriveTo");
            if (this.SpeechCommand != null)
            {
                Tn.NavSdk.Events.CX.DsrCommandType type = cxEvent.getCommandType();
                switch (type)
                {
                    case Tn.NavSdk.Events.CX.DsrCommandType.CMD_TYPE_1:
                        {
                            SpeechCommandDriveTo cmd = new SpeechCommandDriveTo();
                            cmd.Destination = PointOfInterestHelper.ConvertPointOfInterest2POI(cxEvent.getDestPoint());
                            // AudioData starts with static track 30 followed by the SDK's audios
                            // in index order; with two SDK audios the list holds three arrays:
                            // track 30, audio 0, audio 1.
                            cmd.AudioData.Add(StaticAudioID.GetStaticAudioTrack(30).Data);
                            for (int i = 0; i < cxEvent.audiosCount(); i++)
                            {
                                cmd.AudioData.Add(cxEvent.getAudios(i).getData());
                            }

                            Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);
                        }
                        break;

                    case Tn.NavSdk.Events.CX.DsrCommandType.CMD_TYPE_2:
                        {
                            // A missing home place is reported as an error rather than a command,
                            // so subscribers never get a drive-home command without a saved home.
                            POI home = Service.User.User.Current.Home;
                            if (home != null)
                            {
                                SpeechCommandDriveHome cmd = new SpeechCommandDriveHome();
                                cmd.AudioData.Add(StaticAudioID.GetStaticAudioTrack(30).Data);
                                for (int i = 0; i < cxEvent.audiosCount(); i++)
                                {
                                    cmd.AudioData.Add(cxEvent.getAudios(i).getData());
                                }
                                Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);
                            }
                            else
                            {
                                Tn.NavSdk.Events.CX.DsrError error = new Tn.NavSdk.Events.CX.DsrError();
                                error.setCode(Tn.NavSdk.Events.CX.DsrErrorCode.ERR_CODE_6);
                                // Routing the synthesized error through onDsrError stops the
                                // player's speech session and raises SpeechError exactly as an SDK
                                // error would.
                                this.onDsrError(error);
                            }
                        }
                        break;

                    case Tn.NavSdk.Events.CX.DsrCommandType.CMD_TYPE_3:
                        {
                            POI work = Service.User.User.Current.Work;
                            if (work != null)
                            {
                                SpeechCommandDriveWork cmd = new SpeechCommandDriveWork();
                                cmd.AudioData.Add(StaticAudioID.GetStaticAudioTrack(30).Data);
                                for (int i = 0; i < cxEvent.audiosCount(); i++)
                                {
                                    cmd.AudioData.Add(cxEvent.getAudios(i).getData());
                                }
                                Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);
                            }
                            else
                            {
                                Tn.NavSdk.Events.CX.DsrError error = new Tn.NavSdk.Events.CX.DsrError();
                                // Missing work uses ERR_CODE_7, the same code the show-map work
                                // case uses.
                                error.setCode(Tn.NavSdk.Events.CX.DsrErrorCode.ERR_CODE_7);
                                this.onDsrError(error);
                            }
                        }
                        break;

                    case Tn.NavSdk.Events.CX.DsrCommandType.CMD_TYPE_17:
                        {
                            ResumeTrip resumeTrip = NavigationService.GetResumeTrip();
                            if (resumeTrip != null)
                            {
                                // The resume-trip command carries no audio, so its AudioData stays
                                // the empty list from the base constructor.
                                SpeechCommandResumeTrip cmd = new SpeechCommandResumeTrip();
                                Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);
                            }
                            else
                            {
                                Tn.NavSdk.Events.CX.DsrError error = new Tn.NavSdk.Events.CX.DsrError();
                                // With no trip to resume, ERR_CODE_8 is raised through onDsrError
                                // instead.
                                error.setCode(Tn.NavSdk.Events.CX.DsrErrorCode.ERR_CODE_8);
                                this.onDsrError(error);
                            }
                        }
                        break;
                }
            }
        }

        public void onDsrCommandSearch(Tn.NavSdk.Events.CX.DsrCommandSearch cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechService] onDsrCommandSearch");

            if (this.SpeechCommand != null)
            {
                // The search service gets the spoken query as its key, the SDK request itself, and
                // a position built from the near POI's converted address location; the helper only
                // sets these properties.
                SearchService service = new SearchService();
                service.Key = cxEvent.getRequest().getQueryString();
                service.SearchRequest = cxEvent.getRequest();
                service.Location = new System.Device.Location.GeoPosition<System.Device.Location.GeoCoordinate>();
                service.Location.Location = PointOfInterestHelper.ConvertPointOfInterest2POI(cxEvent.getRequest().getNearPoi()).Address.Location;

                SpeechCommandSearch cmd = new SpeechCommandSearch();
                // Unlike the drive and map commands, no static prompt track is prepended;
                // AudioData holds only the SDK's audios.
                for (int i = 0; i < cxEvent.audiosCount(); i++)
                {
                    cmd.AudioData.Add(cxEvent.getAudios(i).getData());
                }
                cmd.Service = service;

                Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);
            }
        }

        public void onDsrCommandShowMap(Tn.NavSdk.Events.CX.DsrCommandShowMap cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechService] onDsrCommandShowMap");

            if (this.SpeechCommand != null)
            {
                Tn.NavSdk.Events.CX.DsrCommandType type = cxEvent.getCommandType();
                switch (type)
                {
                    // Every map command starts its audio with static track 121.
                    case Tn.NavSdk.Events.CX.DsrCommandType.CMD_TYPE_9:
                        {
                            SpeechCommandMap cmd = new SpeechCommandMap();
                            cmd.Target = PointOfInterestHelper.ConvertPointOfInterest2POI(cxEvent.getAnchorPoint());
                            cmd.AudioData.Add(StaticAudioID.GetStaticAudioTrack(121).Data);
                            for (int i = 0; i < cxEvent.audiosCount(); i++)
                            {
                                cmd.AudioData.Add(cxEvent.getAudios(i).getData());
                            }
                            Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);
                        }
                        break;

                    case Tn.NavSdk.Events.CX.DsrCommandType.CMD_TYPE_12:
                        {
                            // The current-location command adds static tracks 121 and 141 and
                            // ignores any audios sent with the SDK event.
                            SpeechCommandMapCurrentLocation cmd = new SpeechCommandMapCurrentLocation();
                            cmd.AudioData.Add(StaticAudioID.GetStaticAudioTrack(121).Data);
                            cmd.AudioData.Add(StaticAudioID.GetStaticAudioTrack(141).Data);
                            Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);                            
                        }
                        break;

                    // Home and work map commands reuse the drive commands' checks and error codes
                    // 6 and 7.
                    case Tn.NavSdk.Events.CX.DsrCommandType.CMD_TYPE_10:
                        {
                            POI home = Service.User.User.Current.Home;
                            if (home != null)
                            {
                                SpeechCommandMapHome cmd = new SpeechCommandMapHome();
                                cmd.AudioData.Add(StaticAudioID.GetStaticAudioTrack(121).Data);
                                for (int i = 0; i < cxEvent.audiosCount(); i++)
                                {
                                    cmd.AudioData.Add(cxEvent.getAudios(i).getData());
                                }
                                Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);
                            }
                            else
                            {
                                Tn.NavSdk.Events.CX.DsrError error = new Tn.NavSdk.Events.CX.DsrError();
                                error.setCode(Tn.NavSdk.Events.CX.DsrErrorCode.ERR_CODE_6);
                                this.onDsrError(error);
                            }
                        }
                        break;

                    case Tn.NavSdk.Events.CX.DsrCommandType.CMD_TYPE_11:
                        {
                            POI work = Service.User.User.Current.Work;
                            if (work != null)
                            {
                                SpeechCommandMapWork cmd = new SpeechCommandMapWork();
                                cmd.AudioData.Add(StaticAudioID.GetStaticAudioTrack(121).Data);
                                for (int i = 0; i < cxEvent.audiosCount(); i++)
                                {
                                    cmd.AudioData.Add(cxEvent.getAudios(i).getData());
                                }
                                Deployment.Current.Dispatcher.BeginInvoke(this.SpeechCommand, this, cmd);
                            }
                            else
                            {
                                Tn.NavSdk.Events.CX.DsrError error = new Tn.NavSdk.Events.CX.DsrError();
                                error.setCode(Tn.NavSdk.Events.CX.DsrErrorCode.ERR_CODE_7);
                                this.onDsrError(error);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Called both by the SDK and internally for missing home, work or trip. The player's
        /// speech session is stopped whether or not anyone subscribes.
        /// </summary>
        public void onDsrError(Tn.NavSdk.Events.CX.DsrError cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechService] onDsrError " + cxEvent.getCode());
            Foundation.Media.AudioPlayer.Current.StopSpeechSession();

            if (this.SpeechError != null)
            {
                SpeechError err = new SpeechError();
                // The cast keeps the numeric value, so each SDK error code maps to the
                // SpeechErrorCode member with the same number; the two enums must stay aligned for
                // the mapping to hold.
                err.ErrorCode = (SpeechErrorCode)cxEvent.getCode();
                err.ErrorString = cxEvent.getErrorString();
                Deployment.Current.Dispatcher.BeginInvoke(this.SpeechError, this, err);
            }
        }

        /// <summary>
        /// The player's speech session is stopped before subscribers hear of the long silence; the
        /// event is raised with null EventArgs.
        /// </summary>
        public void onDsrLongSilence(Tn.NavSdk.Events.CX.DsrLongSilence cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechService] onDsrLongSilence");
            Foundation.Media.AudioPlayer.Current.StopSpeechSession();

            if (this.LongSilenceUpdate != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(this.LongSilenceUpdate, this, null);
            }
        }

        /// <summary>
        /// Logs only; no event is raised and the player is not touched.
        /// </summary>
        public void onDsrReady(Tn.NavSdk.Events.CX.DsrReady cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechService] onDsrReady");
        }

        /// <summary>
        /// Stops the player's speech session before raising RecognizingUpdate, so the player no
        /// longer holds a speech session when subscribers are notified.
        /// </summary>
        public void onDsrRecognizing(Tn.NavSdk.Events.CX.DsrRecognizing cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechService] onDsrRecognizing");
            Foundation.Media.AudioPlayer.Current.StopSpeechSession();

            if (this.RecognizingUpdate != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(this.RecognizingUpdate, this, null);
            }
        }

        /// <summary>
        /// Only notifies subscribers; the player's speech session keeps running.
        /// </summary>
        public void onDsrRecording(Tn.NavSdk.Events.CX.DsrRecording cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechService] onDsrRecording");
            if (this.RecordingUpdate != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(this.RecordingUpdate, this, null);
            }
        }

        #endregion
    }

    /// <summary>
    /// ErrorString is copied from the SDK error; for errors synthesized in this helper, no error
    /// string is set before the copy.
    /// </summary>
    public class SpeechError : Foundation.Network.Error
    {
        public SpeechErrorCode ErrorCode { get; set; }
        public string ErrorString { get; set; }

        public SpeechError() : base() { }
    }

    /// <summary>
    /// AudioData is created empty in the constructor, so the helper can add to it without a null
    /// check. Arrays appear in the order added: static prompt tracks first, then the SDK's audios.
    /// </summary>
    public class SpeechCommand
    {
        public System.Collections.Generic.IList<byte[]> AudioData { get; set; }

        public SpeechCommand()
        {
            this.AudioData = new List<byte[]>();
        }
    }

    public class SpeechCommandDriveTo : SpeechCommand
    {
        /// <summary>
        /// Converted from the SDK event's destination point.
        /// </summary>
        public POI Destination { get; set; }

        public SpeechCommandDriveTo() : base() { }
    }

    /// <summary>
    /// Carries no location; the helper only raises it after checking that the current user's home
    /// is non-null.
    /// </summary>
    public class SpeechCommandDriveHome : SpeechCommand
    {
        public SpeechCommandDriveHome() : base() { }
    }

    /// <summary>
    /// Carries no location; raised only when the current user's work place is non-null.
    /// </summary>
    public class SpeechCommandDriveWork : SpeechCommand
    {
        public SpeechCommandDriveWork() : base() { }
    }

    public class SpeechCommandResumeTrip : SpeechCommand
    {
        public SpeechCommandResumeTrip() : base() { }
    }

    public class SpeechCommandSearch : SpeechCommand
    {
        /// <summary>
        /// The configured search service built from the recognized request and its near POI.
        /// </summary>
        public SearchService Service { get; set; }

        public SpeechCommandSearch() : base() { }
    }

    public class SpeechCommandMap : SpeechCommand
    {
        /// <summary>
        /// Converted from the SDK event's anchor point.
        /// </summary>
        public POI Target { get; set; }

        public SpeechCommandMap() : base() { }
    }

    public class SpeechCommandMapCurrentLocation : SpeechCommand
    {
        /// <summary>
        /// Carries no target; its audio is always static tracks 121 and 141.
        /// </summary>
        public SpeechCommandMapCurrentLocation() : base() { }
    }

    public class SpeechCommandMapHome : SpeechCommand
    {
        public SpeechCommandMapHome() : base() { }
    }

    public class SpeechCommandMapWork : SpeechCommand
    {
        public SpeechCommandMapWork() : base() { }
    }
}
