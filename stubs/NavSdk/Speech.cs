// Stands in for the native navigation engine's audio and speech recognition: it has the app record through its
// AudioRecorder listener, takes the recorded bytes as UTF-8 text (silence is zero bytes) and hands that text back
// as the recognised command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Tn.NavSdk.Events.CX;

namespace Tn.NavSdk.Services.CX
{
    public interface AudioPlayerListener
    {
        void onPlayAudio(PlayAudio cxEvent);
        void onStopPlaying(StopPlaying cxEvent);
    }

    public interface AudioRecorderListener
    {
        void onSetRecorderProperty(SetRecorderProperty cxEvent);
        void onStartRecord(StartRecord cxEvent);
        void onStopRecord(StopRecord cxEvent);
    }

    public interface DigitalSpeechRecognitionListener
    {
        void onDsrAudioLevel(DsrAudioLevel cxEvent);
        void onDsrCommandDriveTo(DsrCommandDriveTo cxEvent);
        void onDsrCommandSearch(DsrCommandSearch cxEvent);
        void onDsrCommandShowMap(DsrCommandShowMap cxEvent);
        void onDsrError(DsrError cxEvent);
        void onDsrLongSilence(DsrLongSilence cxEvent);
        void onDsrReady(DsrReady cxEvent);
        void onDsrRecognizing(DsrRecognizing cxEvent);
        void onDsrRecording(DsrRecording cxEvent);
    }

    public static class AudioPlayerServiceProxy
    {
        private static readonly Listeners<AudioPlayerListener> _listeners = new Listeners<AudioPlayerListener>();

        public static void addListener(AudioPlayerListener listener)
        {
            _listeners.Add(listener);
        }

        // The app's player finished its prompt (the beep before speaking): recording may start.
        public static void onPlayerStateChange(OnPlayerStateChangeRequest request)
        {
            if (request.State == AudioPlayState.AUDIO_STATE_1)
            {
                Engine.Post(DigitalSpeechRecognitionServiceProxy.StartRecording);
            }
        }

        // A guidance prompt: the static clip of that number in the folder and format the navigation parameters name (a path
        // as the phone writes it), when voice prompts for directions are on and the clip is there.
        internal static void PlayClip(NavigationParameters nav, int clip)
        {
            string file = Path.Combine(nav.AudioFilePath.Replace('\\', Path.DirectorySeparatorChar), clip + "." + nav.AudioFileFormat);
            if (nav.VoicePromptsForDirectionsEnabled && File.Exists(file))
            {
                _listeners.Raise(l => l.onPlayAudio(new PlayAudio { FileName = file }));
            }
        }
    }

    public static class AudioRecorderServiceProxy
    {
        internal static readonly Listeners<AudioRecorderListener> Listeners = new Listeners<AudioRecorderListener>();

        public static void addListener(AudioRecorderListener listener)
        {
            Listeners.Add(listener);
        }

        public static void recorderBufferReady(RecorderBufferReadyRequest request)
        {
            // The app reuses its buffer: keep a copy.
            byte[] buffer = request.RecordedBuffer == null ? new byte[0] : (byte[])request.RecordedBuffer.Clone();
            Engine.Post(() => DigitalSpeechRecognitionServiceProxy.OnBuffer(buffer));
        }
    }

    public static class DigitalSpeechRecognitionServiceProxy
    {
        // Speech has ended this long after the last sound; with no sound at all, recording ends after NoSpeech.
        internal const int EndOfSpeechMilliseconds = 1000;
        internal const int NoSpeechMilliseconds = 10000;

        private enum State { Idle, WaitingForPrompt, Recording, Recognizing }

        private static readonly Listeners<DigitalSpeechRecognitionListener> _listeners = new Listeners<DigitalSpeechRecognitionListener>();

        // Engine thread only.
        private static State _state;
        private static int _session;
        private static int _soundCount;
        private static readonly List<byte> _heard = new List<byte>();

        public static void addListener(DigitalSpeechRecognitionListener listener)
        {
            _listeners.Add(listener);
        }

        public static void removeListener(DigitalSpeechRecognitionListener listener)
        {
            _listeners.Remove(listener);
        }

        public static void dsrBeginRecording(DsrBeginRecordingRequest request)
        {
            Engine.Post(() =>
            {
                StopRecorder();
                _session++;
                _state = State.WaitingForPrompt;
                _heard.Clear();
                _soundCount = 0;
                _listeners.Raise(l => l.onDsrReady(new DsrReady()));
            });
        }

        public static void dsrCancel(DsrCancelRequest request)
        {
            Engine.Post(() =>
            {
                StopRecorder();
                _session++;
                _state = State.Idle;
            });
        }

        internal static void StartRecording()
        {
            if (_state != State.WaitingForPrompt)
            {
                return;
            }
            _state = State.Recording;
            AudioRecorderServiceProxy.Listeners.Raise(l => l.onStartRecord(new StartRecord()));
            _listeners.Raise(l => l.onDsrRecording(new DsrRecording()));
            int session = _session;
            Engine.PostAfter(NoSpeechMilliseconds, () =>
            {
                if (session == _session && _state == State.Recording && _heard.Count == 0)
                {
                    Finish();
                }
            });
        }

        internal static void OnBuffer(byte[] buffer)
        {
            if (_state != State.Recording)
            {
                return;
            }
            int sound = 0;
            foreach (byte b in buffer)
            {
                if (b != 0)
                {
                    _heard.Add(b);
                    sound++;
                }
            }
            float level = buffer.Length == 0 ? 0 : (float)sound / buffer.Length;
            _listeners.Raise(l => l.onDsrAudioLevel(new DsrAudioLevel { Level = level }));
            if (sound == 0)
            {
                if (_heard.Count > 0)
                {
                    Finish();
                }
                return;
            }
            int session = _session, count = ++_soundCount;
            Engine.PostAfter(EndOfSpeechMilliseconds, () =>
            {
                if (session == _session && _state == State.Recording && count == _soundCount)
                {
                    Finish();
                }
            });
        }

