/*
 * Carries one lane entry through protobuf-net. It has a flag at tag 1 and a signed integer at tag
 * 2. Any tag this class does not declare is kept in an extension object, so it survives a read
 * followed by a rewrite.
 */
namespace com.alrovia.framework.protocol
{
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoLanPatten")]
    public class ProtoLanPatten : IExtensible
    {
        private bool _bInRoute;
        private int _laneType;
        private IExtension extensionObject;

        /// <summary>
        /// While the flag is false it equals the declared default, so protobuf-net leaves it out of
        /// the output. A reader that finds no tag 1 keeps false.
        /// </summary>
        [DefaultValue(false), ProtoMember(1, IsRequired=false, Name="bInRoute", DataFormat=DataFormat.Default)]
        public bool bInRoute
        {
            get
            {
                return this._bInRoute;
            }
            set
            {
                this._bInRoute = value;
            }
        }

        [ProtoMember(2, IsRequired=false, Name="laneType", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int laneType
        {
            get
            {
                return this._laneType;
            }
            set
            {
                this._laneType = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
