/*
 * One route query: an origin and a destination, each given as an int latitude and longitude, plus
 * an int route style, under tags 1 to 5.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoETAReqItem")]
    public class ProtoETAReqItem : global::ProtoBuf.IExtensible
    {
        public ProtoETAReqItem() {}

        /// <summary>
        /// Coordinates are ints, not doubles; this class applies no scaling, so whatever
        /// fixed-point form the caller uses goes out unchanged.
        /// </summary>
        private int _originLat = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"originLat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int originLat
        {
            get { return _originLat; }
            set { _originLat = value; }
        }
        /// <summary>
        /// Western and southern coordinates are negative and, as TwosComplement varints, take ten
        /// bytes each: originLon = -1 costs ten bytes, while 1 costs one.
        /// </summary>
        private int _originLon = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"originLon", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int originLon
        {
            get { return _originLon; }
            set { _originLon = value; }
        }
        /// <summary>
        /// A coordinate of exactly 0 equals the default and is omitted, but it reads back as 0, so
        /// the value itself survives the round trip.
        /// </summary>
        private int _destLat = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"destLat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int destLat
        {
            get { return _destLat; }
            set { _destLat = value; }
        }
        private int _destLon = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"destLon", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int destLon
        {
            get { return _destLon; }
            set { _destLon = value; }
        }
        /// <summary>
        /// routeStyle is an int code with no values defined here; 0 is the default and is not
        /// written.
        /// </summary>
        private int _routeStyle = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"routeStyle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int routeStyle
        {
            get { return _routeStyle; }
            set { _routeStyle = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
