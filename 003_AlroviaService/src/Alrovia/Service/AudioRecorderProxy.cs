/*
 * Records from the default microphone in 500 ms buffers and forwards each filled buffer to the SDK
 * recorder service. SDK start events begin recording with a 30 second limit and stop events end
 * it. The buffer, the elapsed position, the limit and the status are shared by StartRecording, the
 * buffer-ready callback and StopRecording.
 */
using System;
using Tn.NavSdk.Services.CX;
using Tn.NavSdk.Events.CX;
using System.Windows.Threading;
using Microsoft.Xna.Framework.Audio;
using Alrovia.Foundation.IO;

namespace Alrovia.Service
{
    class AudioRecorderProxy : AudioRecorderListener
    {
        private byte[] buffer;
        private Microphone microphone=Microphone.Default;
        private RecordingState status;
        private TimeSpan defaultDuration{
            get{
                return TimeSpan.FromMilliseconds(500);
            }
        }

        private TimeSpan recordDuration = TimeSpan.FromMilliseconds(0);
        private TimeSpan recordPos = TimeSpan.FromMilliseconds(0);

        /// <summary>
        /// Limit in seconds used for every recording started by the SDK.
        /// </summary>
        private const int MAX_RECORD_TIME_LIMIT = 30;
        public AudioRecorderProxy()
        {
            // Attached once in the constructor; the handler runs for every buffer for as long as
            // this object records.
            microphone.BufferReady += new EventHandler<EventArgs>(recorderBufferReady);
            microphone.BufferDuration = defaultDuration;
        }

        private void recorderBufferReady(object sender,EventArgs e)
        {
            // Fills the array sized in StartRecording, so it only runs correctly after a start.
            microphone.GetData(buffer);
            RecorderBufferReadyRequest request = new RecorderBufferReadyRequest();
            request.setRecordedBuffer(buffer);
            AudioRecorderServiceProxy.recorderBufferReady(request);
            // A zero limit means record until stopped explicitly.
            if( !recordDuration.Equals(TimeSpan.FromMilliseconds(0)) )
            {
                // Each callback adds one buffer length, so with a 30 second limit and 500 ms
                // buffers, recording stops after the 60th buffer.
                recordPos = recordPos.Add(microphone.BufferDuration);
                if( recordPos >= recordDuration )
                {
                    StopRecording();
                }
            }
        }

        public void StopRecording()
        {
            // Stopping when not recording does nothing, so repeated stops are harmless.
            if( status == RecordingState.Recording )
            {
                microphone.Stop();
                recordPos = TimeSpan.FromMilliseconds(0);
                recordDuration = TimeSpan.FromMilliseconds(0);
                status = RecordingState.Idle;
            }
        }

        public void StartRecording(int nSecs)
        {
            if( status != RecordingState.Recording )
            {
                // Sized for exactly one BufferDuration of audio, so each GetData call fills it.
                buffer = new byte[microphone.GetSampleSizeInBytes(microphone.BufferDuration)];
                // nSecs of 0 gives a zero limit, which means no automatic stop.
                recordDuration = TimeSpan.FromMilliseconds(nSecs * 1000);
                microphone.Start();
                status = RecordingState.Recording;
            }
            
        }

        public RecordingState GetStatus()
        {
            return status;
        }

        public void onSetRecorderProperty(SetRecorderProperty cxEvent)
        {
            cxEvent.getBufferSize();
            cxEvent.getFormat();
            cxEvent.getSampleBit();
            cxEvent.getSampleRate();
            cxEvent.getSource();
        }

        public void onStartRecord(StartRecord cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechRecorder] onStartRecord");
            StartRecording(MAX_RECORD_TIME_LIMIT);
        }

        public void onStopRecord(StopRecord cxEvent)
        {
            ClientLog.GetInstance().AddLog("[SpeechRecorder] onStopRecord");
            StopRecording();
        }
    }
}
