/*
 * Holds one name and price pair as two optional text fields under tags 1 and 2; the price is kept
 * as text, so no numeric parsing or rounding happens during serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoiDetailGasPrice")]
    public class ProtoPoiDetailGasPrice : global::ProtoBuf.IExtensible
    {
        public ProtoPoiDetailGasPrice() {}

        private string _name = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Tag 2 with wire type 2 gives the key byte 0x12, followed by a length prefix and the
        /// UTF-8 bytes of the price text.
        /// </summary>
        private string _price = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"price", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string price
        {
            get { return _price; }
            set { _price = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
