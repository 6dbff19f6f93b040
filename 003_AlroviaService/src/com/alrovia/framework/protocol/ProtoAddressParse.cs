/*
 * Declares no members of its own, so every tag in a received message goes to the extension object
 * and is written back unchanged when the object is serialized.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoAddressParse")]
    public class ProtoAddressParse : global::ProtoBuf.IExtensible
    {
        public ProtoAddressParse() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
