/*
 * Describes a point of interest by a long id, two optional nested messages, ProtoBizPoi and
 * ProtoBasePoiExtraInfo, and an int average rating, under tags 1 to 4.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoBasePoi")]
    public class ProtoBasePoi : global::ProtoBuf.IExtensible
    {
        public ProtoBasePoi() {}

        /// <summary>
        /// An id of 0 equals the DefaultValue and is not written, so a reader cannot tell id 0 from
        /// an absent id.
        /// </summary>
        private long _poiId = default(long);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"poiId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long poiId
        {
            get { return _poiId; }
            set { _poiId = value; }
        }
        /// <summary>
        /// Nested messages start as null and are written only when set; after deserialization a
        /// null here means the tag was absent, so callers must check it before reading its members.
        /// </summary>
        private ProtoBizPoi _bizPoi = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"bizPoi", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBizPoi bizPoi
        {
            get { return _bizPoi; }
            set { _bizPoi = value; }
        }
        private ProtoBasePoiExtraInfo _basePoiExtraInfo = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"basePoiExtraInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBasePoiExtraInfo basePoiExtraInfo
        {
            get { return _basePoiExtraInfo; }
            set { _basePoiExtraInfo = value; }
        }
        /// <summary>
        /// Stored and sent as a raw int; this class applies no scaling or range check, and 0 is
        /// omitted like the other defaults.
        /// </summary>
        private int _avgRating = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"avgRating", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int avgRating
        {
            get { return _avgRating; }
            set { _avgRating = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
