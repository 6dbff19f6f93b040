/*
 * Describes a deal as a protobuf-net message of a name, a description and raw image bytes. All
 * three fields are optional on the wire.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiDetailDeal")]
    public class ProtoPoiDetailDeal : global::ProtoBuf.IExtensible
    {
        public ProtoPoiDetailDeal() {}

        private string _name = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _description = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        /// <summary>
        /// The bytes are written as one length-delimited field-3 value with no format check. Null
        /// is the default and is skipped, so an absent image reads back as null, not as an empty
        /// array.
        /// </summary>
        private byte[] _dealImage = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"dealImage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] dealImage
        {
            get { return _dealImage; }
            set { _dealImage = value; }
        }
        /// <summary>
        /// Created only when protobuf-net asks with createIfMissing set to true, such as when
        /// reading a tag this class does not map; otherwise it can stay null.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
