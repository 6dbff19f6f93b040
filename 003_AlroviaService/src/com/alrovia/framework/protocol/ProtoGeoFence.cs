/*
 * A field-free protobuf-net message. Serializing a new instance gives an empty byte stream, and
 * reading any stream keeps the unmatched fields as extension data.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoGeoFence")]
    public class ProtoGeoFence : global::ProtoBuf.IExtensible
    {
        public ProtoGeoFence() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
