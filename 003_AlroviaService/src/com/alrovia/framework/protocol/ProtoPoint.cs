/*
 * Defines no fields of its own, so every tag in its input is treated as unknown and kept in the
 * extension object for re-serialization.
 */
namespace com.alrovia.framework.protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"ProtoPoint")]
    public class ProtoPoint : global::ProtoBuf.IExtensible
    {
        public ProtoPoint() {}

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
