/*
 * Field-free protobuf-net contract whose only data lives in its extension object. That object is
 * filled with unrecognized tags on read and written back on serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoMultiRoute")]
    public class ProtoMultiRoute : global::ProtoBuf.IExtensible
    {
        public ProtoMultiRoute() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
