/*
 * Declares a protobuf-net message with no fields. An instance carries only the unknown fields read
 * into its extension object, which are written back out on serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoGeoCodeSubStatus")]
    public class ProtoGeoCodeSubStatus : global::ProtoBuf.IExtensible
    {
        public ProtoGeoCodeSubStatus() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
