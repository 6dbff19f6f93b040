/*
 * Declares no members, so any tags in a received message live only in the extension object and are
 * written back unchanged.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoCommandParse")]
    public class ProtoCommandParse : global::ProtoBuf.IExtensible
    {
        public ProtoCommandParse() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
