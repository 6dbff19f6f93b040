/*
 * Builds a movie list query from five fields, each optional on the wire: an optional ProtoStop
 * address, a search date kept as text, a start index, a distance unit code and a theater id.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoMovieListReq")]
    public class ProtoMovieListReq : global::ProtoBuf.IExtensible
    {
        public ProtoMovieListReq() {}

        /// <summary>
        /// Left null when not set, and in that case field 1 is not written at all.
        /// </summary>
        private ProtoStop _address = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"address", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop address
        {
            get { return _address; }
            set { _address = value; }
        }
        /// <summary>
        /// The date is a plain string; this class does not parse it or check its format.
        /// </summary>
        private string _searchDate = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"searchDate", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string searchDate
        {
            get { return _searchDate; }
            set { _searchDate = value; }
        }
        /// <summary>
        /// Zero is the default and is not sent, so a receiver cannot tell startIndex 0 from an
        /// omitted one. A value of 20 encodes as 0x18 0x14.
        /// </summary>
        private int _startIndex = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"startIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int startIndex
        {
            get { return _startIndex; }
            set { _startIndex = value; }
        }
        /// <summary>
        /// An int code whose meanings are not defined in this class. A value of 0 is not written.
        /// </summary>
        private int _distanceUnit = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"distanceUnit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int distanceUnit
        {
            get { return _distanceUnit; }
            set { _distanceUnit = value; }
        }
        /// <summary>
        /// A 64-bit id written after key 0x28. Because of TwosComplement, a negative id takes ten
        /// bytes.
        /// </summary>
        private long _theaterId = default(long);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"theaterId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long theaterId
        {
            get { return _theaterId; }
            set { _theaterId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
