namespace com.alrovia.framework.protocol
{
    
    /// <summary>
    /// Wraps a single offer code string as field 1 of a protobuf-net prepare-purchase request; an
    /// empty code equals the default and produces no bytes.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPreparePurchaseReq")]
    public class ProtoPreparePurchaseReq : global::ProtoBuf.IExtensible
    {
        private string _offerCode = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"offerCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string offerCode
        {
            get { return _offerCode; }
            set { _offerCode = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Lazily holds any unknown fields read with this message.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    
    }    
}
