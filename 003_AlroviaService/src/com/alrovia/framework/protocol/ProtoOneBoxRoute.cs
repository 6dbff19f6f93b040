/*
 * Holds a flat message of nine optional fields: eight signed integers plus a session string,
 * serialized by protobuf-net under tags 1 to 9. Every integer uses plain varint encoding and
 * declares a default of 0. A zero value is therefore skipped on output, and a missing tag reads
 * back as zero. The session string starts empty and is written only when it differs from that
 * default. Tags from a newer peer that this class does not declare go into the extension object
 * rather than being dropped.
 */
namespace com.alrovia.framework.protocol
{
    using System.ComponentModel;
    using global::ProtoBuf;

    [ProtoContract(Name="ProtoOneBoxRoute")]
    public class ProtoOneBoxRoute : IExtensible
    {
        private int _routeId;
        private int _segmentId;
        private int _edgeId;
        private int _shapePointId;
        private int _range;
        private int _currentLat;
        private int _currentLon;
        private int _searchAlongType;
        private string _navSessionID = "";
        private IExtension extensionObject;

        /// <summary>
        /// TwosComplement is the plain varint form. A small non-negative id encodes in one or two
        /// bytes, but a negative value is sign-extended to 64 bits and always costs ten bytes.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="routeId", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int routeId
        {
            get
            {
                return this._routeId;
            }
            set
            {
                this._routeId = value;
            }
        }

        [ProtoMember(2, IsRequired=false, Name="segmentId", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int segmentId
        {
            get
            {
                return this._segmentId;
            }
            set
            {
                this._segmentId = value;
            }
        }

        [ProtoMember(3, IsRequired=false, Name="edgeId", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int edgeId
        {
            get
            {
                return this._edgeId;
            }
            set
            {
                this._edgeId = value;
            }
        }

        [DefaultValue(0), ProtoMember(4, IsRequired=false, Name="shapePointId", DataFormat=DataFormat.TwosComplement)]
        public int shapePointId
        {
            get
            {
                return this._shapePointId;
            }
            set
            {
                this._shapePointId = value;
            }
        }

        [ProtoMember(5, IsRequired=false, Name="range", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int range
        {
            get
            {
                return this._range;
            }
            set
            {
                this._range = value;
            }
        }

        /// <summary>
        /// Only whole numbers fit here. A fractional value has to be converted to an int before
        /// assignment, using a factor both sides agree on, because nothing in this class records
        /// one.
        /// </summary>
        [DefaultValue(0), ProtoMember(6, IsRequired=false, Name="currentLat", DataFormat=DataFormat.TwosComplement)]
        public int currentLat
        {
            get
            {
                return this._currentLat;
            }
            set
            {
                this._currentLat = value;
            }
        }

        [ProtoMember(7, IsRequired=false, Name="currentLon", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int currentLon
        {
            get
            {
                return this._currentLon;
            }
            set
            {
                this._currentLon = value;
            }
        }

        [ProtoMember(8, IsRequired=false, Name="searchAlongType", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
        public int searchAlongType
        {
            get
            {
                return this._searchAlongType;
            }
            set
            {
                this._searchAlongType = value;
            }
        }

        /// <summary>
        /// The setter accepts null. protobuf-net then writes nothing for tag 9, and a reader gets
        /// the empty-string initializer instead of null.
        /// </summary>
        [DefaultValue(""), ProtoMember(9, IsRequired=false, Name="navSessionID", DataFormat=DataFormat.Default)]
        public string navSessionID
        {
            get
            {
                return this._navSessionID;
            }
            set
            {
                this._navSessionID = value;
            }
        }

        /// <summary>
        /// Called by protobuf-net. With createIfMissing true it lazily allocates the store for
        /// unknown fields in extensionObject; with false it returns whatever is already there,
        /// possibly null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
