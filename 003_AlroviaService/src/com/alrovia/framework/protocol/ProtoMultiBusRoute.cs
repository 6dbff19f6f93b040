/*
 * Declares a protobuf-net message with no members. Serializing a new instance yields an empty
 * stream, and any fields read are kept in the extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoMultiBusRoute")]
    public class ProtoMultiBusRoute : global::ProtoBuf.IExtensible
    {
        public ProtoMultiBusRoute() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
