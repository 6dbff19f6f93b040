/*
 * A pair of strings, type and parameters, under tags 1 and 2, as sent in the AdsType list of
 * ProtoAdjugglerReq.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoAdsType")]
    public class ProtoAdsType : global::ProtoBuf.IExtensible
    {
        public ProtoAdsType() {}

        private string _type = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// parameters is one opaque string; this class neither parses it nor limits its length, and
        /// an empty value is left off the wire.
        /// </summary>
        private string _parameters = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"parameters", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
