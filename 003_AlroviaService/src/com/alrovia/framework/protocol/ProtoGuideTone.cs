/*
 * Empty protobuf-net contract whose only state is the extension object. That object keeps any
 * fields the reader does not map to a member.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoGuideTone")]
    public class ProtoGuideTone : global::ProtoBuf.IExtensible
    {
        public ProtoGuideTone() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
