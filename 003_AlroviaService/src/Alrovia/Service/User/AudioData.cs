/*
 * Holds one audio resource id and its raw bytes, and copies both to and from the generated
 * AudioData message, mapping resourceId to and from the message's audioId field.
 */
using oModule = Alrovia.Data;
using ProtoBuf;

using Alrovia.Service;
using Alrovia.Data;
using Alrovia.Data.Serializer;
using Alrovia.Service.ProtoGens;

using Alrovia.Foundation;

namespace Alrovia.Service.User
{
    internal class AudioData
    {
        public int resourceId { get; set; }
        public byte[] audioData { get; set; }
        /// <summary>
        /// A fresh instance has id -1 and no bytes until FromAudioData fills it.
        /// </summary>
        public AudioData()
        {
            resourceId = -1;
            audioData = null;
        }

        public void FromAudioData(Alrovia.Service.ProtoGens.AudioData data)
        {
            resourceId = data.audioId;
            audioData = data.audioData;
        }

        public void ToAudioData(Alrovia.Service.ProtoGens.AudioData data)
        {
            data.audioId = resourceId;
            data.audioData = audioData;
        }
    }
}
