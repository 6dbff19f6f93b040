/*
 * Describes one favorite category as a flat protobuf-net message: a name, a 64-bit id, two 64-bit
 * time values and an int status. ProtoFetchAllStopsResp carries a list of these.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoFavoriteCategory")]
    public class ProtoFavoriteCategory : global::ProtoBuf.IExtensible
    {
        public ProtoFavoriteCategory() {}

        /// <summary>
        /// An empty name is the default and is not written. A null name is left out as well, so the
        /// reader restores the empty string, not null.
        /// </summary>
        private string _name = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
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
        /// The time fields are stored as given; nothing here sets or converts a unit. The encoding
        /// is a varint after the key, so createTime 300 becomes 0x18 0xAC 0x02.
        /// </summary>
        private long _createTime = default(long);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"createTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long createTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }
        /// <summary>
        /// Tag 4 must stay fixed. Renaming the property is harmless, but changing the number in the
        /// ProtoMember attribute breaks reading of data already written.
        /// </summary>
        private long _updateTime = default(long);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"updateTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long updateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
        /// <summary>
        /// Field 5 is written after key 0x28. As with every other numeric field here, a status of 0
        /// is never written.
        /// </summary>
        private int _status = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
