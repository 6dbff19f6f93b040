/*
 * Defines an empty protobuf-net message. With no declared members, it round-trips data only
 * through its lazily created extension object.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPersonalizedParse")]
    public class ProtoPersonalizedParse : global::ProtoBuf.IExtensible
    {
        public ProtoPersonalizedParse() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
