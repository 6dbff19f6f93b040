/*
 * Holds one feedback entry as four protobuf-net string fields: id, label, type and value. All are
 * kept as text, so any number must be formatted by the sender and parsed by the reader.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoFeedbackItem")]
    public class ProtoFeedbackItem : global::ProtoBuf.IExtensible
    {
        public ProtoFeedbackItem() {}

        /// <summary>
        /// Strings are written as length-prefixed UTF-8 after the key, so an id of "ab" becomes
        /// 0x0A 0x02 0x61 0x62.
        /// </summary>
        private string _id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _label = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"label", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string label
        {
            get { return _label; }
            set { _label = value; }
        }
        private string _type = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// The property itself is named value. Inside its setter that name means the implicit
        /// parameter, so _value = value stores the incoming value, not the current one.
        /// </summary>
        private string _value = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
