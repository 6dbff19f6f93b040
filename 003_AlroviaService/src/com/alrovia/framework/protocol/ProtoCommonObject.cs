/*
 * Carries nothing of its own; tags read from the wire are kept in the extension object and
 * round-trip through serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCommonObject")]
    public class ProtoCommonObject : global::ProtoBuf.IExtensible
    {
        public ProtoCommonObject() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
