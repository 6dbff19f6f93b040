/*
 * Declares no fields; whatever tags arrive are kept in the extension object and written back, so
 * the message round-trips without loss.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoSearchItem")]
    public class ProtoSearchItem : global::ProtoBuf.IExtensible
    {
        public ProtoSearchItem() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
