/*
 * Wraps either a place or a stop together with categories, an id, creation and update times, a
 * label, and integer type and status codes under tags 1 to 9. poi and stop are both nullable
 * nested messages, and nothing here enforces that only one is set. The integers use plain varints
 * and are skipped when zero; unknown tags go to the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoStopPoiWrapper")]
    public class ProtoStopPoiWrapper : global::ProtoBuf.IExtensible
    {
        public ProtoStopPoiWrapper() {}

        /// <summary>
        /// Tag 1 may repeat; each occurrence is appended to this readonly list, so deserializing
        /// into a reused instance accumulates old and new categories.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _categories = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(1, Name=@"categories", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> categories
        {
            get { return _categories; }
        }
        private long _id = default(long);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Stored as raw 64-bit integers with no unit fixed by this code; zero is the default and
        /// is not written, so an unset time and a time of 0 read back the same.
        /// </summary>
        private long _createTime = default(long);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"createTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long createTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }
        private long _updateTime = default(long);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"updateTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long updateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
        private ProtoBasePoi _poi = null;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"poi", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBasePoi poi
        {
            get { return _poi; }
            set { _poi = value; }
        }
        private string _label = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"label", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string label
        {
            get { return _label; }
            set { _label = value; }
        }
        /// <summary>
        /// Key byte 0x3A for tag 7 with wire type 2; a null stop produces no record.
        /// </summary>
        private ProtoStop _stop = null;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"stop", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoStop stop
        {
            get { return _stop; }
            set { _stop = value; }
        }
        /// <summary>
        /// An int rather than ProtoStopPoiType, so any value is accepted; values 0 to 3 produce the
        /// same varint bytes as the matching ProtoStopPoiType members if callers cast between them.
        /// </summary>
        private int _type = default(int);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// A negative status sign-extends to ten varint bytes; 0 is omitted on write.
        /// </summary>
        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