        private static void StopRecorder()
        {
            if (_state == State.Recording)
            {
                AudioRecorderServiceProxy.Listeners.Raise(l => l.onStopRecord(new StopRecord()));
            }
        }

        private static void Finish()
        {
            StopRecorder();
            _state = State.Recognizing;
            _listeners.Raise(l => l.onDsrRecognizing(new DsrRecognizing()));
            string text = Encoding.UTF8.GetString(_heard.ToArray()).Trim();
            int session = _session;
            Position here = Engine.CurrentPosition;
            if (text.Length == 0)
            {
                _state = State.Idle;
                RaiseError(DsrErrorCode.ERR_CODE_5, "No speech was recognised");
                return;
            }
            Engine.Background(() => Recognise(text, here, session));
        }

        // The recognised text as a command: drive home / to work / to PLACE, resume trip, show map (of home, work,
        // PLACE), or else a search for the words said.
        private static void Recognise(string text, Position here, int session)
        {
            string said = text.ToLowerInvariant().Trim(' ', '.', '!', '?');
            const string Go = @"^(?:drive|go|navigate|take me)(?: to)?\s+";
            const string Map = @"^(?:show\s+)?(?:me\s+)?(?:the\s+)?map(?:\s+of)?";
            Match go = Regex.Match(said, Go + "(.+)$");
            Match map = Regex.Match(said, Map + @"\s+(.+)$");
            DsrCommand command;
            if (Regex.IsMatch(said, Go + "home$"))
            {
                command = new DsrCommandDriveTo { CommandType = DsrCommandType.CMD_TYPE_2 };
            }
            else if (Regex.IsMatch(said, Go + "work$"))
            {
                command = new DsrCommandDriveTo { CommandType = DsrCommandType.CMD_TYPE_3 };
            }
            else if (Regex.IsMatch(said, @"^resume(?: my| the)? trip$"))
            {
                command = new DsrCommandDriveTo { CommandType = DsrCommandType.CMD_TYPE_17 };
            }
            else if (Regex.IsMatch(said, Map + @"\s+home$"))
            {
                command = new DsrCommandShowMap { CommandType = DsrCommandType.CMD_TYPE_10 };
            }
            else if (Regex.IsMatch(said, Map + @"\s+work$"))
            {
                command = new DsrCommandShowMap { CommandType = DsrCommandType.CMD_TYPE_11 };
            }
            else if (Regex.IsMatch(said, Map + @"(?:\s+(?:my\s+)?(?:current location|here))?$"))
            {
                command = new DsrCommandShowMap { CommandType = DsrCommandType.CMD_TYPE_12, AnchorPoint = Near(here) };
            }
            else if (go.Success || map.Success)
            {
                string name = (go.Success ? go : map).Groups[1].Value;
                PointOfInterest place;
                try
                {
                    place = PointOfInterestServiceProxy.Geocode(name);
                }
                catch (Exception e)
                {
                    Engine.Post(() => Deliver(session, null, DsrErrorCode.ERR_CODE_3, e.Message));
                    return;
                }
                if (place == null)
                {
                    Engine.Post(() => Deliver(session, null, DsrErrorCode.ERR_CODE_5, "No place called " + name));
                    return;
                }
                command = go.Success
                    ? (DsrCommand)new DsrCommandDriveTo { CommandType = DsrCommandType.CMD_TYPE_1, DestPoint = place }
                    : new DsrCommandShowMap { CommandType = DsrCommandType.CMD_TYPE_9, AnchorPoint = place };
            }
            else
            {
                string words = Regex.Replace(text.Trim(' ', '.', '!', '?'), @"^(?:find|search for|look for|where is)\s+(?:me\s+)?(?:an?\s+|the\s+)?", string.Empty, RegexOptions.IgnoreCase);
                command = new DsrCommandSearch { Request = new PoiSearchRequest { QueryString = words, NearPoi = Near(here) } };
            }
            Engine.Post(() => Deliver(session, command, 0, null));
        }

        private static void Deliver(int session, DsrCommand command, DsrErrorCode error, string text)
        {
            if (session != _session || _state != State.Recognizing)
            {
                return;
            }
            _state = State.Idle;
            if (command is DsrCommandDriveTo)
            {
                _listeners.Raise(l => l.onDsrCommandDriveTo((DsrCommandDriveTo)command));
            }
            else if (command is DsrCommandShowMap)
            {
                _listeners.Raise(l => l.onDsrCommandShowMap((DsrCommandShowMap)command));
            }
            else if (command is DsrCommandSearch)
            {
                _listeners.Raise(l => l.onDsrCommandSearch((DsrCommandSearch)command));
            }
            else
            {
                RaiseError(error, text);
            }
        }

        private static void RaiseError(DsrErrorCode code, string text)
        {
            _listeners.Raise(l => l.onDsrError(new DsrError { Code = code, ErrorString = text }));
        }

        // The current position as a place (without a location when it is not known).
        private static PointOfInterest Near(Position here)
        {
            PointOfInterest poi = new PointOfInterest();
            if (here != null)
            {
                poi.Location = new Location { Latitude = here.Latitude, Longitude = here.Longitude, Altitude = here.Altitude };
            }
            return poi;
        }
    }
}
