/*
 * Empty protobuf-net message type. A fresh instance encodes to no bytes, and unknown incoming
 * fields survive a read-write round trip.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoLocalAppInfo")]
    public class ProtoLocalAppInfo : global::ProtoBuf.IExtensible
    {
        public ProtoLocalAppInfo() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
