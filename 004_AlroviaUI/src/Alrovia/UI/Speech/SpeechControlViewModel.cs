/*
 * Wraps a SpeechService for a speech control. The constructor creates the service and subscribes
 * to its six events; five are raised again for the view with the view model as sender, and audio
 * level updates become a microphone icon path exposed through DsrMicrophoneIcon. Start, cancel and
 * restart calls pass straight to the service.
 */
using System;
using System.Device.Location;
using System.Windows.Resources;
using System.Windows;

using Alrovia.UI.Application;
using Alrovia.Foundation;
using Alrovia.Foundation.IO;

using Alrovia.Service;
using Alrovia.Service.Map;
using Alrovia.Service.Speech;

namespace Alrovia.UI.Speech
{
    public class SpeechControlViewModel : ViewModel
    {
        #region Private member
        private string _dsrMicrophoneIcon;
        #endregion
        
        #region Event
        public event EventHandler LongSilenceUpdate;

        public event EventHandler RecognizingUpdate;

        public event EventHandler RecordingUpdate;

        public event EventHandler<SpeechError> SpeechError;

        public event EventHandler<SpeechCommand> SpeechCommand;

        #endregion

        #region Service object
        private SpeechService _speechService;

        #endregion

        #region View Model Object
        #region Mic icon
        /// <summary>
        /// Microphone icon
        /// </summary>
        public string DsrMicrophoneIcon
        {
            // Null or empty falls back to the default mic image, so the binding has a path before
            // any level arrives.
            get { return string.IsNullOrEmpty(_dsrMicrophoneIcon) ? "/Assets/Images/dsrIcons/dsr_mic.png" : _dsrMicrophoneIcon; }
            set 
            {
                _dsrMicrophoneIcon = value;
                OnPropertyChanged("DsrMicrophoneIcon");
            }
        }
        #endregion
        
        #endregion

        #region Constructor
        public SpeechControlViewModel():base()
        {
            // Each view model creates and owns its own SpeechService instance.
            _speechService = new SpeechService();
            _speechService.AudioLevelUpdate += OnAudioLevelUpdate;
            _speechService.RecordingUpdate += OnRecordingUpdate;
            _speechService.RecognizingUpdate += OnRecognizingUpdate;
            _speechService.LongSilenceUpdate += OnLongSilenceUpdate;
            _speechService.SpeechError += OnSpeechError;
            _speechService.SpeechCommand += OnSpeechCommand;
        }

        private void OnSpeechCommand(object sender, SpeechCommand cmd)
        {
            // Raising only when a handler is attached avoids a NullReferenceException on an event
            // with no subscribers.
            if (SpeechCommand != null)
            {
                SpeechCommand(this, cmd);
            }
        }

        private void OnSpeechError(object sender, SpeechError e)
        {
            if (SpeechError != null)
            {
                SpeechError(this, e);
            }
        }

        private void OnLongSilenceUpdate(object sender, EventArgs e)
        {
            if (LongSilenceUpdate != null)
            {
                // The three state events pass null instead of the service's EventArgs, so
                // listeners must not rely on e.
                LongSilenceUpdate(this, null);
            }
        }

        private void OnRecognizingUpdate(object sender, EventArgs e)
        {
            if (RecognizingUpdate != null)
            {
                RecognizingUpdate(this, null);
            }
        }

        private void OnRecordingUpdate(object sender, EventArgs e)
        {
            if (RecordingUpdate != null)
            {
                RecordingUpdate(this, null);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Session control is passed on unchanged; this class keeps no session state of its own.
        /// </summary>
        public void StartSpeechSession()
        {
            _speechService.StartSpeechSession();
        }

        public void CancelSpeechSession()
        {
            _speechService.CancelSpeechSession();
        }

        public void RestartSpeechSession()
        {
            _speechService.RestartSpeechSession();
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Integer division groups the level into bands: 0–32 picks the plain mic, 33–65 low, 66–98
        /// normal and 99–131 loud, so for example 70 / 33 = 2 picks normal. Values of 132 and
        /// above, or -33 and below, match no case and keep the current icon.
        /// </summary>
        private void OnAudioLevelUpdate(object sender, int level)
        {
            switch (level / 33)
            {
                case 0:
                    DsrMicrophoneIcon = "/Assets/Images/dsrIcons/dsr_mic.png";
                    break;
                case 1:
                    DsrMicrophoneIcon = "/Assets/Images/dsrIcons/dsr_mic_low.png";
                    break;
                case 2:
                    DsrMicrophoneIcon = "/Assets/Images/dsrIcons/dsr_mic_normal.png";
                    break;
                case 3:
                    DsrMicrophoneIcon = "/Assets/Images/dsrIcons/dsr_mic_loud.png";
                    break;
            }
        }
        #endregion
    }
}
