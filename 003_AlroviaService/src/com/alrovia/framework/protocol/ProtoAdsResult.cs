/*
 * A pair of strings, type and value, under tags 1 and 2, as found in the result list of
 * ProtoAdjugglerResp.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoAdsResult")]
    public class ProtoAdsResult : global::ProtoBuf.IExtensible
    {
        public ProtoAdsResult() {}

        /// <summary>
        /// Both members start as empty strings, and empty is also the omitted default, so a result
        /// with no type on the wire reads back with type equal to the empty string rather than
        /// null.
        /// </summary>
        private string _type = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        private string _value = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
