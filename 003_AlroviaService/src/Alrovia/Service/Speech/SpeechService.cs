/*
 * Wraps a SpeechHelper so callers drive speech sessions and receive its notifications through a
 * single object. The constructor subscribes to six helper events, and each handler re-raises the
 * matching public event with this service as the sender. Audio level, error and command payloads
 * pass through unchanged. The long-silence, recognizing and recording events are raised with null
 * event args.
 */
using System;
using Alrovia.Service.Logging;

namespace Alrovia.Service.Speech
{
    #region SpeechService

    public class SpeechService
    {
        #region Private fields

        /// <summary>
        /// Created in the constructor and owned by this instance; every session call and forwarded
        /// event goes through it.
        /// </summary>
        private SpeechHelper _speechHelper;

        #endregion

        #region Members

        public event EventHandler<int> AudioLevelUpdate;
        public event EventHandler LongSilenceUpdate;
        public event EventHandler RecognizingUpdate;
        public event EventHandler RecordingUpdate;
        public event EventHandler<SpeechError> SpeechError;
        public event EventHandler<SpeechCommand> SpeechCommand;

        public SpeechService()
        {
            _speechHelper = new SpeechHelper();
            _speechHelper.AudioLevelUpdate += OnAudioLevelUpdate;
            _speechHelper.LongSilenceUpdate += OnLongSilenceUpdate;
            _speechHelper.RecognizingUpdate += OnRecognizingUpdate;
            _speechHelper.RecordingUpdate += OnRecordingUpdate;
            _speechHelper.SpeechError += OnSpeechError;
            _speechHelper.SpeechCommand += OnSpeechCommand;
        }

        private void OnSpeechCommand(object sender, SpeechCommand cmd)
        {
            // Skips raising when nothing is subscribed, because invoking a null event delegate
            // would throw.
            if (SpeechCommand != null)
            {
                SpeechCommand(this, cmd);
            }
        }

        /// <summary>
        /// The control methods only delegate, with no state checks here, so the helper alone
        /// decides how repeated or out-of-order calls behave.
        /// </summary>
        public void StartSpeechSession()
        {
            _speechHelper.StartSpeechSession();
        }

        public void RestartSpeechSession()
        {
            _speechHelper.RestartSpeechSession();
        }

        public void CancelSpeechSession()
        {
            _speechHelper.CancelSpeechSession();
        }

        private void OnAudioLevelUpdate(object sender, int level)
        {
            if (AudioLevelUpdate != null)
            {
                AudioLevelUpdate(this, level);
            }
        }

        private void OnLongSilenceUpdate(object sender, EventArgs e)
        {
            if (LongSilenceUpdate != null)
            {
                // The helper's EventArgs is dropped here, so subscribers receive null and must not
                // dereference it.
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

        private void OnSpeechError(object sender, SpeechError e)
        {
            if (SpeechError != null)
            {
                SpeechError(this, e);
            }
        }

        #endregion
    }

    #endregion
}
