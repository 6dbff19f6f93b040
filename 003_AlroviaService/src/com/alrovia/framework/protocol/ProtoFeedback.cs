/*
 * Groups a list of ProtoFeedbackItem entries with a type string into one protobuf-net message.
 * ProtoFeedbackGroup holds a repeated list of these.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoFeedback")]
    public class ProtoFeedback : global::ProtoBuf.IExtensible
    {
        public ProtoFeedback() {}

        /// <summary>
        /// Field 1 is not packed, so each item is written as its own length-delimited record. An
        /// empty list writes nothing and reads back empty, never null.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoFeedbackItem> _items = new global::System.Collections.Generic.List<ProtoFeedbackItem>();
        [global::ProtoBuf.ProtoMember(1, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoFeedbackItem> items
        {
            get { return _items; }
        }
        /// <summary>
        /// Tag 2 is written after the list, but the reader accepts fields in any order and sets
        /// this one whenever it appears.
        /// </summary>
        private string _type = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
