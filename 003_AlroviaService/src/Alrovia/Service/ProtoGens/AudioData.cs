/*
 * A protobuf-net contract for one audio resource, with an integer id as field 1 and raw bytes as
 * field 2. It is serialized through ProtoBuf.Serializer, and IExtensible keeps any fields this
 * class does not declare.
 */
using ProtoBuf;
using System.ComponentModel;

namespace Alrovia.Service.ProtoGens
{
    /// <summary>
    /// One audio resource as it is stored and exchanged: its resource id and its bytes.
    /// </summary>
    [ProtoContract(Name="AudioData")]
    public class AudioData : IExtensible
    {
        private int _audioId = 0;
        private byte[] _audioData = null;
        private IExtension extensionObject;

        /// <summary>
        /// TwosComplement writes the id as a plain varint, so a negative id still round-trips but
        /// takes ten bytes.
        /// </summary>
        [DefaultValue(0), ProtoMember(1, IsRequired=false, Name="audioId", DataFormat=DataFormat.TwosComplement)]
        public int audioId
        {
            get
            {
                return this._audioId;
            }
            set
            {
                this._audioId = value;
            }
        }

        [DefaultValue(null), ProtoMember(2, IsRequired=false, Name="audioData", DataFormat=DataFormat.Default)]
        public byte[] audioData
        {
            get
            {
                return this._audioData;
            }
            set
            {
                this._audioData = value;
            }
        }

        /// <summary>
        /// Hands protobuf-net a store for unknown fields, created only when asked for, so reading
        /// and then writing a message keeps those fields.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
